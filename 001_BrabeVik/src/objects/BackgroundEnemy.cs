/*
 * Runs a decorative enemy that drifts down the screen with a smoke trail and bursts into particles
 * when it is taken out of the world. The constructor tints the sprite and the trail with one
 * colour and scales the sprite and both particle emitters by one factor. added() puts both
 * emitters into the world but starts only the trail. update() moves the enemy and keeps the trail
 * on it. removed() fires the explosion at the last position and then kills both emitters.
 */
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.utils;

using BrabeVik.effects;

namespace BrabeVik.objects
{
    public class BackgroundEnemy : EntityBase
    {
        private DaldeRio.engineCore.particleSystem.ParticleBoss trail;
        private DaldeRio.engineCore.particleSystem.ParticleBoss explosion;

        public BackgroundEnemy(Color Color, float Scale, float x=0, float y=0)
            : base(x, y, 0)
        {
            ContentType = AssetLoader.ContentType.Level;
            explosion = ParticleDatabase.enemyExplosion();
            trail = ParticleDatabase.enemySmoke();

            renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("backgrounds/backgroundEnemy", "BACKGROUND_ENEMY", AssetLoader.ContentType.Default));

            // The chained assignment gives the trail the same start and end colour as the sprite,
            // so the smoke keeps one hue for its whole life.
            renderObject.color = trail.colorEnd = trail.colorStart = Color;
            renderObject.scale.X = renderObject.scale.Y = Scale;

            // Each particle size range is multiplied by the same factor as the sprite, so a
            // half-size enemy gets half-size smoke.
            trail.scaleInitialMin *= Scale;
            trail.scaleInitialMax *= Scale;
            trail.scaleChangeMin *= Scale;
            trail.scaleChangeMax *= Scale;
            trail.scaleAccelerationMin *= Scale;
            trail.scaleAccelerationMax *= Scale;
            // The emitter area scales from a 60 by 50 base, so Scale 0.5 gives 30 by 25.
            // Convert.ToUInt32 throws if the product is negative.
            trail.Width = System.Convert.ToUInt32(60f*Scale);
            trail.Height = System.Convert.ToUInt32(50f*Scale);
            explosion.scaleInitialMin *= Scale;
            explosion.scaleInitialMax *= Scale;
            explosion.scaleChangeMin *= Scale;
            explosion.scaleChangeMax *= Scale;
            explosion.scaleAccelerationMin *= Scale;
            explosion.scaleAccelerationMax *= Scale;
            explosion.Width = System.Convert.ToUInt32(60f * Scale);
            explosion.Height = System.Convert.ToUInt32(50f * Scale);
        }

        public override void update()
        {
            Y += 1.5f;

            trail.X = X;
            trail.Y = Y;

            // The enemy ends when it passes the bottom of the buffer, or on a 0.4% chance in any
            // update.
            if (Y >= GameData.bufferHeight || FP.random.NextDouble() < 0.004)
            {
                world.remove(this);
            }
        }

        public override void added()
        {
            // The explosion emitter is added here but stays idle until removed() bursts it.
            world.add(trail);
            world.add(explosion);
            trail.start();

            base.added();
        }

        public override void removed()
        {
            // The explosion uses the position from the last update, so the burst appears where the
            // enemy was last drawn.
            explosion.X = X;
            explosion.Y = Y;
            explosion.colorStart = renderObject.color;
            // The particles fade from the enemy's tint to fully transparent.
            explosion.colorEnd = Color.Transparent;
            // The burst comes before kill so that its 20 particles are emitted before the emitter
            // is stopped.
            explosion.burst(20);
            explosion.kill();
            trail.kill();
            base.removed();
        }

    }
}
