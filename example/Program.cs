// The start: a host that does the mod loader's and the game's part and no more. It builds the
// game's content, loads the plug-in as BepInEx does, prints the character-select entry from what
// the plug-in registered, spawns a Teemo body and performs its arguments on it in order.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EnigmaticThunder.Modules;
using EntityStates;
using RoR2;
using RoR2.Projectile;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Host loads the game's content and the plug-in, then Main prints the survivor's select-screen
/// entry from the registered prefab and spawns one body, at the level from --level or 1. It then
/// takes the remaining arguments in order, each acting on whichever body is current. Load must come
/// first, since every other method reads what it registered. RunSkill finds what a skill did by
/// recording the length of each shared log (bullets, projectiles, sounds, animator calls, the
/// body's timed buffs) before the run and keeping only what was appended after. OnModel is how
/// every method reaches components that sit on the body's model rather than on the body.
/// </summary>
public static class Host
{
    /// <summary>What one skill's state did, from entry until it went back to the main state.</summary>
    public class SkillRun
    {
        /// <summary>
        /// The state the machine entered on the first FixedUpdate. PrintRun reads its fixedAge as
        /// the run's length.
        /// </summary>
        public EntityState state;
        /// <summary>
        /// False when the step limit ran out with this state still current.
        /// </summary>
        public bool returnedToMain;
        public List<BulletAttack> bullets;
        public List<GameObject> projectiles;
        public List<CharacterBody.TimedBuff> buffs;
        public List<uint> sounds;
        public List<string> animations;
    }

    /// <summary>Builds the game's content and loads the plug-in as the loader does; returns the survivor it registered.</summary>
    public static SurvivorDef Load()
    {
        RoR2Content.Load();
        NetworkServer.active = true;
        new GameObject("BepInEx_Manager").AddComponent<Teemo.Teemo>();
        Object.EndFrame();
        // Takes the last SurvivorDef in the list, so it depends on the plug-in's registration
        // being the last one made.
        return Loadouts.SurvivorDefs.Last();
    }

    /// <summary>
    /// Spawns a body of the survivor that this peer controls, at the given level, in the skin the
    /// player picked, which its model applies as the body starts, as in the game.
    /// </summary>
    public static CharacterBody Spawn(SurvivorDef survivor, int level, uint skinIndex = 0)
    {
        CharacterBody body = Object.Instantiate(survivor.bodyPrefab).GetComponent<CharacterBody>();
        // Gives this peer authority over the body, as the summary's "this peer controls"
        // describes.
        body.GetComponent<NetworkIdentity>().hasAuthority = true;
        body.level = level;
        body.skinIndex = skinIndex;
        // The skin is applied by index at spawn, so changing skins later means spawning a new
        // body, as Main does.
        OnModel<ModelSkinController>(body).ApplySkin((int)body.skinIndex);
        return body;
    }

    /// <summary>Runs the skill's activation state on its machine, with its button held for the primary, until the machine is back in its main state.</summary>
    public static SkillRun RunSkill(CharacterBody body, GenericSkill skill)
    {
        // Only the family's first variant is run; other variants are never selected.
        SkillDef skillDef = skill.skillFamily.variants[0].skillDef;
        EntityStateMachine machine = EntityStateMachine.FindByCustomName(body.gameObject, skillDef.activationStateMachineName);
        InputBankTest inputBank = body.GetComponent<InputBankTest>();
        Animator animator = OnModel<Animator>(body);
        // Lengths of each log before the run, used below to slice off only this run's entries.
        int bullets = BulletAttack.fired.Count, projectiles = ProjectileManager.instance.fired.Count, buffs = body.timedBuffs.Count,
            sounds = AkSoundEngine.posted.Count, animations = animator.log.Count;
        // The button is held only when the skill is the primary; the other slots run with it up.
        inputBank.skill1.down = skill == body.GetComponent<SkillLocator>().primary;
        machine.SetNextState(EntityStateCatalog.InstantiateState(skillDef.activationState));
        // The first FixedUpdate swaps in the queued state, so the state read next is the skill's
        // own.
        machine.FixedUpdate();
        EntityState state = machine.state;
        // A state that never leaves is given up on after 20 s.
        for (int step = 0; step < 1000 && machine.state == state; step++) machine.FixedUpdate();
        // Released so later runs and arguments do not start with the button still held.
        inputBank.skill1.down = false;
        // Each list keeps what was appended during the run: with 3 bullets logged before and 5
        // after, Skip(3) leaves the last 2.
        return new SkillRun
        {
            state = state,
            returnedToMain = machine.state != state,
            bullets = BulletAttack.fired.Skip(bullets).ToList(),
            projectiles = ProjectileManager.instance.fired.Skip(projectiles).ToList(),
            buffs = body.timedBuffs.Skip(buffs).ToList(),
            sounds = AkSoundEngine.posted.Skip(sounds).ToList(),
            animations = animator.log.Skip(animations).ToList(),
        };
    }

