/*
 * Builds and registers a playable survivor for Risk of Rain 2 through BepInEx and the
 * EnigmaticThunder modules. Awake first loads an embedded asset bundle and sound bank and binds a
 * crosshair-size setting, then calls the setup methods in a fixed order. CreatePrefab clones game
 * assets (the Commando body and its crosshair, a spore grenade and the Engineer mine) and reshapes
 * them with the bundle's model, materials, meshes and sprites, storing the results in static
 * fields. The later steps read those fields: RegisterCharacter builds the select-screen display
 * and survivor entry and attaches the four skills, CreateDoppelganger points a cloned AI master at
 * the body, and RegisterDisplays gives the model its own item display rules.
 */
using BepInEx;
using BepInEx.Configuration;
using EnigmaticThunder.Modules;
using static EnigmaticThunder.Modules.Loadouts;
using EntityStates;
using KinematicCharacterController;
using RoR2;
using RoR2.CharacterAI;
using RoR2.Skills;
using RoR2.UI;
using RoR2.Projectile;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace Teemo
{
    /// <summary>
    /// The hard dependency makes BepInEx load the EnigmaticThunder plugin before this one, because
    /// Awake and the setup methods call its Prefabs, Languages, Loadouts, Projectiles, Bodies,
    /// Masters and Sounds modules.
    /// </summary>
    [BepInDependency("com.EnigmaDev.EnigmaticThunder", BepInDependency.DependencyFlags.HardDependency)]
    [BepInPlugin(MODUID, "Teemo", "1.1.0")]
    public class Teemo : BaseUnityPlugin
    {
        /// <summary>
        /// Plugin GUID given to BepInPlugin. BepInEx identifies the plugin by it and also names the
        /// config file that holds crosshairSize after it, so changing it starts a fresh config.
        /// </summary>
        public const string MODUID = "com.Garterio.Teemo";
        public static readonly uint PoopStep = 44113305;
        public static readonly uint PoopLaunch = 1253920286;
        public static readonly uint M2 = 1685527108;
        public static readonly uint M1 = 1685527111;
        public static readonly uint SprintIn = 3487497632;
        public static readonly uint SprintOut = 3809332071;
        public static readonly uint PoopDrop = 4226441768;

        /// <summary>
        /// Shared by every setup method. Awake fills it once, and every later asset lookup goes
        /// through it, so it must be set before CreatePrefab runs.
        /// </summary>
        public static AssetBundle MainAssetBundle = null;

        // a prefab for mostly everything you will make
        public static GameObject characterPrefab;

        // a prefab for how your character will be displayed on the character-
        //  select screen
        public GameObject characterDisplay;

        // master used to spawn the character as a monster
        public GameObject doppelganger;

        /// <summary>
        /// Survivor color shown in menus, handed to the SurvivorDef in RegisterCharacter. The
        /// components are red, green and blue from 0 to 1, so this is mostly green.
        /// </summary>
        private static readonly Color characterColor = new Color(0.2f, 1.0f, 0.1f);

        /// <summary>
        /// Built at the top of CreatePrefab from the Commando crosshair, then assigned to the
        /// body's crosshairPrefab later in the same method.
        /// </summary>
        public static GameObject Crosshair;
        /// <summary>
        /// Bound in Awake before CreatePrefab reads its Value to size the crosshair image. It is
        /// read only once during setup, so an edited value applies on the next start of the game.
        /// </summary>
        public static ConfigEntry<float> crosshairSize;

        public static GameObject blinddart;

        /// <summary>
        /// The mine and spore dart projectiles are both built and registered in CreatePrefab.
        /// </summary>
        public static GameObject minePrefab;
        public static GameObject sporedart;

        public static List<ItemDisplayRuleSet.NamedRuleGroup> list;
        /// <summary>
        /// Holds the equipment rule groups that RegisterDisplays writes into the copied display
        /// rule set. It is rebuilt each time that method runs.
        /// </summary>
        public static List<ItemDisplayRuleSet.NamedRuleGroup> list2;
        public static GameObject capacitorPrefab;
        /// <summary>
        /// Cache of the game's display prefabs keyed by lower-cased prefab name. RegisterDisplays
        /// fills it from the Commando rule set and LoadDisplay reads from it. When two prefabs
        /// share a name, the later one overwrites the earlier one.
        /// </summary>
        private static Dictionary<string, GameObject> itemDisplayPrefabs = new Dictionary<string, GameObject>();

        // awake is run before the game loads
        private void Awake()
        {
            // Unity will not load the same bundle twice while it is still loaded, so the static
            // field is checked and the bundle is kept for the rest of the session.
            if (MainAssetBundle == null)
            {
                // The resource name is the assembly's default namespace plus the embedded file's
                // name. If they don't match, the stream comes back null and the bundle load fails.
                using (var assetStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Teemo.teemo"))
                {
                    MainAssetBundle = AssetBundle.LoadFromStream(assetStream);
                }
            }

            // Reads the embedded sound bank fully into memory and adds the bytes to the Sounds
            // module's bank list, so the game can load the bank's events.
            using (var assetStream2 = Assembly.GetExecutingAssembly().GetManifestResourceStream("Teemo.Teemo.bnk"))
            {
                // The buffer is sized to the whole stream length, so the entire bank goes into one
                // array in a single read.
                byte[] array = new byte[assetStream2.Length];
                assetStream2.Read(array, 0, array.Length);
                Sounds.SoundBanks.Add(array);
            }

            // Section "Crosshair Size", key "Size", default 20. The value is used as both the
            // width and the height of the crosshair image.
            crosshairSize = Config.Bind<float>(new ConfigDefinition("Crosshair Size", "Size"), 20f, new ConfigDescription("Changes the size of the crosshair.", null, Array.Empty<object>()));

            // CreatePrefab must run first. The states registered next are used by skills built on
            // its prefab, and RegisterCharacter, CreateDoppelganger and RegisterDisplays all read
            // characterPrefab or the crosshair it creates.
            CreatePrefab();
            
            // The states are registered before RegisterCharacter because the SkillDefs it builds
            // name these state types as their activation states.
            RegisterStates();
            RegisterCharacter();
            CreateDoppelganger();
            RegisterDisplays();
        }

        /// <summary>
        /// Removes the Commando clone's ModelBase, CameraPivot and AimOrigin children, which
        /// CreatePrefab rebuilds under new objects, and returns the bundle's model for CreatePrefab
        /// to parent under the new ModelBase. Each Find must succeed, or the chained gameObject
        /// access throws before the model is loaded.
        /// </summary>
        private static GameObject CreateModel(GameObject main)
        {
            Destroy(main.transform.Find("ModelBase").gameObject);
            Destroy(main.transform.Find("CameraPivot").gameObject);
            Destroy(main.transform.Find("AimOrigin").gameObject);

            GameObject model = MainAssetBundle.LoadAsset<GameObject>("Teemomdl");
            return model;
        }

        internal static void CreatePrefab()
        {
            // Starts from the Commando crosshair so that its CrosshairController and HUD setup
            // come along. The clone is then stripped of its visuals and given a single image.
            Crosshair = Prefabs.InstantiateClone(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponent<CharacterBody>().crosshairPrefab, "TeemoCrosshair");

            // Removing the RawImage and every child clears the Commando look and leaves an empty
            // container for the one image added below.
            Destroy(Crosshair.GetComponent<RawImage>());

            foreach (Transform child in Crosshair.transform)
            {
                Destroy(child.gameObject);
            }

            // Emptying the spread positions stops the controller from trying to move the sprites
            // that were just removed.
            Crosshair.GetComponent<CrosshairController>().spriteSpreadPositions = Array.Empty<CrosshairController.SpritePosition>();

            // The image object is created with a RectTransform so that the cast below succeeds.
            // With a plain Transform the cast would give null and the sizing calls would throw.
            GameObject crosshairImageGameObject = new GameObject("TeemoCrosshairImage", new Type[] { typeof(RectTransform) });
            RectTransform component = (crosshairImageGameObject.transform as RectTransform);
            component.localPosition = (new Vector2(0f, 0f));
            // Both axes get the configured size, so the default of 20 gives a 20 by 20 square.
            // preserveAspect, set below, keeps a non-square sprite from stretching to fill it.
            component.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, crosshairSize.Value);
            component.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, crosshairSize.Value);
            crosshairImageGameObject.transform.SetParent(Crosshair.transform);

            crosshairImageGameObject.AddComponent<Image>().sprite = MainAssetBundle.LoadAsset<Sprite>("crosshair");
            crosshairImageGameObject.GetComponent<Image>().preserveAspect = true;
            crosshairImageGameObject.GetComponent<Image>().rectTransform.localPosition = new Vector3(0, 0, 0);

            // Clones the game's spore grenade projectile and adds a proximity beam controller and
            // a ProjectileSimple, so the dart can strike nearby enemies with lightning-style beams
            // while it flies.
            sporedart = Prefabs.InstantiateClone(Resources.Load<GameObject>("prefabs/projectiles/sporegrenadeprojectile"), "TeemoSporeDart");
            ProjectileProximityBeamController beam = sporedart.AddComponent<ProjectileProximityBeamController>();
            ProjectileSimple sporedartsimple = sporedart.AddComponent<ProjectileSimple>();

            Destroy(sporedart.GetComponent<ProjectileDeployToOwner>());

            // Each volley fires at one target, because attackFireCount is 1, and chains through up
            // to 6 bounces within 30 units. The 0 to 180 degree angle filter accepts targets in
            // any direction from the dart's forward vector.
            beam.bounces = 6;
            // The 99-second attack and list-clear intervals space volleys 99 seconds apart. Beam
            // damage is 1 times the projectile's damage, without the projectile's damage type, and
            // a proc coefficient of 0 means these hits trigger no item procs.
            beam.attackInterval = 99f;
            beam.attackRange = 30f;
            beam.attackFireCount = 1;
            beam.damageCoefficient = 1f;
            beam.inheritDamageType = false;
            beam.lightningType = RoR2.Orbs.LightningOrb.LightningType.TreePoisonDart;
            beam.listClearInterval = 99f;
            beam.procCoefficient = 0f;
            beam.minAngleFilter = 0f;
            beam.maxAngleFilter = 180f;

            // The dart flies at 80 units per second while oscillating sideways with a magnitude of
            // 10.
            sporedartsimple.velocity = 80f;
            sporedartsimple.oscillateMagnitude = 10f;

            // Passing true as the third argument registers the clone for networking, so spawned
            // mines exist on clients as well as on the host.
            minePrefab = Prefabs.InstantiateClone(Resources.Load<GameObject>("prefabs/projectiles/EngiMine"), "MinePrefab", true);
            ProjectileController minepc = minePrefab.GetComponent<ProjectileController>();
            ProjectileSimple minepsimple = minePrefab.GetComponent<ProjectileSimple>();
            // A ProjectileStickOnImpact component is added. The components fetched alongside it
            // are all configured below.
            ProjectileStickOnImpact pis = minePrefab.AddComponent<ProjectileStickOnImpact>();
            RTPCController rtpc = minePrefab.GetComponent<RTPCController>();
            ProjectileDamage projectileDamage = minePrefab.GetComponent<ProjectileDamage>();

            Destroy(minePrefab.GetComponent<ProjectileDeployToOwner>());
            // With ApplyTorqueOnStart removed, the mine no longer gets a spin applied when it
            // spawns.
            Destroy(minePrefab.GetComponent<ApplyTorqueOnStart>());

            // The ghost is the mine's visible part. It is cloned from the bundle's mushroom model
            // and given the NetworkIdentity and ProjectileGhostController that a projectile ghost
            // prefab needs.
            GameObject ghost = Prefabs.InstantiateClone(MainAssetBundle.LoadAsset<GameObject>("Mushroommdl"), "EngiMineGhost", true);
            Destroy(ghost.GetComponent<ProjectileDeployToOwner>());
            foreach (Transform child in ghost.transform)
            {
                Destroy(child);
            }
            ghost.AddComponent<NetworkIdentity>();
            ghost.AddComponent<ProjectileGhostController>();

            // Because the controller points at this clone as its ghost, every spawned mine shows
            // the mushroom model instead of the Engineer mine model.
            minepc.ghostPrefab = ghost;

            // At 5 units per second, the mine moves only a short distance before it lands.
            minepsimple.velocity = 5f;

            // The mine sticks to terrain but ignores characters, so brushing past an enemy in
            // flight does not attach it to that enemy.
            pis.ignoreCharacters = true;
            pis.ignoreWorld = false;

            rtpc.rtpcValue = 10f;

            // Damage dealt by the mine applies the game's slow-on-hit effect.
            projectileDamage.damageType = DamageType.SlowOnHit;

            // Registration puts both projectiles into the game's projectile catalog, which a
            // projectile must be in before it can be spawned.
            Projectiles.RegisterProjectile(minePrefab);
            Projectiles.RegisterProjectile(sporedart);

            // create prefab
            characterPrefab = Prefabs.InstantiateClone(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody"), "TeemoBody", true);

            // localPlayerAuthority lets the owning client drive its own body's networked state.
            characterPrefab.GetComponent<NetworkIdentity>().localPlayerAuthority = true;

            // CreateModel must run before the new ModelBase, CameraPivot and AimOrigin are
            // created, because it finds the old children by those same names.
            GameObject model = CreateModel(characterPrefab);

            GameObject modelBase = new GameObject("ModelBase");
            modelBase.transform.parent = characterPrefab.transform;
            // ModelBase sits 0.94 below the body root, and its children are offset from it. The
            // camera pivot at 1 therefore ends up 0.06 above the root, and the aim origin at 0.8
            // ends up 0.14 below it.
            modelBase.transform.localPosition = new Vector3(0f, -0.94f, 0f);
            modelBase.transform.localRotation = Quaternion.identity;
            modelBase.transform.localScale = new Vector3(1f, 1f, 1f);

            GameObject cameraPivot = new GameObject("CameraPivot");
            cameraPivot.transform.parent = modelBase.transform;
            cameraPivot.transform.localPosition = new Vector3(0f, 1f, 0f);
            cameraPivot.transform.localRotation = Quaternion.identity;
            cameraPivot.transform.localScale = Vector3.one;

            GameObject aimOrigin = new GameObject("AimOrigin");
            aimOrigin.transform.parent = modelBase.transform;
            aimOrigin.transform.localPosition = new Vector3(0f, 0.8f, 0f);
            aimOrigin.transform.localRotation = Quaternion.identity;
            aimOrigin.transform.localScale = Vector3.one;

            Transform modelTransform = model.transform;

            // The model is parented at zero offset, unit scale and no rotation, so all of its
            // placement comes from ModelBase.
            modelTransform.parent = modelBase.transform;
            modelTransform.localPosition = Vector3.zero;
            modelTransform.localScale = new Vector3(1f, 1f, 1f);
            modelTransform.localRotation = Quaternion.identity;

            // CharacterDirection turns ModelBase rather than the root, at 720 degrees per second,
            // so a half turn takes 0.25 seconds. Root-motion and animator-forward overrides are
            // cleared.
            CharacterDirection characterDirection = characterPrefab.GetComponent<CharacterDirection>();
            characterDirection.moveVector = Vector3.zero;
            characterDirection.targetTransform = modelBase.transform;
            characterDirection.overrideAnimatorForwardTransform = null;
            characterDirection.rootMotionAccumulator = null;
            // The Animator is looked up on the model and its children, and CharacterDirection uses
            // it.
            characterDirection.modelAnimator = model.GetComponentInChildren<Animator>();
            characterDirection.driveFromRootRotation = false;
            characterDirection.turnSpeed = 720f;

            CharacterBody bodyComponent = characterPrefab.GetComponent<CharacterBody>();
            // The name and subtitle tokens must match the keys added with Languages.Add in
            // RegisterCharacter, including the triple E. Otherwise the raw token text shows in the
            // game.
            bodyComponent.baseNameToken = "TEEEMO_NAME";
            bodyComponent.subtitleNameToken = "TEEEMO_SUBTITLE";
            // ImmuneToExecutes is the only flag set. It replaces any flags inherited from the
            // Commando body rather than adding to them.
            bodyComponent.bodyFlags = CharacterBody.BodyFlags.ImmuneToExecutes;
            bodyComponent.rootMotionInMainState = false;
            bodyComponent.mainRootSpeed = 0;
            // Stats grow linearly with level. Max health is 95 plus 33 for each level after the
            // first, so 161 at level 3. Regen is 1 plus 0.25 per level, and shields stay at 0.
            bodyComponent.baseMaxHealth = 95;
            bodyComponent.levelMaxHealth = 33f;
            bodyComponent.baseRegen = 1f;
            bodyComponent.levelRegen = 0.25f;
            bodyComponent.baseMaxShield = 0f;
            bodyComponent.levelMaxShield = 0f;
            bodyComponent.baseMoveSpeed = 7;
            bodyComponent.levelMoveSpeed = 0.1f;
            bodyComponent.baseAcceleration = 80f;
            bodyComponent.baseJumpPower = 15;
            bodyComponent.levelJumpPower = 0;
            // Damage is 12 plus 2.4 per level after the first, so 21.6 at level 5. Attack speed
            // stays at 1.1 and crit at 1 at every level, because their level gains are 0.
            bodyComponent.baseDamage = 12f;
            bodyComponent.levelDamage = 2.4f;
            bodyComponent.baseAttackSpeed = 1.1f;
            bodyComponent.levelAttackSpeed = 0f;
            bodyComponent.baseCrit = 1f;
            bodyComponent.levelCrit = 0f;
            bodyComponent.baseArmor = 0f;
            bodyComponent.levelArmor = 0f;
            bodyComponent.baseJumpCount = 1;
            // Sprinting multiplies move speed, so the base speed of 7 becomes 10.15 while
            // sprinting.
            bodyComponent.sprintingSpeedMultiplier = 1.45f;
            bodyComponent.wasLucky = false;
            // Uses the crosshair built at the top of this method, which is why the crosshair is
            // built first.
            bodyComponent.crosshairPrefab = Crosshair;
            bodyComponent.hideCrosshair = false;
            // Aims from the new AimOrigin, since CreateModel removed the Commando's.
            bodyComponent.aimOriginTransform = aimOrigin.transform;
            bodyComponent.hullClassification = HullClassification.Human;
            // The portrait is the texture behind the bundle's "portrait" sprite.
            bodyComponent.portraitIcon = MainAssetBundle.LoadAsset<Sprite>("portrait").texture;
            bodyComponent.isChampion = false;
            bodyComponent.currentVehicle = null;
            bodyComponent.skinIndex = 0u;
            bodyComponent.preferredPodPrefab = null;

            CharacterMotor characterMotor = characterPrefab.GetComponent<CharacterMotor>();
            characterMotor.walkSpeedPenaltyCoefficient = 1f;
            characterMotor.characterDirection = characterDirection;
            characterMotor.muteWalkMotion = false;
            // A mass of 40 matches the Rigidbody mass set further down. An air control of 0.25
            // allows only limited steering while airborne.
            characterMotor.mass = 40f;
            characterMotor.airControl = 0.25f;
            characterMotor.disableAirControlUntilCollision = false;
            characterMotor.generateParametersOnAwake = true;

            InputBankTest inputBank = characterPrefab.GetComponent<InputBankTest>();
            inputBank.moveVector = Vector3.zero;

            CameraTargetParams cameraTargetParams = characterPrefab.GetComponent<CameraTargetParams>();
            // The camera parameters are taken from the Commando asset, so the camera frames this
            // body the way it frames the Commando.
            cameraTargetParams.cameraParams = Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponent<CameraTargetParams>().cameraParams;
            cameraTargetParams.cameraPivotTransform = null;
            cameraTargetParams.recoil = Vector2.zero;
            cameraTargetParams.idealLocalCameraPos = Vector3.zero;
            cameraTargetParams.dontRaycastToPivot = false;

            // ModelLocator links the body to the new model and ModelBase. The skin setup,
            // RegisterCharacter and RegisterDisplays all reach the model through this component.
            ModelLocator modelLocator = characterPrefab.GetComponent<ModelLocator>();
            modelLocator.modelTransform = modelTransform;
            modelLocator.modelBaseTransform = modelBase.transform;
            modelLocator.dontReleaseModelOnDeath = false;
            modelLocator.autoUpdateModelTransform = true;
            modelLocator.dontDetatchFromParent = false;
            modelLocator.noCorpse = false;
            modelLocator.normalizeToFloor = false;
            modelLocator.preserveModel = false;

            ChildLocator childLocator = model.GetComponent<ChildLocator>();

            // The CharacterModel is added to the bundle model. Its single renderer info uses the
            // first SkinnedMeshRenderer found under the model, casts shadows and accepts overlays.
            CharacterModel characterModel = model.AddComponent<CharacterModel>();
            characterModel.body = bodyComponent;
            characterModel.baseRendererInfos = new CharacterModel.RendererInfo[]
            {
                new CharacterModel.RendererInfo
                {
                    defaultMaterial = (model.GetComponentInChildren<SkinnedMeshRenderer>().material),
                    renderer = model.GetComponentInChildren<SkinnedMeshRenderer>(),
                    defaultShadowCastingMode = ShadowCastingMode.On,
                    ignoreOverlays = false
                }
            };
            characterModel.autoPopulateLightInfos = true;
            characterModel.invisibilityCount = 0;
            characterModel.temporaryOverlays = new List<TemporaryOverlay>();

            // mainSkinnedMeshRenderer is not public, so it is set by reflection to the same
            // renderer as the first renderer info. The skin setup below reads it back to target
            // its mesh replacements.
            EnigmaticThunder.Util.Reflection.SetFieldValue<SkinnedMeshRenderer>(characterModel, "mainSkinnedMeshRenderer", characterModel.baseRendererInfos[0].renderer.gameObject.GetComponent<SkinnedMeshRenderer>());


            // The ModelLocator found here is the body's own, so skinModel is the model configured
            // above, and skinCharacterModel is the CharacterModel that was just added to it.
            GameObject skinModel = characterPrefab.GetComponentInChildren<ModelLocator>().modelTransform.gameObject;
            CharacterModel skinCharacterModel = skinModel.GetComponent<CharacterModel>();

            // Find skinndmeshrenderer
            ModelSkinController skinController = skinModel.AddComponent<ModelSkinController>();
            ChildLocator skinnedChildLocator = skinModel.GetComponent<ChildLocator>();
            // mainRenderer is the renderer that every mesh replacement below targets.
            SkinnedMeshRenderer mainRenderer = EnigmaticThunder.Util.Reflection.GetFieldValue<SkinnedMeshRenderer>(skinCharacterModel, "mainSkinnedMeshRenderer");

            // Generate Skins
            Languages.Add("TEEEMOBODY_DEFAULT_SKIN_NAME", "Default");
            // Each key must match the Name and NameToken of one SkinDefInfo below. The first clone
            // uses SKIN1 while the rest use two digits, and the infos use those same spellings.
            Languages.Add("TEEEMOBODY_DEFAULT_SKIN1_NAME", "Happy Elf");
            Languages.Add("TEEEMOBODY_DEFAULT_SKIN02_NAME", "Recon");
            Languages.Add("TEEEMOBODY_DEFAULT_SKIN03_NAME", "Badger");
            Languages.Add("TEEEMOBODY_DEFAULT_SKIN04_NAME", "Astronaut");
            Languages.Add("TEEEMOBODY_DEFAULT_SKIN05_NAME", "Cottontail");
            Languages.Add("TEEEMOBODY_DEFAULT_SKIN06_NAME", "Super");
            Languages.Add("TEEEMOBODY_DEFAULT_SKIN07_NAME", "Panda");
            Languages.Add("TEEEMOBODY_DEFAULT_SKIN08_NAME", "Omega Squad");
            Languages.Add("TEEEMOBODY_DEFAULT_SKIN09_NAME", "Little Devil");
            Languages.Add("TEEEMOBODY_DEFAULT_SKIN10_NAME", "Beemo");
            Languages.Add("TEEEMOBODY_DEFAULT_SKIN11_NAME", "Spirit Blossom");

            // The default skin's mesh replacement sets the renderer back to its current mesh, so
            // choosing the default after a skin with its own mesh returns the model to its loaded
            // mesh.
            var mainSkin = new SkinDefInfo
            {
                BaseSkins = Array.Empty<SkinDef>(),
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
                GameObjectActivations = new SkinDef.GameObjectActivation[0],

                Icon = MainAssetBundle.LoadAsset<Sprite>("portraitskin"),
                MeshReplacements = new SkinDef.MeshReplacement[]
                {
                    new SkinDef.MeshReplacement
                    {
                        renderer = mainRenderer,
                        mesh = mainRenderer.sharedMesh
                    }
                },
                Name = "TEEEMOBODY_DEFAULT_SKIN_NAME",
                NameToken = "TEEEMOBODY_DEFAULT_SKIN_NAME",

                RendererInfos = skinCharacterModel.baseRendererInfos,

                RootObject = skinModel,

                UnlockableName = ""
            };

            // The skin gets its own array, filled by copying the default renderer infos, and the
            // material swap is written into that array.
            CharacterModel.RendererInfo[] defaultRendererInfos = mainSkin.RendererInfos;
            CharacterModel.RendererInfo[] skinRendererInfos = new CharacterModel.RendererInfo[defaultRendererInfos.Length];
            defaultRendererInfos.CopyTo(skinRendererInfos, 0);
            Material mat0 = skinRendererInfos[0].defaultMaterial;
            // A Unity object converts to bool as a null-and-alive check. The result is taken once
            // from the default material and reused for every skin below, so no skin gets a new
            // material if the model had none.
            bool hasDefaultMaterial = mat0;
            if (hasDefaultMaterial)
            {
                // Each new material starts as an instance of the Commando's first material,
                // keeping its shader. It then takes the main texture from the bundle's teemomat
                // material, with a white tint, black emission at power 0 and normal strength 1.
                mat0 = UnityEngine.Object.Instantiate<Material>(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
                mat0.SetColor("_Color", Color.white);
                mat0.SetTexture("_MainTex", MainAssetBundle.LoadAsset<Material>("teemomat").GetTexture("_MainTex"));
                mat0.SetColor("_EmColor", Color.black);
                mat0.SetFloat("_EmPower", 0f);
                mat0.SetFloat("_NormalStrength", 1f);
                skinRendererInfos[0].defaultMaterial = mat0;
            }
            // Assigned before the clone skins are built. Each clone copies mainSkin.RendererInfos,
            // so every clone starts from this array and its replaced material.
            mainSkin.RendererInfos = skinRendererInfos;

            // CreateNewSkinDef builds the SkinDef from the info. The skin's index comes from its
            // position in the skins array at the end, not from the order it was created in.
            SkinDef mainSkinDef = Loadouts.CreateNewSkinDef(mainSkin);

            // Every clone follows the same pattern. It loads an icon and, for most skins, a mesh
            // from the bundle under the skin's asset name, puts the mesh on the main renderer, and
            // then copies the renderer infos with a material that takes the same-named bundle
            // material's texture.
            var cloneSkin1 = new SkinDefInfo
            {
                BaseSkins = Array.Empty<SkinDef>(),
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
                GameObjectActivations = new SkinDef.GameObjectActivation[0],

                Icon = MainAssetBundle.LoadAsset<Sprite>("skin01"),
                MeshReplacements = new SkinDef.MeshReplacement[]
                {
                    new SkinDef.MeshReplacement
                    {
                        renderer = mainRenderer,
                        mesh = MainAssetBundle.LoadAsset<Mesh>("skin01")
                    }
                },
                Name = "TEEEMOBODY_DEFAULT_SKIN1_NAME",
                NameToken = "TEEEMOBODY_DEFAULT_SKIN1_NAME",

                RendererInfos = skinCharacterModel.baseRendererInfos,

                RootObject = skinModel,

                UnlockableName = ""
            };

            // The copy source is mainSkin.RendererInfos, so the RendererInfos given in the
            // initializer above is replaced by this edited copy before the SkinDef is made.
            defaultRendererInfos = mainSkin.RendererInfos;
            skinRendererInfos = new CharacterModel.RendererInfo[defaultRendererInfos.Length];
            defaultRendererInfos.CopyTo(skinRendererInfos, 0);
            mat0 = skinRendererInfos[0].defaultMaterial;
            // The check reuses the flag from the default skin, so all skins either get a new
            // material or all keep the copied one.
            if (hasDefaultMaterial)
            {
                mat0 = UnityEngine.Object.Instantiate<Material>(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
                mat0.SetColor("_Color", Color.white);
                mat0.SetTexture("_MainTex", MainAssetBundle.LoadAsset<Material>("skin01").GetTexture("_MainTex"));
                mat0.SetColor("_EmColor", Color.black);
                mat0.SetFloat("_EmPower", 0f);
                mat0.SetFloat("_NormalStrength", 1f);
                skinRendererInfos[0].defaultMaterial = mat0;
            }
            cloneSkin1.RendererInfos = skinRendererInfos;

            SkinDef cloneSkinDef1 = Loadouts.CreateNewSkinDef(cloneSkin1);

            // Skins 02 and 03 have empty mesh replacement lists, so only their icon and material
            // texture differ from the default.
            var cloneSkin2 = new SkinDefInfo
            {
                BaseSkins = Array.Empty<SkinDef>(),
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
                GameObjectActivations = new SkinDef.GameObjectActivation[0],

                Icon = MainAssetBundle.LoadAsset<Sprite>("skin02"),
                MeshReplacements = new SkinDef.MeshReplacement[0],
                Name = "TEEEMOBODY_DEFAULT_SKIN02_NAME",
                NameToken = "TEEEMOBODY_DEFAULT_SKIN02_NAME",

                RendererInfos = skinCharacterModel.baseRendererInfos,

                RootObject = skinModel,

                UnlockableName = ""
            };

            defaultRendererInfos = mainSkin.RendererInfos;
            skinRendererInfos = new CharacterModel.RendererInfo[defaultRendererInfos.Length];
            defaultRendererInfos.CopyTo(skinRendererInfos, 0);
            mat0 = skinRendererInfos[0].defaultMaterial;
            if (hasDefaultMaterial)
            {
                mat0 = UnityEngine.Object.Instantiate<Material>(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
                mat0.SetColor("_Color", Color.white);
                mat0.SetTexture("_MainTex", MainAssetBundle.LoadAsset<Material>("skin02").GetTexture("_MainTex"));
                mat0.SetColor("_EmColor", Color.black);
                mat0.SetFloat("_EmPower", 0f);
                mat0.SetFloat("_NormalStrength", 1f);
                skinRendererInfos[0].defaultMaterial = mat0;
            }
            cloneSkin2.RendererInfos = skinRendererInfos;

            SkinDef cloneSkinDef2 = Loadouts.CreateNewSkinDef(cloneSkin2);

            // Skin 03 uses the same material-only pattern as skin 02, with the bundle's skin03
            // icon and material.
            var cloneSkin3 = new SkinDefInfo
            {
                BaseSkins = Array.Empty<SkinDef>(),
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
                GameObjectActivations = new SkinDef.GameObjectActivation[0],

                Icon = MainAssetBundle.LoadAsset<Sprite>("skin03"),
                MeshReplacements = new SkinDef.MeshReplacement[0],
                Name = "TEEEMOBODY_DEFAULT_SKIN03_NAME",
                NameToken = "TEEEMOBODY_DEFAULT_SKIN03_NAME",

                RendererInfos = skinCharacterModel.baseRendererInfos,

                RootObject = skinModel,

                UnlockableName = ""
            };

            defaultRendererInfos = mainSkin.RendererInfos;
            skinRendererInfos = new CharacterModel.RendererInfo[defaultRendererInfos.Length];
            defaultRendererInfos.CopyTo(skinRendererInfos, 0);
            mat0 = skinRendererInfos[0].defaultMaterial;
            if (hasDefaultMaterial)
            {
                mat0 = UnityEngine.Object.Instantiate<Material>(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
                mat0.SetColor("_Color", Color.white);
                mat0.SetTexture("_MainTex", MainAssetBundle.LoadAsset<Material>("skin03").GetTexture("_MainTex"));
                mat0.SetColor("_EmColor", Color.black);
                mat0.SetFloat("_EmPower", 0f);
                mat0.SetFloat("_NormalStrength", 1f);
                skinRendererInfos[0].defaultMaterial = mat0;
            }
            cloneSkin3.RendererInfos = skinRendererInfos;

            SkinDef cloneSkinDef3 = Loadouts.CreateNewSkinDef(cloneSkin3);

            // Skins 04 to 11 each replace both the mesh and the material texture, using bundle
            // assets named after the skin, such as skin04 for this one.
            var cloneSkin4 = new SkinDefInfo
            {
                BaseSkins = Array.Empty<SkinDef>(),
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
                GameObjectActivations = new SkinDef.GameObjectActivation[0],

                Icon = MainAssetBundle.LoadAsset<Sprite>("skin04"),
                MeshReplacements = new SkinDef.MeshReplacement[]
                {
                    new SkinDef.MeshReplacement
                    {
                        renderer = mainRenderer,
                        mesh = MainAssetBundle.LoadAsset<Mesh>("skin04")
                    }
                },
                Name = "TEEEMOBODY_DEFAULT_SKIN04_NAME",
                NameToken = "TEEEMOBODY_DEFAULT_SKIN04_NAME",

                RendererInfos = skinCharacterModel.baseRendererInfos,

                RootObject = skinModel,

                UnlockableName = ""
            };

            // Same copy-then-swap step as the earlier skins, this time using the skin04 material's
            // texture.
            defaultRendererInfos = mainSkin.RendererInfos;
            skinRendererInfos = new CharacterModel.RendererInfo[defaultRendererInfos.Length];
            defaultRendererInfos.CopyTo(skinRendererInfos, 0);
            mat0 = skinRendererInfos[0].defaultMaterial;
            if (hasDefaultMaterial)
            {
                mat0 = UnityEngine.Object.Instantiate<Material>(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
                mat0.SetColor("_Color", Color.white);
                mat0.SetTexture("_MainTex", MainAssetBundle.LoadAsset<Material>("skin04").GetTexture("_MainTex"));
                mat0.SetColor("_EmColor", Color.black);
                mat0.SetFloat("_EmPower", 0f);
                mat0.SetFloat("_NormalStrength", 1f);
                skinRendererInfos[0].defaultMaterial = mat0;
            }
            cloneSkin4.RendererInfos = skinRendererInfos;

            SkinDef cloneSkinDef4 = Loadouts.CreateNewSkinDef(cloneSkin4);

            var cloneSkin5 = new SkinDefInfo
            {
                BaseSkins = Array.Empty<SkinDef>(),
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
                GameObjectActivations = new SkinDef.GameObjectActivation[0],

                Icon = MainAssetBundle.LoadAsset<Sprite>("skin05"),
                MeshReplacements = new SkinDef.MeshReplacement[]
                {
                    new SkinDef.MeshReplacement
                    {
                        renderer = mainRenderer,
                        mesh = MainAssetBundle.LoadAsset<Mesh>("skin05")
                    }
                },
                Name = "TEEEMOBODY_DEFAULT_SKIN05_NAME",
                NameToken = "TEEEMOBODY_DEFAULT_SKIN05_NAME",

                RendererInfos = skinCharacterModel.baseRendererInfos,

                RootObject = skinModel,

                UnlockableName = ""
            };

            defaultRendererInfos = mainSkin.RendererInfos;
            skinRendererInfos = new CharacterModel.RendererInfo[defaultRendererInfos.Length];
            defaultRendererInfos.CopyTo(skinRendererInfos, 0);
            mat0 = skinRendererInfos[0].defaultMaterial;
            if (hasDefaultMaterial)
            {
                mat0 = UnityEngine.Object.Instantiate<Material>(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
                mat0.SetColor("_Color", Color.white);
                mat0.SetTexture("_MainTex", MainAssetBundle.LoadAsset<Material>("skin05").GetTexture("_MainTex"));
                mat0.SetColor("_EmColor", Color.black);
                mat0.SetFloat("_EmPower", 0f);
                mat0.SetFloat("_NormalStrength", 1f);
                skinRendererInfos[0].defaultMaterial = mat0;
            }
            cloneSkin5.RendererInfos = skinRendererInfos;

            // cloneSkinDef5 becomes index 5 in the skins array below, matching its SKIN05 token.
            SkinDef cloneSkinDef5 = Loadouts.CreateNewSkinDef(cloneSkin5);

            var cloneSkin6 = new SkinDefInfo
            {
                BaseSkins = Array.Empty<SkinDef>(),
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
                GameObjectActivations = new SkinDef.GameObjectActivation[0],

                Icon = MainAssetBundle.LoadAsset<Sprite>("skin06"),
                MeshReplacements = new SkinDef.MeshReplacement[]
                {
                    new SkinDef.MeshReplacement
                    {
                        renderer = mainRenderer,
                        mesh = MainAssetBundle.LoadAsset<Mesh>("skin06")
                    }
                },
                Name = "TEEEMOBODY_DEFAULT_SKIN06_NAME",
                NameToken = "TEEEMOBODY_DEFAULT_SKIN06_NAME",

                RendererInfos = skinCharacterModel.baseRendererInfos,

                RootObject = skinModel,

                UnlockableName = ""
            };

            defaultRendererInfos = mainSkin.RendererInfos;
            skinRendererInfos = new CharacterModel.RendererInfo[defaultRendererInfos.Length];
            defaultRendererInfos.CopyTo(skinRendererInfos, 0);
            mat0 = skinRendererInfos[0].defaultMaterial;
            if (hasDefaultMaterial)
            {
                mat0 = UnityEngine.Object.Instantiate<Material>(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
                mat0.SetColor("_Color", Color.white);
                mat0.SetTexture("_MainTex", MainAssetBundle.LoadAsset<Material>("skin06").GetTexture("_MainTex"));
                mat0.SetColor("_EmColor", Color.black);
                mat0.SetFloat("_EmPower", 0f);
                mat0.SetFloat("_NormalStrength", 1f);
                skinRendererInfos[0].defaultMaterial = mat0;
            }
            cloneSkin6.RendererInfos = skinRendererInfos;

            SkinDef cloneSkinDef6 = Loadouts.CreateNewSkinDef(cloneSkin6);

            var cloneSkin7 = new SkinDefInfo
            {
                BaseSkins = Array.Empty<SkinDef>(),
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
                GameObjectActivations = new SkinDef.GameObjectActivation[0],

                Icon = MainAssetBundle.LoadAsset<Sprite>("skin07"),
                MeshReplacements = new SkinDef.MeshReplacement[]
                {
                    new SkinDef.MeshReplacement
                    {
                        renderer = mainRenderer,
                        mesh = MainAssetBundle.LoadAsset<Mesh>("skin07")
                    }
                },
                Name = "TEEEMOBODY_DEFAULT_SKIN07_NAME",
                NameToken = "TEEEMOBODY_DEFAULT_SKIN07_NAME",

                RendererInfos = skinCharacterModel.baseRendererInfos,

                RootObject = skinModel,

                UnlockableName = ""
            };

            defaultRendererInfos = mainSkin.RendererInfos;
            skinRendererInfos = new CharacterModel.RendererInfo[defaultRendererInfos.Length];
            defaultRendererInfos.CopyTo(skinRendererInfos, 0);
            mat0 = skinRendererInfos[0].defaultMaterial;
            if (hasDefaultMaterial)
            {
                mat0 = UnityEngine.Object.Instantiate<Material>(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
                mat0.SetColor("_Color", Color.white);
                mat0.SetTexture("_MainTex", MainAssetBundle.LoadAsset<Material>("skin07").GetTexture("_MainTex"));
                mat0.SetColor("_EmColor", Color.black);
                mat0.SetFloat("_EmPower", 0f);
                mat0.SetFloat("_NormalStrength", 1f);
                skinRendererInfos[0].defaultMaterial = mat0;
            }
            cloneSkin7.RendererInfos = skinRendererInfos;

            // Built from the same default array, with the skin07 mesh and texture. The other
            // fields are the same empty arrays and blank unlock as every other skin.
            SkinDef cloneSkinDef7 = Loadouts.CreateNewSkinDef(cloneSkin7);

            var cloneSkin8 = new SkinDefInfo
            {
                BaseSkins = Array.Empty<SkinDef>(),
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
                GameObjectActivations = new SkinDef.GameObjectActivation[0],

                Icon = MainAssetBundle.LoadAsset<Sprite>("skin08"),
                MeshReplacements = new SkinDef.MeshReplacement[]
                {
                    new SkinDef.MeshReplacement
                    {
                        renderer = mainRenderer,
                        mesh = MainAssetBundle.LoadAsset<Mesh>("skin08")
                    }
                },
                Name = "TEEEMOBODY_DEFAULT_SKIN08_NAME",
                NameToken = "TEEEMOBODY_DEFAULT_SKIN08_NAME",

                RendererInfos = skinCharacterModel.baseRendererInfos,

                RootObject = skinModel,

                UnlockableName = ""
            };

            defaultRendererInfos = mainSkin.RendererInfos;
            skinRendererInfos = new CharacterModel.RendererInfo[defaultRendererInfos.Length];
            defaultRendererInfos.CopyTo(skinRendererInfos, 0);
            mat0 = skinRendererInfos[0].defaultMaterial;
            if (hasDefaultMaterial)
            {
                mat0 = UnityEngine.Object.Instantiate<Material>(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
                mat0.SetColor("_Color", Color.white);
                mat0.SetTexture("_MainTex", MainAssetBundle.LoadAsset<Material>("skin08").GetTexture("_MainTex"));
                mat0.SetColor("_EmColor", Color.black);
                mat0.SetFloat("_EmPower", 0f);
                mat0.SetFloat("_NormalStrength", 1f);
                skinRendererInfos[0].defaultMaterial = mat0;
            }
            cloneSkin8.RendererInfos = skinRendererInfos;

            SkinDef cloneSkinDef8 = Loadouts.CreateNewSkinDef(cloneSkin8);

            var cloneSkin9 = new SkinDefInfo
            {
                BaseSkins = Array.Empty<SkinDef>(),
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
                GameObjectActivations = new SkinDef.GameObjectActivation[0],

                Icon = MainAssetBundle.LoadAsset<Sprite>("skin09"),
                MeshReplacements = new SkinDef.MeshReplacement[]
                {
                    new SkinDef.MeshReplacement
                    {
                        renderer = mainRenderer,
                        mesh = MainAssetBundle.LoadAsset<Mesh>("skin09")
                    }
                },
                Name = "TEEEMOBODY_DEFAULT_SKIN09_NAME",
                NameToken = "TEEEMOBODY_DEFAULT_SKIN09_NAME",

                RendererInfos = skinCharacterModel.baseRendererInfos,

                RootObject = skinModel,

                UnlockableName = ""
            };

            defaultRendererInfos = mainSkin.RendererInfos;
            skinRendererInfos = new CharacterModel.RendererInfo[defaultRendererInfos.Length];
            defaultRendererInfos.CopyTo(skinRendererInfos, 0);
            mat0 = skinRendererInfos[0].defaultMaterial;
            if (hasDefaultMaterial)
            {
                mat0 = UnityEngine.Object.Instantiate<Material>(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
                mat0.SetColor("_Color", Color.white);
                mat0.SetTexture("_MainTex", MainAssetBundle.LoadAsset<Material>("skin09").GetTexture("_MainTex"));
                mat0.SetColor("_EmColor", Color.black);
                mat0.SetFloat("_EmPower", 0f);
                mat0.SetFloat("_NormalStrength", 1f);
                skinRendererInfos[0].defaultMaterial = mat0;
            }
            cloneSkin9.RendererInfos = skinRendererInfos;

            // Skin 09 uses the skin09 mesh, icon and texture, following the same pattern.
            SkinDef cloneSkinDef9 = Loadouts.CreateNewSkinDef(cloneSkin9);

            var cloneSkin10 = new SkinDefInfo
            {
                BaseSkins = Array.Empty<SkinDef>(),
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
                GameObjectActivations = new SkinDef.GameObjectActivation[0],

                Icon = MainAssetBundle.LoadAsset<Sprite>("skin10"),
                MeshReplacements = new SkinDef.MeshReplacement[]
                {
                    new SkinDef.MeshReplacement
                    {
                        renderer = mainRenderer,
                        mesh = MainAssetBundle.LoadAsset<Mesh>("skin10")
                    }
                },
                Name = "TEEEMOBODY_DEFAULT_SKIN10_NAME",
                NameToken = "TEEEMOBODY_DEFAULT_SKIN10_NAME",

                RendererInfos = skinCharacterModel.baseRendererInfos,

                RootObject = skinModel,

                UnlockableName = ""
            };

            defaultRendererInfos = mainSkin.RendererInfos;
            skinRendererInfos = new CharacterModel.RendererInfo[defaultRendererInfos.Length];
            defaultRendererInfos.CopyTo(skinRendererInfos, 0);
            mat0 = skinRendererInfos[0].defaultMaterial;
            if (hasDefaultMaterial)
            {
                mat0 = UnityEngine.Object.Instantiate<Material>(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
                mat0.SetColor("_Color", Color.white);
                mat0.SetTexture("_MainTex", MainAssetBundle.LoadAsset<Material>("skin10").GetTexture("_MainTex"));
                mat0.SetColor("_EmColor", Color.black);
                mat0.SetFloat("_EmPower", 0f);
                mat0.SetFloat("_NormalStrength", 1f);
                skinRendererInfos[0].defaultMaterial = mat0;
            }
            cloneSkin10.RendererInfos = skinRendererInfos;

            SkinDef cloneSkinDef10 = Loadouts.CreateNewSkinDef(cloneSkin10);

            var cloneSkin11 = new SkinDefInfo
            {
                BaseSkins = Array.Empty<SkinDef>(),
                MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0],
                ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0],
                GameObjectActivations = new SkinDef.GameObjectActivation[0],

                Icon = MainAssetBundle.LoadAsset<Sprite>("skin11"),
                MeshReplacements = new SkinDef.MeshReplacement[]
                {
                    new SkinDef.MeshReplacement
                    {
                        renderer = mainRenderer,
                        mesh = MainAssetBundle.LoadAsset<Mesh>("skin11")
                    }
                },
                Name = "TEEEMOBODY_DEFAULT_SKIN11_NAME",
                NameToken = "TEEEMOBODY_DEFAULT_SKIN11_NAME",

                RendererInfos = skinCharacterModel.baseRendererInfos,

                RootObject = skinModel,

                UnlockableName = ""
            };

            defaultRendererInfos = mainSkin.RendererInfos;
            skinRendererInfos = new CharacterModel.RendererInfo[defaultRendererInfos.Length];
            defaultRendererInfos.CopyTo(skinRendererInfos, 0);
            mat0 = skinRendererInfos[0].defaultMaterial;
            if (hasDefaultMaterial)
            {
                mat0 = UnityEngine.Object.Instantiate<Material>(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
                mat0.SetColor("_Color", Color.white);
                mat0.SetTexture("_MainTex", MainAssetBundle.LoadAsset<Material>("skin11").GetTexture("_MainTex"));
                mat0.SetColor("_EmColor", Color.black);
                mat0.SetFloat("_EmPower", 0f);
                mat0.SetFloat("_NormalStrength", 1f);
                skinRendererInfos[0].defaultMaterial = mat0;
            }
            cloneSkin11.RendererInfos = skinRendererInfos;

            // The last clone, skin 11, completes the set of twelve SkinDefs.
            SkinDef cloneSkinDef11 = Loadouts.CreateNewSkinDef(cloneSkin11);

            // The array order defines each skin's index: 0 is the default and 1 to 11 are the
            // clones in token order, twelve in all. Reordering the array changes which skin each
            // index selects.
            skinController.skins = new SkinDef[] { mainSkinDef, cloneSkinDef1, cloneSkinDef2, cloneSkinDef3, cloneSkinDef4, cloneSkinDef5, cloneSkinDef6, cloneSkinDef7, cloneSkinDef8, cloneSkinDef9, cloneSkinDef10, cloneSkinDef11 };

            TeamComponent team = characterPrefab.GetComponent<TeamComponent>();

            team.hideAllyCardDisplay = false;
            // The prefab carries no team of its own.
            team.teamIndex = TeamIndex.None;

            HealthComponent healthComponent = characterPrefab.GetComponent<HealthComponent>();
            // Starting health equals baseMaxHealth, which is 95.
            healthComponent.health = bodyComponent.baseMaxHealth;
            healthComponent.shield = 0f;
            healthComponent.barrier = 0f;
            healthComponent.magnetiCharge = 0f;
            healthComponent.body = null;
            healthComponent.dontShowHealthbar = false;
            healthComponent.globalDeathEventChanceCoefficient = 1f;

            // Interaction reach is 3 units, and the interaction driver highlights whatever the
            // body can interact with.
            characterPrefab.GetComponent<Interactor>().maxInteractionDistance = 3f;
            characterPrefab.GetComponent<InteractionDriver>().highlightInteractor = true;

            CharacterDeathBehavior characterDeathBehavior = characterPrefab.GetComponent<CharacterDeathBehavior>();
            // Death runs GenericCharacterDeath on the body's first EntityStateMachine, which is
            // the one GetComponent returns.
            characterDeathBehavior.deathStateMachine = characterPrefab.GetComponent<EntityStateMachine>();
            characterDeathBehavior.deathState = new SerializableEntityStateType(typeof(EntityStates.GenericCharacterDeath));

            SfxLocator sfxLocator = characterPrefab.GetComponent<SfxLocator>();
            sfxLocator.deathSound = "Play_ui_player_death";
            sfxLocator.barkSound = "";
            sfxLocator.openSound = "";
            sfxLocator.landingSound = "Play_char_land";
            sfxLocator.fallDamageSound = "Play_char_land_fall_damage";
            sfxLocator.aliveLoopStart = "";
            sfxLocator.aliveLoopStop = "";

            // The Rigidbody is kinematic, has no gravity and does no interpolation. Movement comes
            // from the KinematicCharacterMotor, which is handed this Rigidbody, the capsule and
            // the CharacterMotor below.
            Rigidbody rigidbody = characterPrefab.GetComponent<Rigidbody>();
            rigidbody.mass = 40f;
            rigidbody.drag = 0f;
            rigidbody.angularDrag = 0f;
            rigidbody.useGravity = false;
            rigidbody.isKinematic = true;
            rigidbody.interpolation = RigidbodyInterpolation.None;
            rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
            rigidbody.constraints = RigidbodyConstraints.None;

            // The capsule is 1 tall with a radius of 0.5, centered on the root and upright along
            // the Y axis (direction 1). It therefore spans from 0.5 below the root to 0.5 above
            // it.
            CapsuleCollider capsuleCollider = characterPrefab.GetComponent<CapsuleCollider>();
            capsuleCollider.isTrigger = false;
            capsuleCollider.material = null;
            capsuleCollider.center = new Vector3(0f, 0f, 0f);
            capsuleCollider.radius = 0.5f;
            capsuleCollider.height = 1f;
            capsuleCollider.direction = 1;

            KinematicCharacterMotor kinematicCharacterMotor = characterPrefab.GetComponent<KinematicCharacterMotor>();
            kinematicCharacterMotor.CharacterController = characterMotor;
            kinematicCharacterMotor.Capsule = capsuleCollider;
            kinematicCharacterMotor.Rigidbody = rigidbody;
            capsuleCollider.radius = 0.5f;
            capsuleCollider.height = 1f;
            capsuleCollider.center = new Vector3(0f, 0f, 0f);
            capsuleCollider.material = null;
            // Steps up to 0.2 high are allowed, and slopes and denivelation up to 55 degrees count
            // as stable ground. Ledges are handled with a stable distance of 0.5 from the edge.
            kinematicCharacterMotor.DetectDiscreteCollisions = false;
            kinematicCharacterMotor.GroundDetectionExtraDistance = 0f;
            kinematicCharacterMotor.MaxStepHeight = 0.2f;
            kinematicCharacterMotor.MinRequiredStepDepth = 0.1f;
            kinematicCharacterMotor.MaxStableSlopeAngle = 55f;
            kinematicCharacterMotor.MaxStableDistanceFromLedge = 0.5f;
            kinematicCharacterMotor.PreventSnappingOnLedges = false;
            kinematicCharacterMotor.MaxStableDenivelationAngle = 55f;
            kinematicCharacterMotor.RigidbodyInteractionType = RigidbodyInteractionType.None;
            kinematicCharacterMotor.PreserveAttachedRigidbodyMomentum = true;
            kinematicCharacterMotor.HasPlanarConstraint = false;
            kinematicCharacterMotor.PlanarConstraintAxis = Vector3.up;
            kinematicCharacterMotor.StepHandling = StepHandlingMethod.None;
            kinematicCharacterMotor.LedgeHandling = true;
            kinematicCharacterMotor.InteractiveRigidbodyHandling = true;
            kinematicCharacterMotor.SafeMovement = false;

            // A single hurtbox goes on the model's first CapsuleCollider, on the entityPrecise
            // layer, tied to the body's HealthComponent. It is the group's main hurtbox and its
            // only bullseye, which is why its index is 0 and bullseyeCount is 1.
            HurtBoxGroup hurtBoxGroup = model.AddComponent<HurtBoxGroup>();
            GameObject modelCollider = model.GetComponentInChildren<CapsuleCollider>().gameObject;
            HurtBox hurtBox = modelCollider.gameObject.AddComponent<HurtBox>();
            hurtBox.gameObject.layer = LayerIndex.entityPrecise.intVal;
            hurtBox.healthComponent = characterPrefab.GetComponent<HealthComponent>();
            hurtBox.isBullseye = true;
            hurtBox.damageModifier = HurtBox.DamageModifier.Normal;
            hurtBox.hurtBoxGroup = hurtBoxGroup;
            hurtBox.indexInGroup = 0;
            hurtBoxGroup.hurtBoxes = new HurtBox[]
            {
                hurtBox
            };
            hurtBoxGroup.mainHurtBox = hurtBox;
            hurtBoxGroup.bullseyeCount = 1;

            // Footsteps play the standard player footstep event with dust. The empty sprint
            // override means sprint steps use the same sound.
            FootstepHandler footstep = model.AddComponent<FootstepHandler>();
            footstep.baseFootstepString = "Play_player_footstep";
            footstep.sprintFootstepOverrideString = "";
            footstep.enableFootstepDust = true;
            footstep.footstepDustPrefab = Resources.Load<GameObject>("Prefabs/GenericFootstepDust");

            RagdollController ragdollController = model.AddComponent<RagdollController>();
            ragdollController.bones = null;
            ragdollController.componentsToDisableOnRagdoll = null;

            // Aim animation follows the body's input bank and direction component. Pitch ranges
            // from -50 to 55 degrees and yaw from -44 to 44 degrees.
            AimAnimator aimAnimator = model.AddComponent<AimAnimator>();
            aimAnimator.inputBank = inputBank;
            aimAnimator.directionComponent = characterDirection;
            aimAnimator.pitchRangeMax = 55f;
            aimAnimator.pitchRangeMin = -50f;
            aimAnimator.yawRangeMin = -44f;
            aimAnimator.yawRangeMax = 44f;
            aimAnimator.pitchGiveupRange = 30f;
            aimAnimator.yawGiveupRange = 10f;
            aimAnimator.giveupDuration = 8f;
        }

        // register the character with unity
        private void RegisterCharacter()
        {
            // The select-screen display is a networked clone of ModelBase, which carries the model
            // together with its CharacterModel and skin controller.
            characterDisplay = Prefabs.InstantiateClone(characterPrefab.GetComponent<ModelLocator>().modelBaseTransform.gameObject, "TeemoDisplay", true);

            // need a network identity to network stuff like the mecanim controller and model skins
            characterDisplay.AddComponent<NetworkIdentity>();

            // The description ends with two line breaks after the final sentence.
            string bodyDescription = "Undeterred by even the most dangerous and threatening of obstacles, Teemo scouts the world " +
                "with boundless enthusiasm and a cheerful spirit. A yordle with an unwavering sense " +
                "of morality, he takes pride in following the Bandle Scout's Code, sometimes with " +
                "such eagerness that he is unaware of the broader consequences of his actions. " +
                "Though some say the existence of the Scouts is questionable, one thing is for certain: " +
                "Teemo's conviction is nothing to be trifled with." + Environment.NewLine + Environment.NewLine;

            string outroFlavorText = "Captain Teemo out.";

            // token names for loadout and character menus
            Languages.Add("TEEEMO_NAME", "Teemo");
            // These keys are the tokens set on the body and on the SurvivorDef below, so their
            // spellings must match exactly.
            Languages.Add("TEEEMO_DESCRIPTION", bodyDescription);
            Languages.Add("TEEEMO_SUBTITLE", "Teemo");
            Languages.Add("TEEEMO_OUTRO", outroFlavorText);

            // cachedName reuses the name token. The display prefab is the ModelBase clone made
            // above.
            SurvivorDef survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();
            survivorDef.cachedName = "TEEEMO_NAME";
            survivorDef.unlockableName = "";
            survivorDef.descriptionToken = "TEEEMO_DESCRIPTION";
            survivorDef.primaryColor = characterColor;
            survivorDef.bodyPrefab = characterPrefab;
            survivorDef.displayPrefab = characterDisplay;
            survivorDef.outroFlavorToken = "TEEEMO_OUTRO";
            // Survivors in the select menu are ordered by this value, and 15.1 decides where this
            // one appears among them.
            survivorDef.desiredSortPosition = 15.1f;

            Loadouts.RegisterSurvivorDef(survivorDef);

            // adding the survivor to the game
            SkillSetup();
            // The body is registered after SkillSetup, so the registered prefab already carries
            // its new GenericSkill components.
            Bodies.RegisterBody(characterPrefab);
        }

        // register the entity states used by the skills
        private void RegisterStates()
        {
            // Each state class named by a SkillDef's activationState in the setup methods is
            // registered here. A state that is left out could not be used by its skill.
            Loadouts.RegisterEntityState(typeof(ToxicShot));
            Loadouts.RegisterEntityState(typeof(BlindingDart));
            Loadouts.RegisterEntityState(typeof(MoveQuick));
            Loadouts.RegisterEntityState(typeof(NoxiousTrap));
        }

        private void SkillSetup()
        {
            // Removes the GenericSkill components inherited from the Commando clone.
            // DestroyImmediate takes effect at once, so the setup methods below start with none
            // and add exactly one per active slot.
            foreach (GenericSkill obj in characterPrefab.GetComponentsInChildren<GenericSkill>())
            {
                DestroyImmediate(obj);
            }

            // The passive adds no GenericSkill and only fills in the SkillLocator's passive entry.
            // The other four methods each add a component for their slot.
            PassiveSetup();
            PrimarySetup();
            SecondarySetup();
            UtilitySetup();
            SpecialSetup();
        }

        private void PassiveSetup()
        {
            SkillLocator component = characterPrefab.GetComponent<SkillLocator>();

            // The passive tokens use the TEEMO_ prefix with two Es, and the assignments below use
            // that same spelling.
            Languages.Add("TEEMO_PASSIVE_NAME", "Toxic Shot");
            Languages.Add("TEEMO_PASSIVE_DESCRIPTION", "Each of Teemo's attacks will poison the target.");

            component.passiveSkill.enabled = true;
            component.passiveSkill.skillNameToken = "TEEMO_PASSIVE_NAME";
            component.passiveSkill.skillDescriptionToken = "TEEMO_PASSIVE_DESCRIPTION";
            component.passiveSkill.icon = MainAssetBundle.LoadAsset<Sprite>("passive");
        }

        private void PrimarySetup()
        {
            SkillLocator component = characterPrefab.GetComponent<SkillLocator>();

            Languages.Add("TEEEMO_BLOWGUN", "Blowgun");
            Languages.Add("TEEEMO_BLOWGUN_DESCRIPTION", "Teemo swiftly and stealthly shoots a dart at the target enemy, dealing damage on impact.");
            // The primary's stock counts are all 0 and its recharge interval is 0, so activation
            // neither needs nor spends stock. mustKeyPress is false, so holding the key keeps
            // firing.
            SkillDef primarySkillDef = ScriptableObject.CreateInstance<SkillDef>();
            primarySkillDef.activationState = new SerializableEntityStateType(typeof(ToxicShot));
            // All four skills run on the state machine named Weapon, which the body looks up by
            // that name.
            primarySkillDef.activationStateMachineName = "Weapon";
            primarySkillDef.baseMaxStock = 0;
            primarySkillDef.baseRechargeInterval = 0f;
            primarySkillDef.beginSkillCooldownOnSkillEnd = true;
            primarySkillDef.canceledFromSprinting = false;
            primarySkillDef.fullRestockOnAssign = true;
            primarySkillDef.interruptPriority = InterruptPriority.Any;
            primarySkillDef.isCombatSkill = true;
            primarySkillDef.mustKeyPress = false;
            primarySkillDef.cancelSprintingOnActivation = false;
            primarySkillDef.rechargeStock = 0;
            primarySkillDef.requiredStock = 0;
            primarySkillDef.stockToConsume = 0;
            primarySkillDef.icon = MainAssetBundle.LoadAsset<Sprite>("primary");
            primarySkillDef.skillDescriptionToken = "TEEEMO_BLOWGUN_DESCRIPTION";
            primarySkillDef.skillName = "TEEEMO_BLOWGUN";
            primarySkillDef.skillNameToken = "TEEEMO_BLOWGUN";
            Loadouts.RegisterSkillDef(primarySkillDef);
            // A new GenericSkill fills the SkillLocator's primary slot.
            component.primary = characterPrefab.AddComponent<GenericSkill>();
            // The family gets one variant slot and is registered. It is then given to the
            // GenericSkill through its private _skillFamily field by reflection, and the variant
            // is filled in afterwards through the same object, read back from the skillFamily
            // property.
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.variants = new SkillFamily.Variant[1];
            Loadouts.RegisterSkillFamily(newFamily);
            EnigmaticThunder.Util.Reflection.SetFieldValue(component.primary, "_skillFamily", newFamily);
            SkillFamily skillFamily = component.primary.skillFamily;
            // Variant 0 is the only loadout choice and needs no unlock. Its viewable node is keyed
            // by the skill's name token.
            skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = primarySkillDef,
                unlockableName = "",
                viewableNode = new ViewablesCatalog.Node(primarySkillDef.skillNameToken, false, null)
            };
        }

        private void SecondarySetup()
        {
            SkillLocator component = characterPrefab.GetComponent<SkillLocator>();

            Languages.Add("TEEEMO_BLINDINGDART", "Spore Dart");
            Languages.Add("TEEEMO_BLINDINGDART_DESCRIPTION", "Teemo shoots a powerful spore bomb, dealing damage to nearby enemies during it's travel and upon contact creates a pool of venom that slows and deals damage over time");
            // The secondary has one charge that recharges in 4 seconds, counted from when the
            // skill ends. mustKeyPress means the key has to be pressed again for each use.
            SkillDef primarySkillDef = ScriptableObject.CreateInstance<SkillDef>();
            primarySkillDef.activationState = new SerializableEntityStateType(typeof(BlindingDart));
            primarySkillDef.activationStateMachineName = "Weapon";
            primarySkillDef.baseMaxStock = 1;
            primarySkillDef.baseRechargeInterval = 4f;
            primarySkillDef.beginSkillCooldownOnSkillEnd = true;
            primarySkillDef.canceledFromSprinting = false;
            primarySkillDef.fullRestockOnAssign = false;
            primarySkillDef.interruptPriority = InterruptPriority.Any;
            primarySkillDef.isCombatSkill = true;
            primarySkillDef.mustKeyPress = true;
            primarySkillDef.cancelSprintingOnActivation = false;
            primarySkillDef.rechargeStock = 1;
            primarySkillDef.requiredStock = 1;
            primarySkillDef.stockToConsume = 1;
            primarySkillDef.icon = MainAssetBundle.LoadAsset<Sprite>("secondary");
            primarySkillDef.skillDescriptionToken = "TEEEMO_BLINDINGDART_DESCRIPTION";
            primarySkillDef.skillName = "TEEEMO_BLINDINGDART";
            primarySkillDef.skillNameToken = "TEEEMO_BLINDINGDART";
            Loadouts.RegisterSkillDef(primarySkillDef);
            // The secondary slot follows the same component, family and reflection steps as the
            // primary.
            component.secondary = characterPrefab.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.variants = new SkillFamily.Variant[1];
            Loadouts.RegisterSkillFamily(newFamily);
            EnigmaticThunder.Util.Reflection.SetFieldValue(component.secondary, "_skillFamily", newFamily);
            SkillFamily skillFamily = component.secondary.skillFamily;
            skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = primarySkillDef,
                unlockableName = "",
                viewableNode = new ViewablesCatalog.Node(primarySkillDef.skillNameToken, false, null)
            };
        }

        private void UtilitySetup()
        {
            SkillLocator component = characterPrefab.GetComponent<SkillLocator>();

            Languages.Add("TEEEMO_MOVEQUICK", "Move Quick");
            Languages.Add("TEEEMO_MOVEQUICK_DESCRIPTION", "Teemo scampers around, passively increasing his Movement Speed and blends into the envinronment becoming invisible.");
            // The utility has one charge on a 6-second recharge. Because
            // beginSkillCooldownOnSkillEnd is false, the recharge starts on activation. It is not
            // marked as a combat skill.
            SkillDef primarySkillDef = ScriptableObject.CreateInstance<SkillDef>();
            primarySkillDef.activationState = new SerializableEntityStateType(typeof(MoveQuick));
            primarySkillDef.activationStateMachineName = "Weapon";
            primarySkillDef.baseMaxStock = 1;
            primarySkillDef.baseRechargeInterval = 6f;
            primarySkillDef.beginSkillCooldownOnSkillEnd = false;
            primarySkillDef.canceledFromSprinting = false;
            primarySkillDef.fullRestockOnAssign = false;
            primarySkillDef.interruptPriority = InterruptPriority.Any;
            primarySkillDef.isCombatSkill = false;
            primarySkillDef.mustKeyPress = true;
            primarySkillDef.cancelSprintingOnActivation = false;
            primarySkillDef.rechargeStock = 1;
            primarySkillDef.requiredStock = 1;
            primarySkillDef.stockToConsume = 1;
            primarySkillDef.icon = MainAssetBundle.LoadAsset<Sprite>("utility");
            primarySkillDef.skillDescriptionToken = "TEEEMO_MOVEQUICK_DESCRIPTION";
            primarySkillDef.skillName = "TEEEMO_MOVEQUICK";
            primarySkillDef.skillNameToken = "TEEEMO_MOVEQUICK";
            Loadouts.RegisterSkillDef(primarySkillDef);
            // The utility slot is wired the same way as the primary and secondary.
            component.utility = characterPrefab.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.variants = new SkillFamily.Variant[1];
            Loadouts.RegisterSkillFamily(newFamily);
            EnigmaticThunder.Util.Reflection.SetFieldValue(component.utility, "_skillFamily", newFamily);
            SkillFamily skillFamily = component.utility.skillFamily;
            skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = primarySkillDef,
                unlockableName = "",
                viewableNode = new ViewablesCatalog.Node(primarySkillDef.skillNameToken, false, null)
            };
        }

        private void SpecialSetup()
        {
            SkillLocator component = characterPrefab.GetComponent<SkillLocator>();

            Languages.Add("TEEEMO_NOXIOUSTRAP", "Noxious Trap");
            Languages.Add("TEEEMO_NOXIOUSTRAP_DESCRIPTION", "Teemo throws an explosive poisonous trap using one of the mushrooms stored in his pack. If an enemy steps on the trap, it will release a poisonous cloud, slowing enemies and damaging them over time.");
            // The special holds up to 5 charges, returning one every 8 seconds, so an empty stock
            // refills in 40 seconds. Each use needs and spends one charge, and the recharge timing
            // is counted from when the skill ends.
            SkillDef primarySkillDef = ScriptableObject.CreateInstance<SkillDef>();
            primarySkillDef.activationState = new SerializableEntityStateType(typeof(NoxiousTrap));
            primarySkillDef.activationStateMachineName = "Weapon";
            primarySkillDef.baseMaxStock = 5;
            primarySkillDef.baseRechargeInterval = 8f;
            primarySkillDef.beginSkillCooldownOnSkillEnd = true;
            primarySkillDef.canceledFromSprinting = false;
            primarySkillDef.fullRestockOnAssign = false;
            primarySkillDef.interruptPriority = InterruptPriority.Any;
            primarySkillDef.isCombatSkill = false;
            primarySkillDef.mustKeyPress = true;
            primarySkillDef.cancelSprintingOnActivation = false;
            primarySkillDef.rechargeStock = 1;
            primarySkillDef.requiredStock = 1;
            primarySkillDef.stockToConsume = 1;
            primarySkillDef.icon = MainAssetBundle.LoadAsset<Sprite>("special");
            primarySkillDef.skillDescriptionToken = "TEEEMO_NOXIOUSTRAP_DESCRIPTION";
            primarySkillDef.skillName = "TEEEMO_NOXIOUSTRAP";
            primarySkillDef.skillNameToken = "TEEEMO_NOXIOUSTRAP";
            Loadouts.RegisterSkillDef(primarySkillDef);
            // The special slot is wired the same way as the other three.
            component.special = characterPrefab.AddComponent<GenericSkill>();
            SkillFamily newFamily = ScriptableObject.CreateInstance<SkillFamily>();
            newFamily.variants = new SkillFamily.Variant[1];
            Loadouts.RegisterSkillFamily(newFamily);
            EnigmaticThunder.Util.Reflection.SetFieldValue(component.special, "_skillFamily", newFamily);
            SkillFamily skillFamily = component.special.skillFamily;
            skillFamily.variants[0] = new SkillFamily.Variant
            {
                skillDef = primarySkillDef,
                unlockableName = "",
                viewableNode = new ViewablesCatalog.Node(primarySkillDef.skillNameToken, false, null)
            };
        }

        private void CreateDoppelganger()
        {
            // The AI master is a networked clone of the Commando monster master, so it keeps that
            // AI behavior, and bodyPrefab makes it spawn this body.
            doppelganger = Prefabs.InstantiateClone(Resources.Load<GameObject>("Prefabs/CharacterMasters/CommandoMonsterMaster"), "TeemoMaster", true);
            Masters.RegisterMaster(doppelganger);
            CharacterMaster component = doppelganger.GetComponent<CharacterMaster>();
            component.bodyPrefab = characterPrefab;
        }

        public static void RegisterDisplays()
        {
            // This is the same model object the skins and CharacterModel were set up on in
            // CreatePrefab.
            GameObject model = characterPrefab.GetComponentInChildren<ModelLocator>().modelTransform.gameObject;
            CharacterModel characterModel = model.GetComponent<CharacterModel>();
            ItemDisplayRuleSet itemDisplayRuleSet = UnityEngine.Object.Instantiate<ItemDisplayRuleSet>(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponent<ModelLocator>()
                .modelTransform.GetComponent<CharacterModel>().itemDisplayRuleSet);
            // LoadDisplay reads the game's display prefabs by lower-case name, so they are cached
            // from the rule set before its groups are replaced below.
            foreach (ItemDisplayRuleSet.NamedRuleGroup group in itemDisplayRuleSet.namedItemRuleGroups.Concat(itemDisplayRuleSet.namedEquipmentRuleGroups))
                foreach (ItemDisplayRule rule in group.displayRuleGroup.rules)
                    if (rule.followerPrefab) itemDisplayPrefabs[rule.followerPrefab.name.ToLower()] = rule.followerPrefab;
            list = new List<ItemDisplayRuleSet.NamedRuleGroup>();
            list2 = new List<ItemDisplayRuleSet.NamedRuleGroup>();
            // The Jetpack group shows the DisplayBugWings prefab on the child named Muzzle at
            // one-thousandth scale. If the name was not cached, LoadDisplay returns null and the
            // rule has no prefab.
            list2.Add(new ItemDisplayRuleSet.NamedRuleGroup
            {
                name = "Jetpack",
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            // ParentedPrefab attaches an instance of followerPrefab under the
                            // ChildLocator child named by childName, so the model needs a child
                            // called Muzzle.
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = LoadDisplay("DisplayBugWings"),
                            childName = "Muzzle",
                            localPos = new Vector3(0f, 0f, 0f),
                            localAngles = new Vector3(0f, 0f, 0f),
                            localScale = new Vector3(0.001f, 0.001f, 0.001f),
                            limbMask = LimbFlags.None
                        }
                    }
                }
            });
            // GoldGat uses the same Muzzle placement and scale, with its own display prefab.
            list2.Add(new ItemDisplayRuleSet.NamedRuleGroup
            {
                name = "GoldGat",
                displayRuleGroup = new DisplayRuleGroup
                {
                    rules = new ItemDisplayRule[]
                    {
                        new ItemDisplayRule
                        {
                            ruleType = ItemDisplayRuleType.ParentedPrefab,
                            followerPrefab = LoadDisplay("DisplayGoldGat"),
                            childName = "Muzzle",
                            localPos = new Vector3(0f, 0f, 0f),
                            localAngles = new Vector3(0f, 0f, 0f),
                            localScale = new Vector3(0.001f, 0.001f, 0.001f),
                            limbMask = LimbFlags.None
                        }
                    }
                }
            });
            // The flags cover public and non-public, instance and static members, so GetField
            // finds the fields whatever their access level.
            BindingFlags bindingAttr = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            // list is never filled, so the item rule groups become an empty array. Only the two
            // equipment groups in list2 apply.
            // These fields are not public, so they are written by reflection. The rule set is a
            // copy of the loaded CommandoBody asset's, so these writes leave that asset's own.
            typeof(ItemDisplayRuleSet).GetField("namedItemRuleGroups", bindingAttr).SetValue(itemDisplayRuleSet, list.ToArray());
            typeof(ItemDisplayRuleSet).GetField("namedEquipmentRuleGroups", bindingAttr).SetValue(itemDisplayRuleSet, list2.ToArray());
            // The model now uses the edited copy as its display rule set.
            characterModel.itemDisplayRuleSet = itemDisplayRuleSet;
        }

        /// <summary>
        /// Looks up the cached prefab by lower-cased name, so DisplayGoldGat and displaygoldgat
        /// find the same entry. It returns null when the name was never cached or when the cached
        /// object has been destroyed, which Unity's bool conversion reports as false.
        /// </summary>
        private static GameObject LoadDisplay(string name)
        {
            if (itemDisplayPrefabs.ContainsKey(name.ToLower()))
            {
                if (itemDisplayPrefabs[name.ToLower()])
                {
                    return itemDisplayPrefabs[name.ToLower()];
                }
            }
            return null;
        }
    }
}
