/*
 * Moves one particle a step on each update call. Acceleration feeds velocity, and velocity moves
 * the position, rotation and scale. The colour blends from colorStart toward colorEnd over the
 * particle's life, and an optional fade to transparent covers the last fadeTime ticks. The
 * particle never deletes itself; it only sets remove. It does so when its life runs out, when its
 * scale drops to zero, or, with killOnAnimation, when the animation reaches totalFrames.
 */
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.objects;

namespace DaldeRio.engineCore.particleSystem
{
	class Particle : Entity
	{
		private static string TYPE = "PARTICLE";
		public int fadeTime = 5;
		public Vector2 Velocity = new Vector2();
		public Vector2 Acceleration = new Vector2();
		public float RotationVelocity = 0;
		public float RotationAcceleration = 0;
		public bool fade = false;
		public bool remove = false;
		public bool killOnAnimation = false;
		public Vector2 ScaleVelocity = new Vector2();
		public Vector2 ScaleAcceleration = new Vector2();
		public Color colorStart = Color.White;
		public Color colorEnd = Color.White;

		public int totalFrames = -1;
		private int lifeSpan = -1;
		private int initialLife;

		public Particle()
		{
			type = TYPE;
		}

		public Particle(float X, float Y, int life)
			: base(X, Y, null)
		{
			type = TYPE;

			setLife(life);
		}

		public void setLife(int life)
		{
			this.initialLife = lifeSpan = life;
		}

		public override void update()
		{
			//adjust pos/vel/rotation/size
			Velocity += Acceleration;
			RotationVelocity += RotationAcceleration;
			ScaleVelocity += ScaleAcceleration;

			X += Velocity.X;
			Y += Velocity.Y;
			renderObject.rotation += RotationVelocity;
			renderObject.scale += ScaleVelocity;

			if (renderObject.scale.X <= 0)
			{
				renderObject.scale.X = renderObject.scale.Y = 0;
				remove = true;
			}

			if (colorEnd != colorStart)
			{
				// The Lerp weight is the remaining life over the initial life. With a life of 100
				// and 25 ticks left, the weight is 0.25, so the colour is three quarters of the
				// way to colorEnd.
				renderObject.color = Color.Lerp(colorEnd, colorStart, lifeSpan / (float)initialLife);
			}

			lifeSpan--;
			if (fade && lifeSpan <= fadeTime)
			{
				// This runs after the colour blend, so it scales whatever colour that step
				// produced. With fadeTime 5 and 2 ticks left, the colour is 40% of its value.
				renderObject.color = Color.Lerp(Color.Transparent, renderObject.color, lifeSpan / (float)fadeTime);
			}

			if (killOnAnimation && renderObject.animationFrame >= totalFrames)
			{
				remove = true;
			}

			// kill particle
			if (lifeSpan < 0)
			{
				remove = true;
			}
		}

		public override void render()
		{
			if (totalFrames == -1)
			{
				// ParticleBoss sets the frame count on each spawn; otherwise it is read on the first
				// render and cached, -1 marking it as not yet read.
				totalFrames = renderObject.getAnimationFrames();
			}

			base.render();
		}
	}
}
