/*
 * Drives a support turret that sweeps back and forth across the screen and keeps one
 * SupportProjectile riding just above it. Each time the support recharge interval passes, it lets
 * that projectile go and creates a fresh one. added creates the first riding projectile, update
 * moves the gun, drags the held projectile along and runs the cooldown, and fire marks the held
 * projectile free before replacing it. Projectile creation, firing and rendering are all skipped
 * while PlayerStatus.SupportSystem.levelsCurrent is zero, though the gun still moves.
 */
using System;
using DaldeRio.engineCore;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.utils;
using Microsoft.Xna.Framework.Graphics;

namespace BrabeVik.objects
{
    class SupportGun : Entity
    {

        /// <summary>
        /// Time built up toward the next shot; the remainder carries over after each shot, so frame
        /// length does not shift the firing rate.
        /// </summary>
        private double supportCoolDown;
        private SupportProjectile attachedProjectile;
        private double time;

        public SupportGun()
            : base()
        {
            renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("turret/Turret_n_ReticlesXML", "supportBase", AssetLoader.ContentType.Default));
        }

        public override void render()
        {
            if(PlayerStatus.SupportSystem.levelsCurrent == 0)
            {
                return;
            }
            base.render();
        }

        public override void update()
        {
            // Swings around 640 with amplitude 550, so X stays in 90..1190; time 0 gives 640 and
            // time near 3142 (2000·π/2) gives 1190. It uses time from before this frame's
            // increment.
            X = 640 + (float)Math.Sin(time / 2000) * 550;
            if (attachedProjectile != null)
            {
                attachedProjectile.X = X;
            }
            time += GameData.elapsedTime;
            if (PlayerStatus.SupportSystem.levelsCurrent != 0)
            {
                supportCoolDown += GameData.elapsedTime;
                // A loop rather than an if, so a long frame covering several recharge intervals
                // fires once per interval.
                while (supportCoolDown >= PlayerStatus.supportRecharge)
                {
                    supportCoolDown -= PlayerStatus.supportRecharge;
                    fire();
                }
            }

            base.update();
        }

        public override void added()
        {
            time = 0;
            base.added();
            // With no support level no projectile is created, so attachedProjectile stays null and
            // update skips moving it.
            if(PlayerStatus.SupportSystem.levelsCurrent == 0)
            {
                return;
            }

            attachedProjectile = world.create(typeof(SupportProjectile), true) as SupportProjectile;
            attachedProjectile.free = false;
            attachedProjectile.damage = PlayerStatus.supportDamage;
            attachedProjectile.target = null;
            attachedProjectile.X = X;
            attachedProjectile.Y = Y - 35;
        }

        private void fire()
        {
            // Without a world nothing can be created, so the whole shot, sound included, is
            // skipped.
            if (world == null)
            {
                return;
            }
            if (attachedProjectile != null)
            {
                // The old projectile is marked free and then dropped from attachedProjectile, so
                // update no longer moves it with the gun.
                attachedProjectile.free = true;
            }
            SoundManager.playSound("FX_inGame_supportShot");
            attachedProjectile = world.create(typeof(SupportProjectile), true) as SupportProjectile;
            attachedProjectile.free = false;
            attachedProjectile.damage = PlayerStatus.supportDamage;
            attachedProjectile.target = null;
            attachedProjectile.X = X;
            attachedProjectile.Y = Y - 35;
        }
    }
}