    /// <summary>Shows the equipment's displays on the body and ends the frame; returns the displays shown.</summary>
    public static List<GameObject> Equip(CharacterBody body, string equipmentName)
    {
        CharacterModel model = OnModel<CharacterModel>(body);
        model.SetEquipmentDisplay(equipmentName);
        // The displays are read only after the frame has ended.
        Object.EndFrame();
        return model.equipmentDisplays;
    }

    /// <summary>Summons a master as the game summons a monster, and spawns its body on the monster team.</summary>
    public static CharacterBody SpawnMonster(GameObject masterPrefab)
    {
        CharacterMaster master = Object.Instantiate(masterPrefab).GetComponent<CharacterMaster>();
        master.teamIndex = TeamIndex.Monster;
        // The monster's body is placed at the world origin with no rotation.
        return master.SpawnBody(Vector3.zero, Quaternion.identity);
    }

    /// <summary>The component of that type on the body's model.</summary>
    public static T OnModel<T>(Component body) => body.GetComponent<ModelLocator>().modelTransform.GetComponent<T>();

    /// <summary>
    /// A token missing from the table is printed as the raw token.
    /// </summary>
    private static string Text(string token) => Languages.Tokens.TryGetValue(token, out string text) ? text : token;

    /// <summary>
    /// Up to four decimals with trailing zeros dropped, invariant culture: 1.50 gives "1.5",
    /// 2.123456 gives "2.1235", 3 gives "3".
    /// </summary>
    private static string Number(float value) => value.ToString("0.####", CultureInfo.InvariantCulture);

    private static string Stats(CharacterBody body)
    {
        return $"damage {Number(body.damage)}, attack speed {Number(body.attackSpeed)}, max health {Number(body.maxHealth)}";
    }

