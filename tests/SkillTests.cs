/*
 * Checks each of the four skills on a spawned body by running it through Host.RunSkill. The
 * SkillRun that comes back records the bullets, projectiles, buffs and sounds the skill made, its
 * last state, and whether the machine went back to its main state. Each test spawns its own body,
 * may first change velocity, authority or the server flag, then asserts on that record. Expected
 * damage is a multiple of body.damage, and the primary and secondary durations shrink as attack
 * speed grows.
 */
using System.Linq;
using EntityStates;
using EntityStates.Bandit2;
using RoR2;
using RoR2.Projectile;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class SkillTests
{
    /// <summary>
    /// Every test calls this first, so the velocity and authority changes made in one test apply
    /// only to that test's body.
    /// </summary>
    private static CharacterBody Spawn() => Host.Spawn(Game.Load(), 2);

    [Fact]
    public void The_primary_fires_one_poison_bullet_from_the_muzzle_and_leaves_as_attack_speed_allows()
    {
        CharacterBody body = Spawn();

        Host.SkillRun run = Host.RunSkill(body, body.GetComponent<SkillLocator>().primary);

        BulletAttack bullet = Assert.Single(run.bullets);
        Assert.Equal(body.damage * 1.6f, bullet.damage, 3);
        Assert.Equal(DamageType.PoisonOnHit, bullet.damageType);
        Assert.Equal("Muzzle", bullet.muzzleName);
        Assert.Same(body.gameObject, bullet.owner);
        Assert.True(run.returnedToMain);
        // With attack speed 1 the state must end between 0.5 and 0.52 seconds, and with attack
        // speed 2 between 0.25 and 0.27. The small margin lets the exit come just after the scaled
        // duration.
        Assert.InRange(run.state.fixedAge, 0.5f / body.attackSpeed, 0.5f / body.attackSpeed + 0.02f);
        Assert.Equal(new[] { Teemo.Teemo.M1 }, run.sounds);
    }

    [Fact]
    public void The_secondary_fires_one_slowing_spore_dart_and_leaves_as_attack_speed_allows()
    {
        CharacterBody body = Spawn();

        Host.SkillRun run = Host.RunSkill(body, body.GetComponent<SkillLocator>().secondary);

        GameObject dart = Assert.Single(run.projectiles);
        Assert.Equal("TeemoSporeDart(Clone)", dart.name);
        Assert.Equal(body.damage * 2f, dart.GetComponent<ProjectileDamage>().damage, 3);
        Assert.Equal(DamageType.SlowOnHit, dart.GetComponent<ProjectileDamage>().damageType);
        Assert.Same(body.gameObject, dart.GetComponent<ProjectileController>().owner);
        Assert.True(run.returnedToMain);
        // Same check as the primary's, but with a 0.3 second base, so attack speed 1.5 gives 0.2
        // to 0.22.
        Assert.InRange(run.state.fixedAge, 0.3f / body.attackSpeed, 0.3f / body.attackSpeed + 0.02f);
    }

    [Fact]
    public void The_utility_cloaks_for_five_seconds_and_hops_keeping_horizontal_speed()
    {
        CharacterBody body = Spawn();
        // Sets a velocity with horizontal parts and a downward part, so the test can tell kept
        // components from replaced ones.
        body.GetComponent<CharacterMotor>().velocity = new Vector3(3f, -2f, 4f);

        Host.SkillRun run = Host.RunSkill(body, body.GetComponent<SkillLocator>().utility);

        Assert.Equal(new[] { RoR2Content.Buffs.CloakSpeed, RoR2Content.Buffs.Cloak }, run.buffs.Select(buff => buff.buffDef));
        Assert.All(run.buffs, buff => Assert.Equal(5f, buff.timer));
        Vector3 velocity = body.GetComponent<CharacterMotor>().velocity;
        // The result should be (3, shortHopVelocity, 4): x and z are kept and the falling y of -2
        // is overwritten.
        Assert.Equal((3f, StealthMode.shortHopVelocity, 4f), (velocity.x, velocity.y, velocity.z));
        Assert.Equal(new[] { Teemo.Teemo.SprintIn, Teemo.Teemo.SprintOut }, run.sounds);
        Assert.True(run.returnedToMain);
        // The utility state lasts as long as the five-second cloak, not a duration scaled by
        // attack speed.
        Assert.InRange(run.state.fixedAge, 5f, 5.03f);
    }

    [Fact]
    public void The_special_throws_one_slowing_mine_and_leaves_at_once()
    {
        CharacterBody body = Spawn();

        Host.SkillRun run = Host.RunSkill(body, body.GetComponent<SkillLocator>().special);

        GameObject mine = Assert.Single(run.projectiles);
        Assert.Equal("MinePrefab(Clone)", mine.name);
        Assert.Equal(body.damage * 5f, mine.GetComponent<ProjectileDamage>().damage, 3);
        Assert.Equal(DamageType.SlowOnHit, mine.GetComponent<ProjectileDamage>().damageType);
        Assert.Equal("EngiMineGhost", mine.GetComponent<ProjectileController>().ghostPrefab.name);
        Assert.True(run.returnedToMain);
        // The special throws its mine and leaves almost at once, within 0.03 to 0.05 seconds.
        Assert.InRange(run.state.fixedAge, 0.03f, 0.05f);
    }

    [Fact]
    public void Without_authority_no_skill_fires_or_leaves_its_state()
    {
        CharacterBody body = Spawn();
        // With authority off, no skill may fire or leave its state; the loop checks all four
        // skills on the same body.
        body.GetComponent<NetworkIdentity>().hasAuthority = false;
        SkillLocator skills = body.GetComponent<SkillLocator>();

        foreach (GenericSkill skill in new[] { skills.primary, skills.secondary, skills.utility, skills.special })
        {
            Host.SkillRun run = Host.RunSkill(body, skill);
            Assert.Empty(run.bullets);
            Assert.Empty(run.projectiles);
            Assert.False(run.returnedToMain);
        }
    }

    [Fact]
    public void The_primary_can_be_cut_short_only_by_skills_while_its_button_is_held()
    {
        CharacterBody body = Spawn();
        EntityStateMachine machine = EntityStateMachine.FindByCustomName(body.gameObject, "Weapon");
        // Builds the primary's state from its first variant and puts it on the "Weapon" machine.
        // FixedUpdate then enters it, so the priority checks below query a running state.
        EntityState state = EntityStateCatalog.InstantiateState(body.GetComponent<SkillLocator>().primary.skillFamily.variants[0].skillDef.activationState);
        machine.SetNextState(state);
        machine.FixedUpdate();
        InputBankTest inputBank = body.GetComponent<InputBankTest>();

        // The answer depends only on whether the primary button is held at the time of the call,
        // so toggling it flips the result.
        inputBank.skill1.down = true;
        Assert.Equal(InterruptPriority.Skill, state.GetMinimumInterruptPriority());
        inputBank.skill1.down = false;
        Assert.Equal(InterruptPriority.Any, state.GetMinimumInterruptPriority());
    }

    [Fact]
    public void Off_the_server_the_utility_adds_no_buff_but_still_hops()
    {
        CharacterBody body = Spawn();
        // Turning the server flag off shows that the buffs are added only on the server, while the
        // hop still changes the motor's velocity.
        NetworkServer.active = false;

        Host.SkillRun run = Host.RunSkill(body, body.GetComponent<SkillLocator>().utility);

        Assert.Empty(run.buffs);
        Assert.Equal(StealthMode.shortHopVelocity, body.GetComponent<CharacterMotor>().velocity.y);
        Assert.True(run.returnedToMain);
    }
}
