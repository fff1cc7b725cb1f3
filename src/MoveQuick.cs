/*
 * Casting grants cloak and a cloak speed boost for five seconds, posts an entry sound and gives a
 * short vertical hop. The state then holds for duration before returning to main, and an exit
 * sound plays when it leaves.
 */
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using EntityStates.Bandit2.Weapon;
using EntityStates;
using EntityStates.Bandit2;
using static RoR2.Util;

namespace Teemo
{
    class MoveQuick : BaseSkillState
    {
        public float duration = 5f;
        private Animator animator;
        public override void OnEnter()
        {
            base.OnEnter();
            // The buffs are added only where the network server is active.
            if (NetworkServer.active)
            {
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.CloakSpeed, 5f);
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.Cloak, 5f);
            }
            AkSoundEngine.PostEvent(Teemo.SprintIn, base.characterBody.gameObject);

            if (base.characterMotor)
            {
                // Horizontal velocity is kept and only the vertical part is replaced, so the hop
                // does not stop running movement.
                base.characterMotor.velocity = new Vector3(base.characterMotor.velocity.x, StealthMode.shortHopVelocity, base.characterMotor.velocity.z);
            }
        }
        public override void OnExit()
        {
            base.OnExit();
            AkSoundEngine.PostEvent(Teemo.SprintOut, base.characterBody.gameObject);
        }
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // With the default duration of 5, the state ends as the five-second buffs run out.
            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                this.outer.SetNextStateToMain();
            }
        }
    }
}
