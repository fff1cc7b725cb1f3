// Stand-in for the game (RoR2, its entity states, KinematicCharacterController, AkSoundEngine and
// ChildLocator), which cannot be had here. It holds the members the plug-in calls, the content
// that the plug-in loads from Resources, and what runs skills, skins, masters and equipment
// displays. What was fired, buffed, posted and played is kept for the host to read. No physics,
// no rendering, no network.
using System;
using System.Collections.Generic;
using System.Linq;
using EntityStates;
using KinematicCharacterController;
using RoR2.CharacterAI;
using RoR2.Projectile;
using RoR2.Skills;
using RoR2.UI;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class ChildLocator : MonoBehaviour
{
    public struct NameTransformPair
    {
        public string name;
        public Transform transform;
    }

    public NameTransformPair[] transformPairs = Array.Empty<NameTransformPair>();

    public Transform FindChild(string childName) => transformPairs.FirstOrDefault(pair => pair.name == childName).transform;
}

public static class AkSoundEngine
{
    /// <summary>The ids of the sound events posted, in order.</summary>
    public static readonly List<uint> posted = new List<uint>();

    public static uint PostEvent(uint in_eventID, GameObject in_gameObjectID)
    {
        posted.Add(in_eventID);
        return (uint)posted.Count;
    }
}

namespace RoR2
{
    public static class RoR2Content
    {
        public static class Buffs
        {
            public static readonly BuffDef Cloak = new BuffDef { name = "Cloak" };
            public static readonly BuffDef CloakSpeed = new BuffDef { name = "CloakSpeed" };
        }

        /// <summary>Builds anew the game's content that Resources.Load returns.</summary>
        public static void Load()
        {
            Resources.content.Clear();
            GameObject crosshair = new GameObject("StandardCrosshair", typeof(RectTransform), typeof(RawImage), typeof(CrosshairController));
            GameObject dot = new GameObject("Dot", typeof(RectTransform), typeof(Image));
            dot.transform.SetParent(crosshair.transform);
            crosshair.GetComponent<CrosshairController>().spriteSpreadPositions = new[] { new CrosshairController.SpritePosition { target = (RectTransform)dot.transform } };

            GameObject body = new GameObject("CommandoBody", typeof(NetworkIdentity), typeof(CharacterBody), typeof(CharacterDirection),
                typeof(CharacterMotor), typeof(InputBankTest), typeof(CameraTargetParams), typeof(ModelLocator), typeof(TeamComponent),
                typeof(HealthComponent), typeof(Interactor), typeof(InteractionDriver), typeof(CharacterDeathBehavior), typeof(SfxLocator),
                typeof(Rigidbody), typeof(CapsuleCollider), typeof(KinematicCharacterMotor), typeof(SkillLocator));
            CharacterBody characterBody = body.GetComponent<CharacterBody>();
            characterBody.baseNameToken = "COMMANDO_BODY_NAME";
            characterBody.baseMaxHealth = 110f;
            characterBody.baseDamage = 12f;
            characterBody.baseAttackSpeed = 1f;
            characterBody.crosshairPrefab = crosshair;
            SkillLocator skillLocator = body.GetComponent<SkillLocator>();
            skillLocator.primary = body.AddComponent<GenericSkill>();
            skillLocator.secondary = body.AddComponent<GenericSkill>();
            skillLocator.utility = body.AddComponent<GenericSkill>();
            skillLocator.special = body.AddComponent<GenericSkill>();
            foreach (string machineName in new[] { "Body", "Weapon" })
            {
                EntityStateMachine machine = body.AddComponent<EntityStateMachine>();
                machine.customName = machineName;
                machine.mainStateType = new SerializableEntityStateType(typeof(Idle));
            }
            body.GetComponent<CameraTargetParams>().cameraParams = ScriptableObject.CreateInstance<CharacterCameraParams>();

            GameObject modelBase = new GameObject("ModelBase");
            modelBase.transform.SetParent(body.transform);
            GameObject model = new GameObject("mdlCommandoDualies", typeof(CharacterModel));
            model.transform.SetParent(modelBase.transform);
            new GameObject("CameraPivot").transform.SetParent(body.transform);
            new GameObject("AimOrigin").transform.SetParent(body.transform);
            CharacterModel characterModel = model.GetComponent<CharacterModel>();
            characterModel.baseRendererInfos = new[] { new CharacterModel.RendererInfo { defaultMaterial = new Material { name = "matCommandoDualies" } } };
            characterModel.itemDisplayRuleSet = ScriptableObject.CreateInstance<ItemDisplayRuleSet>();
            characterModel.itemDisplayRuleSet.namedEquipmentRuleGroups = new[] { DisplayGroup("Jetpack", "DisplayBugWings"), DisplayGroup("GoldGat", "DisplayGoldGat") };
            ModelLocator modelLocator = body.GetComponent<ModelLocator>();
            modelLocator.modelTransform = model.transform;
            modelLocator.modelBaseTransform = modelBase.transform;
            Add("Prefabs/CharacterBodies/CommandoBody", body);

            GameObject master = new GameObject("CommandoMonsterMaster", typeof(CharacterMaster), typeof(BaseAI));
            master.GetComponent<CharacterMaster>().bodyPrefab = body;
            Add("Prefabs/CharacterMasters/CommandoMonsterMaster", master);
            Add("prefabs/projectiles/sporegrenadeprojectile", new GameObject("SporeGrenadeProjectile", typeof(NetworkIdentity),
                typeof(ProjectileController), typeof(ProjectileDamage)));
            Add("prefabs/projectiles/EngiMine", new GameObject("EngiMine", typeof(NetworkIdentity), typeof(ProjectileController),
                typeof(ProjectileSimple), typeof(RTPCController), typeof(ProjectileDamage),
                typeof(ProjectileDeployToOwner), typeof(ApplyTorqueOnStart)));
            foreach (string path in new[] { "Prefabs/GenericFootstepDust", "prefabs/effects/impacteffects/lunarwispminigunimpacthit",
                "prefabs/effects/impacteffects/hitsparkbandit", "prefabs/effects/tracers/tracerbanditshotgun" })
            {
                Add(path, new GameObject(path.Substring(path.LastIndexOf('/') + 1)));
            }
        }

