/*
 * Fires a single poisoning bullet as soon as the state is entered, plays the shot sound and
 * animation, and then holds the character in the state for a time scaled by attack speed. OnEnter
 * sets the animator's "isShooting" flag and OnExit clears it, so the two share the cached
 * animator. Only the authority instance fires the bullet and returns the state machine to its main
 * state.
 */
using BepInEx;
using RoR2;
using UnityEngine;
using EntityStates;
using RoR2.Projectile;

namespace Teemo
{
    class ToxicShot : EntityStates.BaseSkillState
    {
        public float baseDuration = 0.5f;

        private float duration;

        private bool buttonReleased;

        public string muzzleString;

        public static string firePistolSoundString;

        public GameObject effectPrefab = Resources.Load<GameObject>("prefabs/effects/impacteffects/lunarwispminigunimpacthit");

        private Animator animator;

        public GameObject hitEffectPrefab = Resources.Load<GameObject>("prefabs/effects/impacteffects/hitsparkbandit");
        public GameObject tracerEffectPrefab = Resources.Load<GameObject>("prefabs/effects/tracers/tracerbanditshotgun");

        public override void OnEnter()
      {
            base.OnEnter();
            // Higher attack speed shortens the state: 0.5 seconds at an attack speed of 2.0 gives
            // 0.25 seconds.
            duration = baseDuration / attackSpeedStat;
            muzzleString = "Muzzle";
            animator = base.GetModelAnimator();
            animator.SetBool("isShooting", true);
            AkSoundEngine.PostEvent(Teemo.M1, base.characterBody.gameObject);
            // The animation's playback duration is twice the state duration, so with a duration of
            // 0.25 it is given 0.5.
            base.PlayAnimation("Gesture, Override", "Attack2", "Attack2.playbackRate", duration * 2f);
            FireDart();
            
      }

        public override void OnExit()
        {
            base.OnExit();
            animator.SetBool("isShooting", false);

        }
        public void FireDart()
        {
            Ray aimRay = base.GetAimRay();
            // The aim ray is read on every instance, but only the authority builds and fires the
            // bullet.
            if (base.isAuthority)
            {
                new BulletAttack
                {
                    falloffModel = BulletAttack.FalloffModel.DefaultBullet,
                    owner = base.gameObject,
                    weapon = base.gameObject,
                    origin = aimRay.origin,
                    aimVector = aimRay.direction,
                    minSpread = 0.2f,
                    maxSpread = 0.4f,
                    bulletCount = 1u,
                    procCoefficient = 1f,
                    damage = base.characterBody.damage * 1.6f,
                    force = 80f,
                    tracerEffectPrefab = this.tracerEffectPrefab,
                    hitEffectPrefab = this.hitEffectPrefab,
                    muzzleName = muzzleString,
                    isCrit = base.RollCrit(),
                    smartCollision = true,
                    maxDistance = 70f,
                    damageType = DamageType.PoisonOnHit
                }.Fire();
            }
        }

        public override void FixedUpdate()
      {
            base.FixedUpdate();
            // The duration alone is not enough; a non-authority instance never requests the state
            // change here.
            if (base.fixedAge >= duration && base.isAuthority)
            {
                this.outer.SetNextStateToMain();
            }
      }

    public override InterruptPriority GetMinimumInterruptPriority()
      {
           // While the primary button is held, only Skill priority or higher can interrupt; once
           // it is released, any state can.
           if (inputBank.skill1.down)
           {
              return InterruptPriority.Skill;
           }
           return InterruptPriority.Any;
      }
    }

}
