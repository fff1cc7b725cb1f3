/*
 * A firing state shoots one slowing dart from the aim origin as soon as it begins. Its length is
 * baseDuration divided by attack speed. It sets the animator's isShooting flag on entry and clears
 * it on exit, plays a sound and a gesture, and hands control back to the main state once that time
 * has passed. Only the authority spawns the projectile and ends the state.
 */
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using EntityStates.Commando.CommandoWeapon;
using RoR2.Projectile;
using EntityStates;

namespace Teemo
{
    internal class BlindingDart : EntityStates.BaseSkillState
    {
        private float duration;
        public override void OnEnter()
        {
            base.OnEnter();
            // With baseDuration 0.3 and attack speed 1.5, the state lasts 0.2 seconds. An attack
            // speed of zero would make the duration infinite.
            this.duration = this.baseDuration / this.attackSpeedStat;
            this.muzzleString = "Muzzle";
            // The animator is cached here because OnExit needs the same reference to clear the
            // isShooting flag.
            animator = GetModelAnimator();
            animator.SetBool("isShooting", true);
            AkSoundEngine.PostEvent(Teemo.M1, this.characterBody.gameObject);
            // The gesture is given twice the state's duration, so it keeps playing after the state
            // has exited.
            base.PlayAnimation("Gesture, Override", "M2", "M2.playbackRate", this.duration * 2f);
            FireDart();
        }
        public override void OnExit()
        {
            base.OnExit();
            animator.SetBool("isShooting", false);
        }
        private bool buttonReleased;
        public string muzzleString;
        private Animator animator;
        public void FireDart()
        {
            Ray aimRay = base.GetAimRay();
            // Every instance runs the sound and animation. Only the authority fires, and
            // ProjectileManager spawns the projectile for the others.
            if (base.isAuthority)
            {
                // The dart deals twice the body's damage, applies no force, and slows on hit.
                FireProjectileInfo fireProjectileInfo = new FireProjectileInfo
                {
                    crit = base.RollCrit(),
                    damage = this.characterBody.damage * 2f,
                    damageColorIndex = DamageColorIndex.Default,
                    force = 0f,
                    owner = base.gameObject,
                    position = aimRay.origin,
                    procChainMask = default(ProcChainMask),
                    projectilePrefab = Teemo.sporedart,
                    rotation = Quaternion.LookRotation(base.GetAimRay().direction),
                    useFuseOverride = false,
                    useSpeedOverride = false,
                    target = null,
                    damageTypeOverride = DamageType.SlowOnHit

                };
                ProjectileManager.instance.FireProjectile(fireProjectileInfo);
            }
        }
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // The authority alone changes state, so other copies follow its transition instead of
            // ending on their own.
            if (base.fixedAge >= this.duration && base.isAuthority)
            {
                this.outer.SetNextStateToMain();
            }
        }

        /// <summary>
        /// Only interrupts of Skill priority or higher can cut the shot short.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
        public static string firePistolSoundString;
        public float baseDuration = 0.3f;
        public GameObject effectPrefab = Resources.Load<GameObject>("prefabs/effects/impacteffects/lunarwispminigunimpacthit");
        public GameObject hitEffectPrefab = Resources.Load<GameObject>("prefabs/effects/impacteffects/hitsparkbandit");
        public GameObject tracerEffectPrefab = Resources.Load<GameObject>("prefabs/effects/tracers/tracerbanditshotgun");
    }
}