        private static void Add(string path, Object asset) => Resources.content[path.ToLowerInvariant()] = asset;

        private static ItemDisplayRuleSet.NamedRuleGroup DisplayGroup(string equipmentName, string displayName)
        {
            var rule = new ItemDisplayRule { ruleType = ItemDisplayRuleType.ParentedPrefab, followerPrefab = new GameObject(displayName), childName = "Chest", localScale = Vector3.one };
            return new ItemDisplayRuleSet.NamedRuleGroup { name = equipmentName, displayRuleGroup = new DisplayRuleGroup { rules = new[] { rule } } };
        }
    }

    public static class Util
    {
        private static readonly System.Random random = new System.Random();

        public static bool CheckRoll(float percentChance) => random.NextDouble() * 100.0 < percentChance;
    }

    public class BuffDef : ScriptableObject { }

    public class CharacterCameraParams : ScriptableObject { }

    public enum HullClassification { Human }

    public enum TeamIndex { None = -1, Monster = 2 }

    [Flags]
    public enum DamageType { Generic = 0, SlowOnHit = 1 << 4, PoisonOnHit = 1 << 12 }

    public enum DamageColorIndex { Default }

    public struct ProcChainMask { }

    public struct LayerIndex
    {
        public int intVal;
        public static readonly LayerIndex entityPrecise = new LayerIndex { intVal = 10 };
    }

    public class CharacterBody : MonoBehaviour
    {
        [Flags]
        public enum BodyFlags { None = 0, ImmuneToExecutes = 1 << 5 }

        public struct TimedBuff
        {
            public BuffDef buffDef;
            public float timer;
        }

