/*
 * Laying a trap plays a short gesture, turns the character toward the aim direction, and on the
 * authority fires the mine prefab from the aim origin. The mine deals five times body damage and
 * slows on hit. The state lasts only 0.03 seconds before returning to main, and it can be
 * interrupted by anything.
 */
using EntityStates;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using EntityStates.Commando.CommandoWeapon;
using static UnityEngine.UI.GridLayoutGroup;
using RoR2.Projectile;

namespace Teemo
{
    class NoxiousTrap : BaseSkillState
    {
        public float duration = 0.03f;
        public override void OnEnter()
        {
            base.OnEnter();
            // The gesture's playback is fitted to the same 0.03-second duration as the state.
            base.PlayAnimation("Gesture, Override", "M1", "M1.playbackRate",this.duration);
            Ray aimRay = base.GetAimRay();
            // This keeps the character facing the aim direction for two seconds, well past the
            // state's own end.
            base.StartAimMode(aimRay, 2f, false);
            if (base.isAuthority)
            {
                // The authority alone builds and fires the mine, so it is not spawned once per
                // client.
                FireProjectileInfo fireProjectileInfo = new FireProjectileInfo
                {
                    crit = base.RollCrit(),
                    damage = this.characterBody.damage * 5f,
                    damageColorIndex = DamageColorIndex.Default,
                    force = 0f,
                    owner = base.gameObject,
                    position = aimRay.origin,
                    procChainMask = default(ProcChainMask),
                    projectilePrefab = Teemo.minePrefab,
                    rotation = Quaternion.LookRotation(base.GetAimRay().direction),
                    useFuseOverride = false,
                    useSpeedOverride = false,
                    target = null,
                    damageTypeOverride = DamageType.SlowOnHit

                };
                ProjectileManager.instance.FireProjectile(fireProjectileInfo);
            }
        }
        public override void OnExit()
        {
            base.OnExit();
        }
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // After 0.03 seconds, usually within a tick or two, the authority returns to the main
            // state.
            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                this.outer.SetNextStateToMain();
            }
        }
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            // Any priority means any other state may replace this one at once.
            return InterruptPriority.Any;
        }

    }
}
