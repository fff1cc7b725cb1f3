using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using EntityStates.Bandit2.Weapon;
using EntityStates;
using EntityStates.Bandit2;
using static RoR2.Util;

namespace Teemo
{
    /// <summary>
    /// Stealth skill: invisible and faster for five seconds, with a short upward hop on entry.
    /// </summary>
    class MoveQuick : BaseSkillState
    {
        public float duration = 5f;
        private Animator animator;
        public override void OnEnter()
        {
            base.OnEnter();
            bool active = NetworkServer.active;
            // Buffs are added only on the server; clients get them through the body's replicated
            // buff state.
            if (active)
            {
                // Both buffs last five seconds, the same as duration, so they end about when the
                // state exits.
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.CloakSpeed, 5f);
                base.characterBody.AddTimedBuff(RoR2Content.Buffs.Cloak, 5f);
            }
            AkSoundEngine.PostEvent(Teemo.SprintIn, base.characterBody.gameObject);

            bool flag = base.characterMotor;
            if (flag)
            {
                // Only the vertical speed is replaced, so the hop keeps the current horizontal
                // momentum.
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
            bool flag = base.fixedAge >= this.duration;
            if (flag && base.isAuthority)
            {
                this.outer.SetNextStateToMain();
            }
        }
    }
}