        public string baseNameToken, subtitleNameToken;
        public BodyFlags bodyFlags;
        public bool rootMotionInMainState, wasLucky, hideCrosshair, isChampion;
        public float mainRootSpeed, baseMaxHealth, levelMaxHealth, baseRegen, levelRegen, baseMaxShield, levelMaxShield, baseMoveSpeed,
            levelMoveSpeed, baseAcceleration, baseJumpPower, levelJumpPower, baseDamage, levelDamage, baseAttackSpeed, levelAttackSpeed,
            baseCrit, levelCrit, baseArmor, levelArmor, sprintingSpeedMultiplier;
        public int baseJumpCount;
        public GameObject crosshairPrefab, preferredPodPrefab;
        public Transform aimOriginTransform;
        public HullClassification hullClassification;
        public Texture portraitIcon;
        public MonoBehaviour currentVehicle;
        public uint skinIndex;
        public float level = 1f;
        public float aimTimer;
        public readonly List<TimedBuff> timedBuffs = new List<TimedBuff>();

        public float maxHealth => baseMaxHealth + levelMaxHealth * (level - 1f);
        public float damage => baseDamage + levelDamage * (level - 1f);
        public float attackSpeed => baseAttackSpeed + levelAttackSpeed * (level - 1f);
        public float crit => baseCrit + levelCrit * (level - 1f);

        public void AddTimedBuff(BuffDef buffDef, float duration) => timedBuffs.Add(new TimedBuff { buffDef = buffDef, timer = duration });
    }

    public class CharacterDirection : MonoBehaviour
    {
        public Vector3 moveVector, forward;
        public Transform targetTransform, overrideAnimatorForwardTransform;
        public RootMotionAccumulator rootMotionAccumulator;
        public Animator modelAnimator;
        public bool driveFromRootRotation;
        public float turnSpeed;
    }

    public class RootMotionAccumulator : MonoBehaviour { }

    public class CharacterMotor : MonoBehaviour, ICharacterController
    {
        public float walkSpeedPenaltyCoefficient, mass, airControl;
        public CharacterDirection characterDirection;
        public bool muteWalkMotion, disableAirControlUntilCollision, generateParametersOnAwake;
        public Vector3 velocity;
    }

    public class InputBankTest : MonoBehaviour
    {
        public struct ButtonState
        {
            public bool down;
        }

        public Vector3 moveVector, aimOrigin;
        public Vector3 aimDirection = Vector3.forward;
        public ButtonState skill1;
    }

    public class CameraTargetParams : MonoBehaviour
    {
        public CharacterCameraParams cameraParams;
        public Transform cameraPivotTransform;
        public Vector2 recoil;
        public Vector3 idealLocalCameraPos;
        public bool dontRaycastToPivot;
    }

    public class ModelLocator : MonoBehaviour
    {
        public Transform modelTransform, modelBaseTransform;
        public bool dontReleaseModelOnDeath, autoUpdateModelTransform, dontDetatchFromParent, noCorpse, normalizeToFloor, preserveModel;
    }

    public class TeamComponent : MonoBehaviour
    {
        public bool hideAllyCardDisplay;
        public TeamIndex teamIndex;
    }

    public class HealthComponent : MonoBehaviour
    {
        public float health, shield, barrier, magnetiCharge, globalDeathEventChanceCoefficient;
        public CharacterBody body;
        public bool dontShowHealthbar;
    }

    public class Interactor : MonoBehaviour
    {
        public float maxInteractionDistance;
    }

    public class InteractionDriver : MonoBehaviour
    {
        public bool highlightInteractor;
    }

    public class CharacterDeathBehavior : MonoBehaviour
    {
        public EntityStateMachine deathStateMachine;
        public SerializableEntityStateType deathState;
    }

    public class SfxLocator : MonoBehaviour
    {
        public string deathSound, barkSound, openSound, landingSound, fallDamageSound, aliveLoopStart, aliveLoopStop;
    }

    public class HurtBoxGroup : MonoBehaviour
    {
        public HurtBox[] hurtBoxes;
        public HurtBox mainHurtBox;
        public int bullseyeCount;
    }

    public class HurtBox : MonoBehaviour
    {
        public enum DamageModifier { Normal }

        public HealthComponent healthComponent;
        public bool isBullseye;
        public DamageModifier damageModifier;
        public HurtBoxGroup hurtBoxGroup;
        public short indexInGroup;
    }

    public class FootstepHandler : MonoBehaviour
    {
        public string baseFootstepString, sprintFootstepOverrideString;
        public bool enableFootstepDust;
        public GameObject footstepDustPrefab;
    }

