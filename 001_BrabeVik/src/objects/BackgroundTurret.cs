/*
 * A decorative entity that owns a background fire particle emitter, tinted one color and scaled in
 * lifetime and particle size. Each update randomly nudges the emission angle and clamps it to a
 * fixed arc. The emitter joins the world and starts when the entity is added, and leaves its world
 * when the entity is removed.
 */
#region

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.mask;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.particleSystem;
using DaldeRio.engineCore.utils;
using BrabeVik.effects;

#endregion

namespace BrabeVik.objects
{
    public class BackgroundTurret : Entity
    {
        private ParticleBoss trail;

	    public BackgroundTurret(Color Color, float Scale, float x = 0, float y = 0)
            : base(x, y)
        {
            ContentType = AssetLoader.ContentType.Default;

            trail = ParticleDatabase.backgroundFire();
            trail.colorStart = trail.colorEnd = Color;
            trail.X = X;
            trail.Y = Y;
	        // Convert.ToInt32 rounds to the nearest integer, so a lifeMin of 100 with Scale 0.5
	        // becomes 50; lifetime and initial size scale together.
	        trail.lifeMin = System.Convert.ToInt32(trail.lifeMin*Scale);
			trail.lifeMax = System.Convert.ToInt32(trail.lifeMax * Scale);
			trail.scaleInitialMin *= Scale;
			trail.scaleInitialMax *= Scale;

        }

        public override void update()
        {
            
            base.update();
            // About 30% of updates turn the arc by -0.1 rad, 30% by +0.1 rad, and 40% leave it
            // unchanged.
            var angleRoll = FP.random.NextDouble();
            if (angleRoll < 0.3)
            {
                trail.velocityAngleMin -= 0.1f;
                trail.velocityAngleMax -= 0.1f;
            }
            else if (angleRoll > 0.7)
            {
                trail.velocityAngleMin += 0.1f;
                trail.velocityAngleMax += 0.1f;
            }

            // Only the minimum is tested; past either bound, both ends are set to that bound, so
            // min and max become equal.
            if (trail.velocityAngleMin < -3 * System.Math.PI / 4)
            {
                trail.velocityAngleMin = trail.velocityAngleMax = -3 * System.Math.PI / 4;
            }
            else if (trail.velocityAngleMin > -System.Math.PI / 4)
            {
                trail.velocityAngleMin = trail.velocityAngleMax = -System.Math.PI / 4;

            }
        }

        public override void added()
        {
            base.added();
            world.add(trail);
            trail.start();
        }

	    public override void removed()
	    {
		    base.removed();
		    trail.world.remove(trail);

	    }
    }
}
