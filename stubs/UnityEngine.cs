// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Networking,
// UnityEngine.Rendering), which cannot be had here. It keeps the object hierarchy, components,
// cloning, end-of-frame destruction, Resources and the placeholder asset bundle, with only the
// members that the plug-in and its host call. No physics, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    public class Object
    {
        private static readonly List<Object> pendingDestroys = new List<Object>();
        private string objectName;
        private bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!a && !b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object obj && this == obj;
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj)
        {
            // Destroy only queues the object. It goes when EndFrame is called, not by itself after
            // the frame's updates as in Unity, and until then it still tests true.
            if (obj) pendingDestroys.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj) return;
            obj.destroyed = true;
            obj.OnDestroyed();
        }

        internal virtual void OnDestroyed() { }

        /// <summary>What the engine does at the end of a frame: the objects given to Destroy go.</summary>
        public static void EndFrame()
        {
            foreach (Object obj in pendingDestroys.ToArray()) DestroyImmediate(obj);
            pendingDestroys.Clear();
        }

        /// <summary>
        /// A GameObject clone here gets every instance field copied, private unserialized ones too,
        /// and no Awake runs on its components. Unity copies only serialized fields and calls Awake
        /// on active clones.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (!(original is GameObject gameObject)) return (T)original.Copy();
            // Every object and component of the hierarchy is made first, then their fields are
            // copied, so that references inside the hierarchy point at the clones.
            var clones = new Dictionary<Object, Object>();
            MakeClones(gameObject, clones);
            foreach (KeyValuePair<Object, Object> pair in clones) CopyFields(pair.Key, pair.Value, clones);
            var clone = (GameObject)clones[gameObject];
            clone.transform.parentTransform = null;
            clone.name = original.name + "(Clone)";
            return clone as T;
        }

        /// <summary>
        /// For a component, Instantiate ends here with a shallow copy. That copy still points at
        /// the same GameObject and is not in its component list. Unity instead clones the
        /// component's whole GameObject and returns the matching component.
        /// </summary>
        internal virtual Object Copy()
        {
            var copy = (Object)MemberwiseClone();
            copy.name = name + "(Clone)";
            return copy;
        }

        private static void MakeClones(GameObject original, Dictionary<Object, Object> clones)
        {
            clones[original] = (Object)FormatterServices.GetUninitializedObject(typeof(GameObject));
            foreach (Component component in original.components)
            {
                clones[component] = (Object)FormatterServices.GetUninitializedObject(component.GetType());
            }
            foreach (Transform child in original.transform) MakeClones(child.gameObject, clones);
        }

        private static void CopyFields(object original, object clone, Dictionary<Object, Object> clones)
        {
            for (Type type = original.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(clone, Remap(field.GetValue(original), clones));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> clones)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return clones.TryGetValue(obj, out Object clone) ? clone : obj;
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(Remap(array.GetValue(i), clones), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) listCopy.Add(Remap(item, clones));
                    return listCopy;
            }
            Type type = value.GetType();
            if (!type.IsValueType || type.IsPrimitive || type.IsEnum) return value;
            object boxed = value;
            CopyFields(value, boxed, clones);
            return boxed;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public int layer;

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (Type type in components.Where(type => type != typeof(RectTransform))) AddComponent(type);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            // As in Unity, Awake runs when the component is added, private or not.
            type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }

        private void Attach(Component component)
        {
            component.attachedTo = this;
            components.Add(component);
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        internal override void OnDestroyed()
        {
            Transform own = transform;
            foreach (Transform child in own) DestroyImmediate(child.gameObject);
            own.SetParent(null);
            foreach (Component component in components.ToArray()) DestroyImmediate(component);
        }
    }

    public class Component : Object
    {
        internal GameObject attachedTo;

        public GameObject gameObject => attachedTo;
        public Transform transform => attachedTo.transform;
        public override string name { get => attachedTo.name; set => attachedTo.name = value; }

        public T GetComponent<T>() => attachedTo.GetComponent<T>();
        public T GetComponentInChildren<T>() => attachedTo.GetComponentInChildren<T>();

        internal override void OnDestroyed() => attachedTo.components.Remove(this);
    }

    public class MonoBehaviour : Component { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }

        /// <summary>
        /// Local position, rotation and scale are left as they are, as with Unity's
        /// SetParent(parent, false). Unity's one-argument SetParent changes them to keep the world
        /// position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>
        /// Only a direct child with an exactly matching name is found. Unity's Find also follows
        /// slash-separated paths to deeper children.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(child => child.name == childName);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta;

        /// <summary>
        /// The size goes straight into sizeDelta because this stub has no anchors. In Unity,
        /// sizeDelta equals the size only when the anchors coincide.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta.x = size;
            else sizeDelta.y = size;
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0f, 0f);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        /// <summary>Rotates by z, then x, then y degrees, as Unity does.</summary>
        public static Quaternion Euler(Vector3 euler)
        {
            double r = Math.PI / 360.0;
            double cx = Math.Cos(euler.x * r), sx = Math.Sin(euler.x * r);
            double cy = Math.Cos(euler.y * r), sy = Math.Sin(euler.y * r);
            double cz = Math.Cos(euler.z * r), sz = Math.Sin(euler.z * r);
            return new Quaternion((float)(cy * sx * cz + sy * cx * sz), (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz), (float)(cy * cx * cz + sy * sx * sz));
        }

        /// <summary>
        /// Roll is always zero and there is no up vector, unlike Unity's LookRotation overloads.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            double length = Math.Sqrt(forward.x * forward.x + forward.y * forward.y + forward.z * forward.z);
            double degrees = 180.0 / Math.PI;
            return Euler(new Vector3((float)(-Math.Asin(forward.y / length) * degrees), (float)(Math.Atan2(forward.x, forward.z) * degrees), 0f));
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Mesh : Object { }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class Material : Object
    {
        private Dictionary<string, object> properties = new Dictionary<string, object>();

        public void SetColor(string propertyName, Color color) => properties[propertyName] = color;
        public void SetFloat(string propertyName, float value) => properties[propertyName] = value;
        public void SetTexture(string propertyName, Texture texture) => properties[propertyName] = texture;
        public Texture GetTexture(string propertyName) => properties.TryGetValue(propertyName, out object texture) ? (Texture)texture : null;

        internal override Object Copy()
        {
            var copy = (Material)base.Copy();
            copy.properties = new Dictionary<string, object>(properties);
            return copy;
        }
    }

    public class Renderer : Component
    {
        private bool ownsMaterial;
        public Material sharedMaterial;

        /// <summary>The renderer's own instance of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                // The copy gets "(Clone)" added to its name by Object.Copy, where Unity names a
                // renderer's material instance with "(Instance)".
                if (!ownsMaterial && sharedMaterial)
                {
                    sharedMaterial = Instantiate(sharedMaterial);
                    ownsMaterial = true;
                }
                return sharedMaterial;
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class Animator : Component
    {
        /// <summary>What was set and played on this animator, in order.</summary>
        public readonly List<string> log = new List<string>();

        /// <summary>
        /// Only the call is recorded. There is no state machine, and no warning for an unknown
        /// parameter as Unity gives.
        /// </summary>
        public void SetBool(string parameterName, bool value) => log.Add($"{parameterName} = {value}");
    }

    public enum RigidbodyInterpolation { None }

    public enum CollisionDetectionMode { Discrete }

    public enum RigidbodyConstraints { None }

    public class Rigidbody : Component
    {
        public float mass, drag, angularDrag;
        public bool useGravity, isKinematic;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyConstraints constraints;
    }

    public class PhysicMaterial : Object { }

    public class Collider : Component
    {
        public bool isTrigger;
        public PhysicMaterial material;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius, height;
        public int direction;
    }

    public static class Resources
    {
        /// <summary>The game's content, by lower-case path; the game's stand-in fills it.</summary>
        internal static readonly Dictionary<string, Object> content = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return content.TryGetValue(path.ToLowerInvariant(), out Object asset) ? asset as T : null;
        }
    }

    /// <summary>
    /// Reads the placeholder bundle: a text file with one asset a line, its type and name, then
    /// for a model the parts of its root, each a component type's full name, with ":" and the
    /// child names of a ChildLocator or the material and mesh of a SkinnedMeshRenderer.
    /// </summary>
    public class AssetBundle : Object
    {
        private readonly List<Object> assets = new List<Object>();

        public static AssetBundle LoadFromStream(Stream stream)
        {
            var bundle = new AssetBundle();
            using (var reader = new StreamReader(stream))
            {
                for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
                {
                    string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length < 2 || words[0].StartsWith("#")) continue;
                    bundle.assets.Add(bundle.Read(words[0], words[1], words.Skip(2)));
                }
            }
            return bundle;
        }

        private Object Read(string type, string assetName, IEnumerable<string> parts)
        {
            switch (type)
            {
                case "Sprite":
                    return new Sprite { name = assetName, texture = new Texture2D { name = assetName } };
                case "Material":
                    var material = new Material { name = assetName };
                    material.SetTexture("_MainTex", new Texture2D { name = assetName });
                    return material;
                case "Mesh":
                    return new Mesh { name = assetName };
                case "GameObject":
                    var model = new GameObject(assetName);
                    foreach (string[] part in parts.Select(part => part.Split(':')))
                    {
                        Component component = model.AddComponent(typeof(AssetBundle).Assembly.GetType(part[0], true));
                        if (component is ChildLocator locator)
                        {
                            locator.transformPairs = part.Skip(1).Select(childName => new ChildLocator.NameTransformPair { name = childName, transform = new GameObject(childName).transform }).ToArray();
                            foreach (ChildLocator.NameTransformPair pair in locator.transformPairs) pair.transform.SetParent(model.transform);
                        }
                        if (component is SkinnedMeshRenderer renderer)
                        {
                            renderer.sharedMaterial = LoadAsset<Material>(part[1]);
                            renderer.sharedMesh = LoadAsset<Mesh>(part[2]);
                        }
                    }
                    return model;
            }
            throw new InvalidDataException("Unknown asset type in the bundle: " + type);
        }

        public T LoadAsset<T>(string assetName) where T : Object
        {
            return assets.OfType<T>().FirstOrDefault(asset => asset.name == assetName);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public bool preserveAspect;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class RawImage : MonoBehaviour { }

    public class GridLayoutGroup : MonoBehaviour { }
}

namespace UnityEngine.Networking
{
    public class NetworkIdentity : MonoBehaviour
    {
        public bool localPlayerAuthority;
        /// <summary>Whether this peer controls the object; the host sets it on what it spawns.</summary>
        public bool hasAuthority;
    }

    public static class NetworkServer
    {
        /// <summary>Whether this peer is the server; the host sets it.</summary>
        public static bool active;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