    public class RagdollController : MonoBehaviour
    {
        public Transform[] bones;
        public MonoBehaviour[] componentsToDisableOnRagdoll;
    }

    public class AimAnimator : MonoBehaviour
    {
        public InputBankTest inputBank;
        public CharacterDirection directionComponent;
        public float pitchRangeMax, pitchRangeMin, yawRangeMin, yawRangeMax, pitchGiveupRange, yawGiveupRange, giveupDuration;
    }

    public class TemporaryOverlay : MonoBehaviour { }

    public class RTPCController : MonoBehaviour
    {
        public float rtpcValue;
    }

    public class ApplyTorqueOnStart : MonoBehaviour { }

    public class SurvivorDef : ScriptableObject
    {
        public string cachedName, unlockableName, descriptionToken, outroFlavorToken;
        public Color primaryColor;
        public GameObject bodyPrefab, displayPrefab;
        public float desiredSortPosition;
    }

    public class SkillLocator : MonoBehaviour
    {
        public struct PassiveSkill
        {
            public bool enabled;
            public string skillNameToken, skillDescriptionToken;
            public Sprite icon;
        }

        public GenericSkill primary, secondary, utility, special;
        public PassiveSkill passiveSkill;
    }

    public class GenericSkill : MonoBehaviour
    {
#pragma warning disable CS0649 // Set by the plug-in through reflection.
        private SkillFamily _skillFamily;
#pragma warning restore CS0649

        public SkillFamily skillFamily => _skillFamily;
    }

    public static class ViewablesCatalog
    {
        public class Node
        {
            public Node(string name, bool isFolder, Node parent = null) { }
        }
    }

    public class BulletAttack
    {
        public enum FalloffModel { DefaultBullet }

        /// <summary>The bullets fired, in order.</summary>
        public static readonly List<BulletAttack> fired = new List<BulletAttack>();

        public FalloffModel falloffModel;
        public GameObject owner, weapon, tracerEffectPrefab, hitEffectPrefab;
        public Vector3 origin, aimVector;
        public float minSpread, maxSpread, procCoefficient, damage, force, maxDistance;
        public uint bulletCount;
        public string muzzleName;
        public bool isCrit, smartCollision;
        public DamageType damageType;

        public void Fire() => fired.Add(this);
    }

    public class CharacterMaster : MonoBehaviour
    {
        public GameObject bodyPrefab;
        public TeamIndex teamIndex;

        /// <summary>Spawns a clone of the body prefab on this master's team.</summary>
        public CharacterBody SpawnBody(Vector3 position, Quaternion rotation)
        {
            GameObject body = Instantiate(bodyPrefab);
            body.transform.localPosition = position;
            body.transform.localRotation = rotation;
            body.GetComponent<TeamComponent>().teamIndex = teamIndex;
            return body.GetComponent<CharacterBody>();
        }
    }

    public class CharacterModel : MonoBehaviour
    {
        public struct RendererInfo
        {
            public Renderer renderer;
            public Material defaultMaterial;
            public UnityEngine.Rendering.ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
        }

        public CharacterBody body;
        public RendererInfo[] baseRendererInfos;
        public bool autoPopulateLightInfos;
        public int invisibilityCount;
        public List<TemporaryOverlay> temporaryOverlays;
        public ItemDisplayRuleSet itemDisplayRuleSet;
#pragma warning disable CS0169 // Set and read by the plug-in through reflection.
        private SkinnedMeshRenderer mainSkinnedMeshRenderer;
#pragma warning restore CS0169
        /// <summary>The displays of the equipment shown now.</summary>
        public readonly List<GameObject> equipmentDisplays = new List<GameObject>();

        /// <summary>Shows the displays that the rule set names for this equipment, as the game does when it changes.</summary>
        public void SetEquipmentDisplay(string equipmentName)
        {
            foreach (GameObject display in equipmentDisplays) Destroy(display);
            equipmentDisplays.Clear();
            ItemDisplayRule[] rules = itemDisplayRuleSet.FindEquipmentDisplayRuleGroup(equipmentName).rules ?? Array.Empty<ItemDisplayRule>();
            foreach (ItemDisplayRule rule in rules.Where(rule => rule.ruleType == ItemDisplayRuleType.ParentedPrefab))
            {
                GameObject display = Instantiate(rule.followerPrefab);
                display.transform.SetParent(GetComponent<ChildLocator>().FindChild(rule.childName));
                display.transform.localPosition = rule.localPos;
                display.transform.localRotation = Quaternion.Euler(rule.localAngles);
                display.transform.localScale = rule.localScale;
                equipmentDisplays.Add(display);
            }
        }
    }

