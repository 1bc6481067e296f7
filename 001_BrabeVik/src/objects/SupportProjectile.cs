/*
 * Flies a homing energy ball that fades in and, once free, accelerates and steers toward the
 * nearest enemy of any of the four player colors, dealing damage and score on contact. Instances
 * are reused: added resets per-flight state, update moves and steers, getTarget picks a target
 * when none is held, and a hit or leaving the screen recycles the ball.
 */
using DaldeRio.engineCore;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.particleSystem;
using DaldeRio.engineCore.utils;
using BrabeVik.effects;
using BrabeVik.objects.bosses;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace BrabeVik.objects
{
    class SupportProjectile : EntityBase
    {

        public int damage = 1;
        public double currentAngle;
        public double velocityH;
        public double accelerationH = 0.4;
        public double maxVH = 30.0;
        public double velocityStart;
        /// <summary>
        /// Amount passed to Utils.adjustAngleToTargetByAmount each update to turn the heading
        /// toward the target.
        /// </summary>
        public double aimAssist = 0.023f;
        private double lastV;
        private double lastAngle;
        private float aimX, aimY;
        public Entity target;
        public bool free;
        private double colorTime = 0;
        ParticleBoss particleBoss = ParticleDatabase.bulletTrail();
        Rectangle activeArea = new Rectangle(0, 0, GameData.bufferWidth, GameData.bufferHeight);

        public SupportProjectile()
            : base(0, 0, 0)
        {
            setup();
        }

        public SupportProjectile(float aX, float aY, float x = 0, float y = 0)
            : base(x, y, 0)
        {
            X = x;
            Y = y;
            setup();
        }

        private void setup()
        {

            renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("turret/Turret_n_ReticlesXML", "energyBall"));
            renderObject.reset();
            // One world entity key per color in GameData.ColorRef; getTarget searches these same
            // keys.
            this.collideWithList = new List<string>();
            this.collideWithList.Add(Enemy.GetTargetEnemyTypeFromColor(GameData.ColorRef[0]));
            this.collideWithList.Add(Enemy.GetTargetEnemyTypeFromColor(GameData.ColorRef[1]));
            this.collideWithList.Add(Enemy.GetTargetEnemyTypeFromColor(GameData.ColorRef[2]));
            this.collideWithList.Add(Enemy.GetTargetEnemyTypeFromColor(GameData.ColorRef[3]));
            setHitbox(20, 20, 0, 0);
            layer = 0;
        }

        public override void added()
        {
            base.added();
            renderObject.color = Color.Transparent;
            colorTime = 0;

            // Heading starts straight up, since screen Y grows downward.
            currentAngle = -Math.PI / 2;
            // NaN equals no value, so the first free update always computes velocity.
            lastAngle = double.NaN;
            lastV = double.NaN;
            velocityH = velocityStart;
        }

        public override void removed()
        {
            base.removed();

            particleBoss.kill();
        }

        public override void update()
        {
            colorTime += GameData.elapsedTime;
            // Clamped at 500 ms so the lerp factor runs from 0 to 1; after 250 ms the ball is half
            // opaque.
            if (colorTime >= 500)
            {
                colorTime = 500;
            }
            renderObject.color = Color.Lerp(Color.Transparent, Color.White, (float)(colorTime / 500));

            if (free)
            {
                // Speed grows by accelerationH each update up to maxVH; from 0 at 0.4 it reaches
                // 30 after 75 updates.
                velocityH += accelerationH;
                if (velocityH > maxVH)
                {
                    velocityH = maxVH;
                }

                if (target != null)
                {
                    // A target without a world has been removed, so it is dropped and a new one
                    // sought.
                    if (target.world == null)
                    {
                        target = null;
                    }
                }

                
                if (target != null)
                {
                    double newAngle = Math.Atan2((target.Y + target.halfHeight) - Y, (target.X + target.halfWidth) - X);

                    currentAngle = Utils.adjustAngleToTargetByAmount(currentAngle, newAngle, aimAssist);
                }
                else
                {
                    // A newly picked target only steers the ball from the next update; this update
                    // keeps the current heading.
                    getTarget();
                }

                // Velocity is rebuilt from heading and speed only when either changed since the
                // last update.
                if (lastAngle != currentAngle || lastV != velocityH)
                {
                    velocity.X = Convert.ToSingle(Math.Cos(currentAngle) * velocityH);
                    velocity.Y = Convert.ToSingle(Math.Sin(currentAngle) * velocityH);
                }
                lastAngle = currentAngle;
                lastV = velocityH;

                base.update();

                if (!activeArea.Contains(Convert.ToInt32(X), Convert.ToInt32(Y)))
                {
                    world.recycle(this);
                }
            }
            layer = 0.000001f;
        }

        private void getTarget()
        {
            // NaN means no candidate yet; squared distances pick the same nearest entity without a
            // square root. If nothing is found, target stays null.
            float shortest = float.NaN;
            float testDist;
            foreach (string targetStr in collideWithList)
            {
                if (world.entities.ContainsKey(targetStr))
                {
                    foreach (Entity e in world.entities[targetStr])
                    {
                        if (e != null)
                        {
                            testDist = Convert.ToSingle(Math.Pow(e.centerX - X, 2) + Math.Pow(e.centerY - Y, 2));
                            
                            if (testDist < shortest || float.IsNaN(shortest))
                            {
                                shortest = testDist;
                                target = e;                                
                            }
                        }
                    }
                }
            }
        }

        public override bool moveCollideX(Entity e)
        {
            attackEnemy(e);

            return base.moveCollideX(e);
        }

        public override bool moveCollideY(Entity e)
        {
            attackEnemy(e);

            return base.moveCollideY(e);
        }

        /// <summary>
        /// Handles enemies hit directly or through a HitArea pointing to its Enemy; any other
        /// entity is ignored and the ball keeps flying.
        /// </summary>
        private void attackEnemy(Entity e)
        {
            Enemy enemy;
            if (e is Enemy)
            {
                enemy = e as Enemy;
            }
            else if (e is HitArea)
            {
                enemy = (e as HitArea).EnemyReference;
            }
            else
            {
                return;
            }
            float damageDone = enemy.ReceiveDamage(damage);
            // Damage actually done times the enemy's hit value, rounded with Math.Round's to-even
            // default: 1 damage at 2.5 gives 2, at 3.5 gives 4.
            int stolenScore = (int)Math.Round(damageDone * enemy.HitValue);
            PlayerStatus.ReceiveScore(-1, stolenScore);

            AnimObject anim = world.create(typeof(AnimObject), true) as AnimObject;
            anim.setup(X, Y, SpriteSheet.getSpriteSheet("effects/bulletEffects","BULLET_IMPACT"), false);
            anim.renderObject.rotation = (float)(currentAngle + Math.PI / 2);
            anim.renderObject.color = Color.White;
            anim.renderObject.origin = new Vector2(anim.renderObject.renderRect.Width / 2, 10);

            // Every handled hit ends the flight by returning the ball to its world.
            world.recycle(this);
        }
    }
}
