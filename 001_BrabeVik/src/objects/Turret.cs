/*
 * Aims a player's cannon at the player actor's position, fires colored projectiles and draws four
 * cooldown gauges. Each update eases the barrel toward the actor, clamps it to the upper
 * half-plane, and drains the per-color cooldowns. It then reads one input field per color by name
 * and spawns a projectile plus muzzle flash for each color that is ready. fireRate, fireColor and
 * DOffset share the color slot index of GameData.ColorRef, and the gauges read fireRate after
 * firing has reset it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.particleSystem;
using BrabeVik.effects;

namespace BrabeVik.objects
{
    class Turret : Entity
    {
        /// <summary>
        /// Firing is allowed only when the number of colors firing this frame times energyDrain
        /// fits within energyCurrent, which starts at this maximum and is clamped to it each
        /// update.
        /// </summary>
        private float energyMax = 4.5f;
        private float energyCurrent;
        private float energyDrain = 1f;
        private float barrelLength = 80f;
        private double currentAngle;
        private double turnRate = .1;
        private int numBullets = 1;
        /// <summary>
        /// Remaining cooldown per color slot; a slot may fire once its value is zero or below, and
        /// firing resets it to PlayerStatus.fireRate.
        /// </summary>
        private double[] fireRate = new double[4];
        /// <summary>
        /// Per-slot flags recomputed each update: true when that slot's key is held and its
        /// cooldown has run out.
        /// </summary>
        private bool[] fireColor = new bool[4];

        public PlayerActor player { get; protected set; }
        private float reloadAffect = 1f;
        private float reloadAlteration = -0.0f;

        private string[] fireConfig;
        private Keystroke fireInput;

        /// <summary>
        /// Per-slot angle offsets in radians subtracted from the barrel angle when placing the
        /// muzzle point, so each color's shots leave from a slightly different spot at the barrel
        /// tip.
        /// </summary>
        private float[] DOffset = { 0.05f, -0.05f, 0.15f, -0.15f };

        private RenderObject energyColorR;
        private RenderObject energyOverlayR;
        private RenderObject energyColorB;
        private RenderObject energyOverlayB;
        private RenderObject energyColorG;
        private RenderObject energyOverlayG;
        private RenderObject energyColorY;
        private RenderObject energyOverlayY;
        private RenderObject laser;
        private RenderObject angleBar;
        private int energyBarY = -22;

        public Turret(PlayerActor owner, float x = 0, float y = 0)
            : base(x, y, null)
        {
            player = owner;
            energyCurrent = energyMax;

            // Each gauge is a tinted fill sprite plus an overlay at the same position; update
            // scales the fill vertically and moves it down so it shrinks toward its bottom edge.
            energyColorR = new RenderObject(this) { X = -86, Y = energyBarY, layerOffset = .000001f, color = GameData.ColorRef[0] };
            energyOverlayR = new RenderObject(this) { X = energyColorR.X, Y = energyColorR.Y, layerOffset = 0 };

            energyColorR.useSpriteSheet(SpriteSheet.getSpriteSheet("turret/Turret_n_ReticlesXML", "colorColor"));
            energyOverlayR.useSpriteSheet(SpriteSheet.getSpriteSheet("turret/Turret_n_ReticlesXML", "colorOverlay"));

            energyColorB = new RenderObject(this) { X = -58, Y = energyBarY, layerOffset = .000001f, color = GameData.ColorRef[1] };
            energyOverlayB = new RenderObject(this) { X = energyColorB.X, Y = energyColorB.Y, layerOffset = 0 };

            energyColorB.useSpriteSheet(SpriteSheet.getSpriteSheet("turret/Turret_n_ReticlesXML", "colorColor"));
            energyOverlayB.useSpriteSheet(SpriteSheet.getSpriteSheet("turret/Turret_n_ReticlesXML", "colorOverlay"));

            energyColorG = new RenderObject(this) { X = 42, Y = energyBarY, layerOffset = .000001f, color = GameData.ColorRef[2] };
            energyOverlayG = new RenderObject(this) { X = energyColorG.X, Y = energyColorG.Y, layerOffset = 0 };

            energyColorG.useSpriteSheet(SpriteSheet.getSpriteSheet("turret/Turret_n_ReticlesXML", "colorColor"));
            energyOverlayG.useSpriteSheet(SpriteSheet.getSpriteSheet("turret/Turret_n_ReticlesXML", "colorOverlay"));

            energyColorY = new RenderObject(this) { X = energyColorG.X + 28, Y = energyBarY, layerOffset = .000001f, color = GameData.ColorRef[3] };
            energyOverlayY = new RenderObject(this) { X = energyColorY.X, Y = energyColorY.Y, layerOffset = 0 };

            energyColorY.useSpriteSheet(SpriteSheet.getSpriteSheet("turret/Turret_n_ReticlesXML", "colorColor"));
            energyOverlayY.useSpriteSheet(SpriteSheet.getSpriteSheet("turret/Turret_n_ReticlesXML", "colorOverlay"));

            angleBar = new RenderObject(this) { origin = new Vector2(25, 79), layerOffset = .000003f };
            angleBar.useSpriteSheet(SpriteSheet.getSpriteSheet("turret/Turret_n_ReticlesXML", "turretBarrel"));

            renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("turret/Turret_n_ReticlesXML", "turretBase"));
            renderObject.layerOffset = .000002f;

            laser = new RenderObject(this) { layerOffset = .000005f };
            laser.useStill(AssetLoader.Load<Texture2D>("effects/laser"));
            // Origin at the bottom centre and a vertical scale of 100 make the laser a long beam
            // reaching out from the turret along its rotation.
            laser.origin = new Vector2((laser.renderRect.Width / 2), laser.renderRect.Height);
            laser.scale.Y = 100;
            byte alpha = 0xB4;
            laser.color = new Color(alpha, alpha, alpha, alpha);

            // The actor is placed at Y 400 and the starting angle is computed toward it, so the
            // barrel already points at the actor before the first update.
            player.X = x;
            player.Y = 400f;
            currentAngle = Math.Atan2(player.Y - Y, player.X - X);
            angleBar.rotation = Convert.ToSingle(currentAngle) + MathHelper.PiOver2;
            angleBar.color = renderObject.color = player.getColor();
        }

        public override void update()
        {
            base.update();

            double targetAngle = Math.Atan2(player.Y - Y, player.X - X);

            double bulletVelocity = PlayerStatus.bulletVelocity;

            // number of buttons being pressed
            int numFire = 0;

            // total time to next fire (accounting for reload affect)
            float tickTime = 0;

            // local reload affect
            float ra = reloadAffect;

            int bullet = 0, i = 0;

            currentAngle = Utils.adjustAngleToTargetByAmount(currentAngle, targetAngle, turnRate);

            // this keeps the degree within a controllable range
            if (currentAngle > (Math.PI / 2))
            {
                currentAngle = -(Math.PI);
            }
            else if (currentAngle > 0)
            {
                currentAngle = 0;
            }

            angleBar.rotation = Convert.ToSingle(currentAngle) + MathHelper.PiOver2;
            laser.rotation = angleBar.rotation;

            // make sure we're not over max
            if (energyCurrent > energyMax)
                energyCurrent = energyMax;

            // Example: with reloadAffect 1 and reloadAlteration 0, if two slots are cooling
            // tickTime is 2, so the next loop takes elapsedTime/2 off every slot, slowing each
            // recharge as more colors are busy.
            for (i = 0; i < fireRate.Length; i++)
            {
                if (fireRate[i] > 0)
                {
                    tickTime += ra;
                    ra += reloadAlteration;
                }
            }

            // Because tickTime is a float, when no slot is cooling the division by zero gives
            // infinity instead of throwing (for positive elapsedTime), pushing idle cooldowns to
            // negative infinity; the gauge code clamps the resulting infinite fill.
            for (i = 0; i < fireRate.Length; i++)
            {
                fireRate[i] -= GameData.elapsedTime / tickTime;
            }

            // select control scheme (the player might turn it off/on in the input section)
            switch (player.CurrentFireMode)
            {
                case PlayerActor.FireModes.Buttons:
                    {
                        fireConfig = GameData.FireModeButtons;
                        break;
                    }

                // Any unlisted fire mode falls through to the bumper layout.
                default:
                case PlayerActor.FireModes.Bumpers:
                    {
                        fireConfig = GameData.FireModeBumper;
                        break;
                    }

                case PlayerActor.FireModes.Keyboard:
                    {
                        fireConfig = GameData.FireModeKeyboard;
                        break;
                    }
            }

            for (i = 0; i < fireConfig.Length; i++)
            {
                // Each fireConfig entry names a public field of the actor's input object, read by
                // reflection as a Keystroke; entry i maps to color slot i, so fireConfig must not
                // have more than four entries.
                fireInput = (Keystroke)player.Input.GetType().GetField(fireConfig[i]).GetValue(player.Input);

                fireColor[i] = fireInput.check && fireRate[i] <= 0;

                if (fireColor[i])
                    numFire++;
            }

            // Energy is checked once for the whole frame, so either every ready slot fires or none
            // does.
            if (numFire > 0 && (numFire * energyDrain) <= energyCurrent)
            {
                double fireOffset = 0.0;

                for (i = 0; i < fireColor.Length; i++)
                {
                    // bullet is reset so no spread value is left over from the previous colour.
                    bullet = 0;

                    if (fireColor[i])
                    {
                        fireRate[i] = PlayerStatus.fireRate;

                        for (bullet = 0; bullet < numBullets; bullet++)
                        {
                            // Extra bullets fan out in pairs, one on each side. For bullet = 0, 1, 2,
                            // 3, 4 the offsets are 0, +0.3, -0.3, +0.6, -0.6 radians.
                            fireOffset = 0.3 * Math.Ceiling(bullet / 2.0);
                            float cX = Convert.ToSingle(barrelLength * Math.Cos(currentAngle - DOffset[i]));
                            float cY = Convert.ToSingle(barrelLength * Math.Sin(currentAngle - DOffset[i]));

                            // Each projectile is taken from the world with slot i's color and the
                            // actor's index and position, then given the barrel angle plus the
                            // spread offset and the shared bullet speed.
                            Projectile p = world.create(typeof(Projectile), true) as Projectile;
                            p.X = this.X + cX;
                            p.Y = this.Y + cY;
                            p.setInformation(player.PlayerIndex(), player.X, player.Y, GameData.ColorRef[i]);
                            p.currentAngle = currentAngle + ((bullet % 2) == 1 ? fireOffset : -fireOffset);
                            p.velocityHypotenuse = bulletVelocity;
                            p = null;

                            AnimObject muzzleFlash = world.create(typeof(AnimObject), true) as AnimObject;
                            muzzleFlash.setup(X + cX, Y + cY, 
                                SpriteSheet.getSpriteSheet("effects/bulletEffects", "MUZZLE_FLASH"));

                            muzzleFlash.renderObject.rotation = Convert.ToSingle(currentAngle + (MathHelper.PiOver2));
                            muzzleFlash.renderObject.color = GameData.ColorRef[i];
                            muzzleFlash.renderObject.origin = new Vector2(
                                (muzzleFlash.renderObject.renderRect.Width / 2),
                                muzzleFlash.renderObject.renderRect.Height);
                        }
                    }
                }

                // fireSound acts as a one-shot flag: the cannon sound plays on the first volley
                // after it is set and it is cleared here.
                if (player.fireSound)
                {
                    SoundManager.playSound("FX_User_cannon");
                    player.fireSound = false;
                }
            }

            // update indicators
            float fill;

            // fill is the fraction of the cooldown elapsed: with PlayerStatus.fireRate 400 and 100
            // remaining it is 0.75, so the bar is scaled to 0.75 and moved down a quarter of its
            // height. Negative or infinite remainders clamp to a full bar.
            fill = Convert.ToSingle((PlayerStatus.fireRate - fireRate[0]) / PlayerStatus.fireRate);
            if (float.IsInfinity(fill) || fill > 1) fill = 1;
            energyColorR.Y = energyBarY + energyColorR.renderRect.Height * (1 - fill);
            energyColorR.scale.Y = fill;

            fill = Convert.ToSingle((PlayerStatus.fireRate - fireRate[1]) / PlayerStatus.fireRate);
            if (float.IsInfinity(fill) || fill > 1) fill = 1;
            energyColorB.Y = energyBarY + energyColorB.renderRect.Height * (1 - fill);
            energyColorB.scale.Y = fill;

            fill = Convert.ToSingle((PlayerStatus.fireRate - fireRate[2]) / PlayerStatus.fireRate);
            if (float.IsInfinity(fill) || fill > 1) fill = 1;
            energyColorG.Y = energyBarY + energyColorG.renderRect.Height * (1 - fill);
            energyColorG.scale.Y = fill;

            fill = Convert.ToSingle((PlayerStatus.fireRate - fireRate[3]) / PlayerStatus.fireRate);
            if (float.IsInfinity(fill) || fill > 1) fill = 1;
            energyColorY.Y = energyBarY + energyColorY.renderRect.Height * (1 - fill);
            energyColorY.scale.Y = fill;
        }

        public override void render()
        {
            base.render();

            angleBar.render(null);
            laser.render(null);
        }
    }
}