    public enum ItemDisplayRuleType { ParentedPrefab }

    [Flags]
    public enum LimbFlags { None = 0 }

    public struct ItemDisplayRule
    {
        public ItemDisplayRuleType ruleType;
        public GameObject followerPrefab;
        public string childName;
        public Vector3 localPos, localAngles, localScale;
        public LimbFlags limbMask;
    }

    public struct DisplayRuleGroup
    {
        public ItemDisplayRule[] rules;
    }

    public class ItemDisplayRuleSet : ScriptableObject
    {
        public struct NamedRuleGroup
        {
            public string name;
            public DisplayRuleGroup displayRuleGroup;
        }

        public NamedRuleGroup[] namedItemRuleGroups = Array.Empty<NamedRuleGroup>();
        public NamedRuleGroup[] namedEquipmentRuleGroups = Array.Empty<NamedRuleGroup>();

        public DisplayRuleGroup FindEquipmentDisplayRuleGroup(string equipmentName)
        {
            return namedEquipmentRuleGroups.FirstOrDefault(group => group.name == equipmentName).displayRuleGroup;
        }
    }

    public class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins;

        public void ApplySkin(int skinIndex) => skins[skinIndex].Apply(gameObject);
    }

    public class SkinDef : ScriptableObject
    {
        public struct MeshReplacement
        {
            public Renderer renderer;
            public Mesh mesh;
        }

        public struct GameObjectActivation { }

        public struct ProjectileGhostReplacement { }

        public struct MinionSkinReplacement { }

        public SkinDef[] baseSkins;
        public Sprite icon;
        public string nameToken, unlockableName;
        public GameObject rootObject;
        public CharacterModel.RendererInfo[] rendererInfos;
        public GameObjectActivation[] gameObjectActivations;
        public MeshReplacement[] meshReplacements;
        public ProjectileGhostReplacement[] projectileGhostReplacements;
        public MinionSkinReplacement[] minionSkinReplacements;

        /// <summary>
        /// Applies this skin to a model built like rootObject: each renderer named here is found
        /// on that model by its path under rootObject.
        /// </summary>
        public void Apply(GameObject modelObject)
        {
            CharacterModel.RendererInfo[] infos = (CharacterModel.RendererInfo[])rendererInfos.Clone();
            for (int i = 0; i < infos.Length; i++)
            {
                infos[i].renderer = Find(modelObject, infos[i].renderer);
                infos[i].renderer.sharedMaterial = infos[i].defaultMaterial;
            }
            modelObject.GetComponent<CharacterModel>().baseRendererInfos = infos;
            foreach (MeshReplacement replacement in meshReplacements)
            {
                ((SkinnedMeshRenderer)Find(modelObject, replacement.renderer)).sharedMesh = replacement.mesh;
            }
        }

        private T Find<T>(GameObject modelObject, T part) where T : Component
        {
            var path = new Stack<string>();
            for (Transform transform = part.transform; transform != rootObject.transform; transform = transform.parent) path.Push(transform.name);
            Transform found = modelObject.transform;
            foreach (string childName in path) found = found.Find(childName);
            return (T)found.gameObject.GetComponent(part.GetType());
        }
    }
}

namespace RoR2.Skills
{
    public class SkillDef : ScriptableObject
    {
        public SerializableEntityStateType activationState;
        public string activationStateMachineName, skillName, skillNameToken, skillDescriptionToken;
        public int baseMaxStock, rechargeStock, requiredStock, stockToConsume;
        public float baseRechargeInterval;
        public bool beginSkillCooldownOnSkillEnd, canceledFromSprinting, fullRestockOnAssign, isCombatSkill, mustKeyPress, cancelSprintingOnActivation;
        public InterruptPriority interruptPriority;
        public Sprite icon;
    }