    public static void Main(string[] args)
    {
        SurvivorDef survivor = Load();
        // The select-screen entry is read from the prefab, not from a spawned body.
        GameObject prefab = survivor.bodyPrefab;
        CharacterBody prefabBody = prefab.GetComponent<CharacterBody>();
        SkillLocator skills = prefab.GetComponent<SkillLocator>();
        ModelSkinController skinController = OnModel<ModelSkinController>(prefabBody);

        Console.WriteLine($"{Text(survivor.cachedName)}: {Text(prefabBody.subtitleNameToken)}");
        Console.WriteLine(Text(survivor.descriptionToken).Trim());
        Console.WriteLine($"Outro: {Text(survivor.outroFlavorToken)}");
        Console.WriteLine($"Passive: {Text(skills.passiveSkill.skillNameToken)}: {Text(skills.passiveSkill.skillDescriptionToken)}");
        foreach (var slot in new[] { ("Primary", skills.primary), ("Secondary", skills.secondary), ("Utility", skills.utility), ("Special", skills.special) })
        {
            SkillDef skillDef = slot.Item2.skillFamily.variants[0].skillDef;
            Console.WriteLine($"{slot.Item1}: {Text(skillDef.skillNameToken)} (stock {skillDef.baseMaxStock}, cooldown {Number(skillDef.baseRechargeInterval)} s): {Text(skillDef.skillDescriptionToken)}");
        }
        Console.WriteLine("Skins: " + string.Join(", ", skinController.skins.Select(skin => Text(skin.nameToken))));
        Vector2 crosshairSize = prefabBody.crosshairPrefab.GetComponentInChildren<Image>().rectTransform.sizeDelta;
        Console.WriteLine($"Crosshair: {Number(crosshairSize.x)} x {Number(crosshairSize.y)}");

        int levelAt = Array.IndexOf(args, "--level");
        // Uses only the first "--level": "--level 5" gives 5, while a missing, last or unparsable
        // value gives 1.
        int level = levelAt >= 0 && levelAt + 1 < args.Length && int.TryParse(args[levelAt + 1], out int parsed) ? parsed : 1;
        CharacterBody body = Spawn(survivor, level);
        Console.WriteLine($"Spawned {body.name} at level {level}: {Stats(body)}");

        // Arguments that take a value step past it with i++, so the value is never read as an
        // argument of its own.
        for (int i = 0; i < args.Length; i++)
        {
            string argument = args[i];
            string value = i + 1 < args.Length ? args[i + 1] : null;
            if (argument == "--level" && value != null)
            {
                // The level was already applied at spawn, so here its value is only skipped. A
                // trailing "--level" has no value and falls through to the unknown message.
                i++;
            }
            else if (argument == "skin" && int.TryParse(value, out int skinIndex) && skinIndex >= 0 && skinIndex < skinController.skins.Length)
            {
                // Taken only when the next argument is an integer within the skin list. With 2
                // skins, "skin 2" prints "skin" and then "2" as unknown arguments.
                i++;
                // Later arguments act on this new body; the earlier body is left where it was.
                body = Spawn(survivor, level, (uint)skinIndex);
                SkinDef skin = skinController.skins[skinIndex];
                // Reads the first base renderer as a SkinnedMeshRenderer to show the skin's
                // texture and mesh.
                var renderer = (SkinnedMeshRenderer)OnModel<CharacterModel>(body).baseRendererInfos[0].renderer;
                Console.WriteLine($"Skin {skinIndex}: {Text(skin.nameToken)}, icon {skin.icon.name}, texture {renderer.sharedMaterial.GetTexture("_MainTex").name}, mesh {renderer.sharedMesh.name} (a body spawned anew in it)");
            }
            else if (argument == "primary" || argument == "secondary" || argument == "utility" || argument == "special")
            {
                // Skills come from the current body, so they run in its skin and at its level.
                SkillLocator bodySkills = body.GetComponent<SkillLocator>();
                GenericSkill skill = argument == "primary" ? bodySkills.primary : argument == "secondary" ? bodySkills.secondary
                    : argument == "utility" ? bodySkills.utility : bodySkills.special;
                // Skill arguments take no value, so i is not advanced.
                PrintRun(argument, body, RunSkill(body, skill));
            }
            else if (argument == "equip" && value != null)
            {
                // The next argument is consumed whatever it is: "equip primary" treats "primary"
                // as an equipment name.
                i++;
                List<GameObject> displays = Equip(body, value);
                Console.WriteLine(displays.Count == 0 ? $"Equip {value}: no display shown" : $"Equip {value}: " + string.Join(", ",
                    displays.Select(display => $"{display.name} under {display.transform.parent.name}, scale {Number(display.transform.localScale.x)}")));
            }
            else if (argument == "doppelganger")
            {
                // Last with a predicate throws when no registered master has that name.
                GameObject masterPrefab = Masters.MasterPrefabs.Last(master => master.name == "TeemoMaster");
                // The monster is only reported; the current body stays the one later arguments act
                // on.
                CharacterBody monster = SpawnMonster(masterPrefab);
                Console.WriteLine($"Doppelganger: {masterPrefab.name} spawned {monster.name} on team {monster.GetComponent<TeamComponent>().teamIndex}: {Stats(monster)}");
            }
            else
            {
                Console.WriteLine($"Unknown argument, skipped: {argument}");
            }
        }
    }

    private static void PrintRun(string slot, CharacterBody body, SkillRun run)
    {
        Console.WriteLine($"{slot}: {run.state.GetType().Name} ran {Number(run.state.fixedAge)} s" + (run.returnedToMain ? "" : ", never went back to main"));
        foreach (BulletAttack bullet in run.bullets)
            Console.WriteLine($"  bullet from {bullet.muzzleName}: damage {Number(bullet.damage)}, {bullet.damageType}");
        foreach (GameObject projectile in run.projectiles)
        {
            ProjectileDamage damage = projectile.GetComponent<ProjectileDamage>();
            Console.WriteLine($"  projectile {projectile.name}: damage {Number(damage.damage)}, {damage.damageType}");
        }
        foreach (CharacterBody.TimedBuff buff in run.buffs)
            Console.WriteLine($"  buff {buff.buffDef.name} for {Number(buff.timer)} s");
        // Velocity is read from the body after the run, not captured in the SkillRun, so it is the
        // motor's state at print time.
        Vector3 velocity = body.GetComponent<CharacterMotor>().velocity;
        Console.WriteLine($"  motor velocity ({Number(velocity.x)}, {Number(velocity.y)}, {Number(velocity.z)})");
        Console.WriteLine($"  sounds {string.Join(", ", run.sounds)}");
        Console.WriteLine($"  animator {string.Join("; ", run.animations)}");
    }
}
