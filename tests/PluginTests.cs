using System;
using System.IO;
using System.Linq;
using EnigmaticThunder.Modules;
using RoR2;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PluginTests
{
    [Fact]
    public void Loading_registers_the_survivor_with_its_body_states_projectiles_master_and_sound_bank()
    {
        // Sizes are taken before loading because earlier tests have already filled these static
        // registries. Comparing against them, or skipping that many entries, checks only what this
        // load added.
        int survivors = Loadouts.SurvivorDefs.Count, states = Loadouts.EntityStates.Count, projectiles = Projectiles.ProjectilePrefabs.Count,
            masters = Masters.MasterPrefabs.Count, banks = Sounds.SoundBanks.Count;

        SurvivorDef survivor = Game.Load();

        Assert.Equal(survivors + 1, Loadouts.SurvivorDefs.Count);
        Assert.Equal("Teemo", Languages.Tokens[survivor.cachedName]);
        Assert.Equal("TeemoBody", survivor.bodyPrefab.name);
        // The Teemo body must be the most recently registered body prefab, so Last rather than a
        // search by name.
        Assert.Same(survivor.bodyPrefab, Bodies.BodyPrefabs.Last());
        CharacterBody body = survivor.bodyPrefab.GetComponent<CharacterBody>();
        Assert.Equal(95f, body.baseMaxHealth);
        Assert.Equal(12f, body.baseDamage);
        Assert.Equal("TeemoDisplay", survivor.displayPrefab.name);
        SkillLocator skills = survivor.bodyPrefab.GetComponent<SkillLocator>();
        string[] stateNames = { "ToxicShot", "BlindingDart", "MoveQuick", "NoxiousTrap" };
        // Single throws unless each slot's family has exactly one variant. The state type names
        // must then come out in slot order: primary, secondary, utility, special.
        Assert.Equal(stateNames, new[] { skills.primary, skills.secondary, skills.utility, skills.special }
            .Select(skill => skill.skillFamily.variants.Single().skillDef.activationState.stateType.Name));
        Assert.Equal(4, survivor.bodyPrefab.GetComponents<GenericSkill>().Length);
        // The four states are registered in the same order as the skill slots they back.
        Assert.Equal(stateNames, Loadouts.EntityStates.Skip(states).Select(type => type.Name));
        Assert.Equal(new[] { "MinePrefab", "TeemoSporeDart" }, Projectiles.ProjectilePrefabs.Skip(projectiles).Select(prefab => prefab.name));
        Assert.Equal("TeemoMaster", Masters.MasterPrefabs.Skip(masters).Single().name);
        // Exactly one sound bank is added per load.
        Assert.Single(Sounds.SoundBanks.Skip(banks));
    }

    [Fact]
    public void After_the_frame_the_body_has_only_its_own_model_and_the_game_body_is_untouched()
    {
        SurvivorDef survivor = Game.Load();

        // The body prefab has one child, its model base. Under that base sit CameraPivot,
        // AimOrigin and Teemomdl, in that order.
        Transform modelBase = Assert.Single(survivor.bodyPrefab.transform.Cast<Transform>());
        Assert.Equal(new[] { "CameraPivot", "AimOrigin", "Teemomdl" }, modelBase.Cast<Transform>().Select(child => child.name));
        // The game's Commando prefab from Resources must keep its own layout, crosshair, four
        // skills and empty primary family. This shows that the plug-in's changes landed on copies
        // and not on this shared prefab.
        GameObject commando = Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody");
        Assert.Equal(new[] { "ModelBase", "CameraPivot", "AimOrigin" }, commando.transform.Cast<Transform>().Select(child => child.name));
        Assert.NotNull(commando.GetComponent<CharacterBody>().crosshairPrefab.GetComponent<RawImage>());
        Assert.Single(commando.GetComponent<CharacterBody>().crosshairPrefab.transform.Cast<Transform>());
        Assert.Equal(4, commando.GetComponents<GenericSkill>().Length);
        Assert.Null(commando.GetComponent<SkillLocator>().primary.skillFamily);
    }

    [Fact]
    public void The_host_prints_the_character_select_entry_and_reports_an_unknown_argument()
    {
        Game.Prepare();
        var output = new StringWriter();
        // Host.Main writes to the console, so output is captured here.
        Console.SetOut(output);
        try
        {
            Host.Main(new[] { "--level", "3", "bogus" });
        }
        finally
        {
            // Standard output is reopened in finally, so a failing Main does not leave later tests
            // writing into this StringWriter.
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        }

        string text = output.ToString();
        Assert.Contains("Teemo: Teemo", text);
        Assert.Contains("Passive: Toxic Shot", text);
        Assert.Contains("Primary: Blowgun", text);
        Assert.Contains("Secondary: Spore Dart", text);
        Assert.Contains("Utility: Move Quick", text);
        // Skins are listed in index order. Spawning with index 4 below picks Astronaut and index 2
        // picks Recon.
        Assert.Contains("Special: Noxious Trap (stock 5, cooldown 8 s)", text);
        Assert.Contains("Skins: Default, Happy Elf, Recon, Badger, Astronaut, Cottontail, Super, Panda, Omega Squad, Little Devil, Beemo, Spirit Blossom", text);
        Assert.Contains("Crosshair: 20 x 20", text);
        Assert.Contains("at level 3: damage 16.8, attack speed 1.1, max health 161", text);
        Assert.Contains("Unknown argument, skipped: bogus", text);
    }

    [Fact]
    public void The_crosshair_is_one_image_sized_from_the_config_file()
    {
        // The config text is a section header and one key. Both sides of the image's size follow
        // the single Size value of 35.
        SurvivorDef survivor = Game.Load("[Crosshair Size]\nSize = 35\n");

        GameObject crosshair = survivor.bodyPrefab.GetComponent<CharacterBody>().crosshairPrefab;
        Assert.Equal("TeemoCrosshair", crosshair.name);
        // Unlike Commando's crosshair, which carries a RawImage on its root, this one puts an
        // Image on its single child.
        Assert.Null(crosshair.GetComponent<RawImage>());
        Transform imageObject = Assert.Single(crosshair.transform.Cast<Transform>());
        Assert.Equal("TeemoCrosshairImage", imageObject.name);
        Image image = imageObject.GetComponent<Image>();
        Assert.Equal("crosshair", image.sprite.name);
        Assert.Equal(35f, image.rectTransform.sizeDelta.x);
        Assert.Equal(35f, image.rectTransform.sizeDelta.y);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("[Other]\nSize = 35\n")]
    [InlineData("[Crosshair Size]\nSize = big\n")]
    public void Without_a_readable_entry_the_crosshair_keeps_its_default_and_a_missing_entry_is_written(string config)
    {
        // Three inputs are tried: no file, a file with only another section, and an entry whose
        // value is not a number. All three must leave the 20 default in place.
        SurvivorDef survivor = Game.Load(config);

        Image image = survivor.bodyPrefab.GetComponent<CharacterBody>().crosshairPrefab.GetComponentInChildren<Image>();
        Assert.Equal(20f, image.rectTransform.sizeDelta.x);
        string written = File.ReadAllText(Game.ConfigPath(Directory.GetCurrentDirectory()));
        Assert.Contains("[Crosshair Size]", written);
        // A missing entry is written out with the default of 20. An unreadable value stays in the
        // file as it was given, so the expected line is "Size = big" only for the third case.
        Assert.Contains(config == null || config.StartsWith("[Other]") ? "Size = 20" : "Size = big", written);
    }

    [Fact]
    public void A_picked_skin_gives_the_spawned_body_its_texture_and_mesh_and_leaves_the_prefab()
    {
        SurvivorDef survivor = Game.Load();

        CharacterBody astronaut = Host.Spawn(survivor, 1, 4);
        CharacterBody recon = Host.Spawn(survivor, 1, 2);

        SkinnedMeshRenderer astronautRenderer = Host.OnModel<SkinnedMeshRenderer>(astronaut);
        // The CharacterModel's first renderer info must point at the very renderer that got the
        // skin, not at a copy.
        Assert.Same(astronautRenderer, Host.OnModel<CharacterModel>(astronaut).baseRendererInfos[0].renderer);
        Assert.Equal("skin04", astronautRenderer.sharedMesh.name);
        Assert.Equal("skin04", astronautRenderer.sharedMaterial.GetTexture("_MainTex").name);
        SkinnedMeshRenderer reconRenderer = Host.OnModel<SkinnedMeshRenderer>(recon);
        // Recon changes only the texture and keeps the base teemo mesh, while Astronaut swaps both
        // mesh and texture.
        Assert.Equal("teemo", reconRenderer.sharedMesh.name);
        Assert.Equal("skin02", reconRenderer.sharedMaterial.GetTexture("_MainTex").name);
        CharacterBody prefab = survivor.bodyPrefab.GetComponent<CharacterBody>();
        // Skins are applied to spawned bodies only; the prefab keeps the teemo mesh and the
        // teemomat texture.
        Assert.Equal("teemo", Host.OnModel<SkinnedMeshRenderer>(prefab).sharedMesh.name);
        Assert.Equal("teemomat", Host.OnModel<CharacterModel>(prefab).baseRendererInfos[0].defaultMaterial.GetTexture("_MainTex").name);
    }

    [Fact]
    public void The_doppelganger_master_spawns_a_teemo_body_on_the_monster_team_and_the_game_master_keeps_its_own()
    {
        Game.Load();

        // Every earlier load in the run has added another TeemoMaster to the static list, so the
        // last one with that name belongs to this test's load.
        CharacterBody monster = Host.SpawnMonster(Masters.MasterPrefabs.Last(master => master.name == "TeemoMaster"));
        Assert.Equal("TeemoBody(Clone)", monster.name);
        Assert.Equal(TeamIndex.Monster, monster.GetComponent<TeamComponent>().teamIndex);
        Assert.Equal(95f, monster.maxHealth);
        Assert.Equal(12f, monster.damage);
        // The game's own monster master must still spawn a Commando body, not the Teemo one.
        CharacterBody commando = Host.SpawnMonster(Resources.Load<GameObject>("Prefabs/CharacterMasters/CommandoMonsterMaster"));
        Assert.Equal("CommandoBody(Clone)", commando.name);
    }

    [Fact]
    public void Equipment_shows_its_display_under_the_muzzle_an_unknown_one_shows_none_and_the_game_body_keeps_its_own()
    {
        CharacterBody body = Host.Spawn(Game.Load(), 1);
        Transform muzzle = Host.OnModel<ChildLocator>(body).FindChild("Muzzle");

        // Jetpack gives exactly one display object, a clone hung under the model's Muzzle child at
        // a scale of 0.001.
        GameObject wings = Assert.Single(Host.Equip(body, "Jetpack"));
        Assert.Equal("DisplayBugWings(Clone)", wings.name);
        Assert.Same(muzzle, wings.transform.parent);
        Assert.Equal(0.001f, wings.transform.localScale.x);
        GameObject gat = Assert.Single(Host.Equip(body, "GoldGat"));
        Assert.Equal("DisplayGoldGat(Clone)", gat.name);
        // After GoldGat is equipped, the Muzzle holds only the gat, so the wings are gone.
        Assert.Same(gat.transform, Assert.Single(muzzle.Cast<Transform>()));
        // An equipment name with no rule gives no display and clears what the Muzzle held before.
        Assert.Empty(Host.Equip(body, "Nothing"));
        Assert.Empty(muzzle.Cast<Transform>());
        // The Commando rule set still places Jetpack on its Chest child, so Teemo's rules did not
        // change the game's set.
        ItemDisplayRuleSet commando = Host.OnModel<CharacterModel>(Resources.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").transform).itemDisplayRuleSet;
        Assert.Equal("Chest", Assert.Single(commando.FindEquipmentDisplayRuleGroup("Jetpack").rules).childName);
    }
}