    public class SkillFamily : ScriptableObject
    {
        public struct Variant
        {
            public SkillDef skillDef;
            public string unlockableName;
            public ViewablesCatalog.Node viewableNode;
        }

        public Variant[] variants;
    }
}

namespace RoR2.UI
{
    public class CrosshairController : MonoBehaviour
    {
        public struct SpritePosition
        {
            public RectTransform target;
        }

        public SpritePosition[] spriteSpreadPositions;
    }
}

namespace RoR2.CharacterAI
{
    public class BaseAI : MonoBehaviour { }
}

namespace RoR2.Orbs
{
    public class LightningOrb
    {
        public enum LightningType { TreePoisonDart }
    }
}

namespace RoR2.Projectile
{
    public struct FireProjectileInfo
    {
        public GameObject projectilePrefab, owner, target;
        public Vector3 position;
        public Quaternion rotation;
        public float damage, force;
        public bool crit, useFuseOverride, useSpeedOverride;
        public DamageColorIndex damageColorIndex;
        public ProcChainMask procChainMask;
        public DamageType? damageTypeOverride;
    }

    public class ProjectileManager
    {
        public static readonly ProjectileManager instance = new ProjectileManager();

        /// <summary>The projectiles spawned, in order.</summary>
        public readonly List<GameObject> fired = new List<GameObject>();

        public void FireProjectile(FireProjectileInfo fireProjectileInfo)
        {
            GameObject projectile = Object.Instantiate(fireProjectileInfo.projectilePrefab);
            projectile.transform.localPosition = fireProjectileInfo.position;
            projectile.transform.localRotation = fireProjectileInfo.rotation;
            projectile.GetComponent<ProjectileController>().owner = fireProjectileInfo.owner;
            ProjectileDamage damage = projectile.GetComponent<ProjectileDamage>();
            damage.damage = fireProjectileInfo.damage;
            damage.crit = fireProjectileInfo.crit;
            damage.force = fireProjectileInfo.force;
            damage.damageColorIndex = fireProjectileInfo.damageColorIndex;
            if (fireProjectileInfo.damageTypeOverride.HasValue) damage.damageType = fireProjectileInfo.damageTypeOverride.Value;
            fired.Add(projectile);
        }
    }

    public class ProjectileController : MonoBehaviour
    {
        public GameObject ghostPrefab, owner;
    }

    public class ProjectileDamage : MonoBehaviour
    {
        public float damage, force;
        public bool crit;
        public DamageColorIndex damageColorIndex;
        public DamageType damageType;
    }

    public class ProjectileSimple : MonoBehaviour
    {
        public float velocity, oscillateMagnitude;
    }

    public class ProjectileProximityBeamController : MonoBehaviour
    {
        public int bounces, attackFireCount;
        public float attackInterval, attackRange, damageCoefficient, listClearInterval, procCoefficient, minAngleFilter, maxAngleFilter;
        public bool inheritDamageType;
        public Orbs.LightningOrb.LightningType lightningType;
    }

    public class ProjectileStickOnImpact : MonoBehaviour
    {
        public bool ignoreCharacters, ignoreWorld;
    }

    public class ProjectileDeployToOwner : MonoBehaviour { }

    public class ProjectileGhostController : MonoBehaviour { }
}

namespace EntityStates
{
    public enum InterruptPriority { Any, Skill, PrioritySkill, Pain, Stun, Frozen, Vehicle, Death }

    public struct SerializableEntityStateType
    {
        public SerializableEntityStateType(Type stateType) { this.stateType = stateType; }

        public Type stateType { get; }
    }

    public static class EntityStateCatalog
    {
        public static EntityState InstantiateState(SerializableEntityStateType stateType) => (EntityState)Activator.CreateInstance(stateType.stateType);
    }

    public class EntityState
    {
        public RoR2.EntityStateMachine outer;
        public float fixedAge;

        protected GameObject gameObject => outer.gameObject;
        protected bool isAuthority => outer.GetComponent<NetworkIdentity>().hasAuthority;
        protected RoR2.CharacterBody characterBody => outer.GetComponent<RoR2.CharacterBody>();
        protected RoR2.CharacterMotor characterMotor => outer.GetComponent<RoR2.CharacterMotor>();
        protected RoR2.InputBankTest inputBank => outer.GetComponent<RoR2.InputBankTest>();

        public virtual void OnEnter() { }
        public virtual void OnExit() { }
        public virtual void FixedUpdate() => fixedAge += Time.fixedDeltaTime;
        public virtual InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Any;

        protected Animator GetModelAnimator() => outer.GetComponent<RoR2.ModelLocator>().modelTransform.GetComponent<Animator>();

        protected void PlayAnimation(string layerName, string animationStateName, string playbackRateParam, float duration)
        {
            GetModelAnimator().log.Add($"{layerName}: {animationStateName} for {duration:0.##} s");
        }
    }

    public class BaseState : EntityState
    {
        protected float attackSpeedStat, critStat;

        public override void OnEnter()
        {
            attackSpeedStat = characterBody.attackSpeed;
            critStat = characterBody.crit;
        }

        protected Ray GetAimRay() => new Ray(inputBank.aimOrigin, inputBank.aimDirection);
        protected bool RollCrit() => RoR2.Util.CheckRoll(critStat);

        protected void StartAimMode(Ray aimRay, float duration, bool snap)
        {
            outer.GetComponent<RoR2.CharacterDirection>().forward = aimRay.direction;
            characterBody.aimTimer = duration;
        }
    }

    public class BaseSkillState : BaseState { }

    /// <summary>The main state of the stock machines: it does nothing.</summary>
    public class Idle : EntityState { }

    public class GenericCharacterDeath : BaseState { }
}

namespace RoR2
{
    public class EntityStateMachine : MonoBehaviour
    {
        public string customName;
        public SerializableEntityStateType mainStateType;
        private EntityState nextState;

        public EntityState state { get; private set; }

        public static EntityStateMachine FindByCustomName(GameObject gameObject, string customName)
        {
            return gameObject.GetComponents<EntityStateMachine>().FirstOrDefault(machine => machine.customName == customName);
        }

        public void SetNextState(EntityState newNextState) => nextState = newNextState;
        public void SetNextStateToMain() => SetNextState(EntityStateCatalog.InstantiateState(mainStateType));

        /// <summary>One fixed step: a state set since the last step is entered, then the state's FixedUpdate runs.</summary>
        public void FixedUpdate()
        {
            if (state == null && nextState == null) SetNextStateToMain();
            if (nextState != null)
            {
                state?.OnExit();
                state = nextState;
                nextState = null;
                state.outer = this;
                state.OnEnter();
            }
            state.FixedUpdate();
        }
    }
}

namespace EntityStates.Commando.CommandoWeapon
{
    /// <summary>The Commando's primary; the plug-in only names this namespace.</summary>
    public class FirePistol2 : BaseSkillState { }
}

namespace EntityStates.Bandit2
{
    public class StealthMode : BaseState
    {
        public static float shortHopVelocity = 17f;
    }
}

namespace EntityStates.Bandit2.Weapon
{
    /// <summary>The Bandit's primary; the plug-in only names this namespace.</summary>
    public class Bandit2FireRifle : BaseSkillState { }
}

namespace KinematicCharacterController
{
    public interface ICharacterController { }

    public enum RigidbodyInteractionType { None }

    public enum StepHandlingMethod { None }

    public class KinematicCharacterMotor : MonoBehaviour
    {
        public ICharacterController CharacterController;
        public CapsuleCollider Capsule;
        public Rigidbody Rigidbody;
        public bool DetectDiscreteCollisions, PreventSnappingOnLedges, PreserveAttachedRigidbodyMomentum, HasPlanarConstraint, LedgeHandling,
            InteractiveRigidbodyHandling, SafeMovement;
        public float GroundDetectionExtraDistance, MaxStepHeight, MinRequiredStepDepth, MaxStableSlopeAngle, MaxStableDistanceFromLedge,
            MaxStableDenivelationAngle;
        public Vector3 PlanarConstraintAxis;
        public RigidbodyInteractionType RigidbodyInteractionType;
        public StepHandlingMethod StepHandling;
    }
}
