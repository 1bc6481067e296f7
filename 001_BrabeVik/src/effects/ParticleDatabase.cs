/*
 * Holds named particle presets. Each static method builds a new ParticleBoss with an object
 * initializer, setting Min/Max ranges, colours, lifetime, emission rate and the sprite frames to
 * draw. Every call constructs a fresh instance, so a caller can change the returned emitter
 * without affecting later calls. The methods share no state.
 */
using DaldeRio.engineCore.particleSystem;
using System;
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.utils;

namespace BrabeVik.effects {
    class ParticleDatabase {

		/// <summary>
		/// Every particle leaves at the same fixed angle of -π/2, and only its speed varies, from
		/// 0.38 to 0.4. Colour runs from fully transparent black to opaque white.
		/// </summary>
		public static ParticleBoss FINALSTAGE_backgroundSmokeEffect() {
			// A rotation change of ±2π/1200 means that, at its extreme, a full turn takes 1200
			// applications of that step. The positive scale change and acceleration let the 0.3
			// starting scale grow slowly.
			return new ParticleBoss() {
				Width = 60,
				Height = 1,
				scaleInitialMin = 0.3f, scaleInitialMax = 0.3f,
				velocityMin = 0.38f, velocityMax = 0.4f, velocityAngleMin=-Math.PI / 2, velocityAngleMax=-Math.PI/2,
				accelerationMin = 0.0035f, accelerationMax=0.005f,
				rotationInitialMin=-MathHelper.Pi,rotationInitialMax= MathHelper.Pi,
				rotationChangeMin=-MathHelper.TwoPi/1200, rotationChangeMax=MathHelper.TwoPi/1200,
				scaleChangeMin=0.0004f, scaleChangeMax=0.0005f,
				scaleAccelerationMin=0.00001f, scaleAccelerationMax=0.000015f,
				particleLayer = 0.5f,

				colorStart = new Color(0, 0, 0, 0),
				colorEnd = new Color(255, 255, 255, 255),
				fade = true,
				fadeTime = 100,

				lifeMin = 400, lifeMax=400,
				spawnsPerSecond = 2f,

				spriteSheetPath = new string[] { "backgrounds/BACKGROUND2" },
				spriteSheetKey = new string[] { "BACKGROUND_SMOKE0" },
				killOnAnimationEnd = false
			};
		}
        /// <summary>
        /// A fast stream at speed 8 to 9 along -π/2, drawn at layer 0.1. The colour does not
        /// change, since colorStart and colorEnd are both opaque white.
        /// </summary>
        public static ParticleBoss backgroundFire() {
			return new ParticleBoss() {
				Width = 1,
				Height = 1,
				scaleInitialMin = 0.6f, scaleInitialMax = 0.6f,
				velocityMin = 8, velocityMax = 9, velocityAngleMin=-Math.PI / 2, velocityAngleMax=-Math.PI / 2,
				particleLayer = 0.1f,

				colorStart = new Color(255,255,255,255), colorEnd = new Color(255, 255, 255, 255),
				fade = true,
				fadeTime = 10,

				lifeMin = 60,
				lifeMax = 70,
				spawnsPerSecond = 10f,

				spriteSheetPath = new string[] { "test/testPlayer_spriteSheet" },
				spriteSheetKey = new string[] { "PARTICLE_BACKGROUND" },
				killOnAnimationEnd = false
			};

		}

		/// <summary>
		/// Speed is zero, so only the acceleration of 0.01 along -π/2 moves these particles: they
		/// start still and gather speed while scale grows by 0.01 per step. spawnsPerSecond is 0,
		/// so this preset sets no continuous emission rate.
		/// </summary>
		public static ParticleBoss bonusShipPoint() {
			return new ParticleBoss() {
				Width = 1,
				Height = 1,
				scaleInitialMin = .5f, scaleInitialMax = .5f,
				velocityMin = 0, velocityMax = 0, velocityAngleMin=-Math.PI / 2, 
				velocityAngleMax=-Math.PI / 2,
				accelerationMin=.01f,accelerationMax=.01f,
                accelerationAngleMin=-Math.PI/2,accelerationAngleMax=-Math.PI/2,
				scaleChangeMin = 0.01f, scaleChangeMax = 0.01f,
				particleLayer = 0.05f,

				colorStart = new Color(80,80,80,80), colorEnd = Color.White,
				fade = true,
				fadeTime = 10,

				lifeMin =  60,
				lifeMax = 60,
				spawnsPerSecond = 0,

				spriteSheetPath = new string[] { "enemies/EnemiesXML" },
				spriteSheetKey = new string[] { "Bonus_Point" },
				killOnAnimationEnd = false
			};
		}


        /// <summary>
        /// The path and key arrays are parallel, and each index names one of two smoke frames.
        /// Acceleration angles span the whole circle from -π to π, so the straight start is pushed
        /// off in a random direction.
        /// </summary>
        public static ParticleBoss enemyExplosion() {
			return new ParticleBoss() {
				Width = 60,
				Height = 50,
				scaleInitialMin = 0.4f, scaleInitialMax = 0.8f,
				velocityMin = 8, velocityMax = 20, velocityAngleMin=-Math.PI / 2, velocityAngleMax=- Math.PI / 2,
				accelerationAngleMin=-Math.PI,accelerationAngleMax=Math.PI,
                accelerationMin=-.02f,accelerationMax=.01f,
                rotationInitialMin=-(float)Math.PI,rotationInitialMax=(float)Math.PI,
                rotationChangeMin=-((float)Math.PI)/18,rotationChangeMax=((float)Math.PI)/18,
                scaleChangeMin=-.001f, scaleChangeMax=-.005f,
                scaleAccelerationMin=-.0001f,scaleAccelerationMax=-.0002f,
				particleLayer = 0.45f,

				colorStart = new Color(255, 70, 76, 255), colorEnd = new Color(50, 70, 76, 255),
				fade = true,
				fadeTime = 10,

				lifeMin = 10, lifeMax=20,
				spawnsPerSecond = 30,

				spriteSheetPath = new string[] { "test/particles/smokeXML", "test/particles/smokeXML" },
				spriteSheetKey = new string[] { "SMOKE_1", "SMOKE_2" },
				killOnAnimationEnd = false
			};

		}




		/// <summary>
		/// scaleChange and scaleAcceleration both straddle zero, so a given particle may grow or
		/// shrink over its 15 to 25 life.
		/// </summary>
		public static ParticleBoss bulletTrail() {

			return new ParticleBoss() {
				Width = 1,
				Height = 1,
				scaleInitialMin = 0.3f, scaleInitialMax = 0.4f,
				velocityAngleMin = -1, velocityMin = 0, velocityMax = 1.5f,
				scaleChangeMin = -0.005f, scaleChangeMax=0.005f,
				scaleAccelerationMin=-0.001f,scaleAccelerationMax=0.001f,
				particleLayer = 0.5f, lifeMin = 15, lifeMax = 25, fade = true, fadeTime = 15,
				spawnsPerSecond = 40,
				spriteSheetPath = new string[] { "test/testPlayer_spriteSheet" },
				spriteSheetKey = new string[] { "BULLET" },
				killOnAnimationEnd = false
			};
		}

		/// <summary>
		/// colorStart equals colorEnd and fade is not set here, so the colour stays fixed. Negative
		/// scale change and acceleration shrink the puffs over their 120 to 130 life.
		/// </summary>
		public static ParticleBoss enemySmoke() {
			return new ParticleBoss() {
				Width = 18,
				Height = 15,
				scaleInitialMin = 0.3f, scaleInitialMax = 0.6f,
				velocityMin = 0, velocityMax = 1.5f, velocityAngleMin=-Math.PI,
				accelerationAngleMin=-Math.PI,accelerationAngleMax=Math.PI,
                accelerationMin=0,accelerationMax=.01f,
                rotationInitialMin=-(float)Math.PI,rotationInitialMax=(float)Math.PI,
                rotationChangeMin=-((float)Math.PI)/18,rotationChangeMax=((float)Math.PI)/18,
                scaleChangeMin=-.003f,scaleChangeMax=-.010f,
                scaleAccelerationMin=-.0001f,scaleAccelerationMax=-.0003f,
				particleLayer = 0.7f,

				colorStart = new Color(35,70,76,255), colorEnd = new Color(35,70,76, 255),

				lifeMin = 120, lifeMax=130,
				spawnsPerSecond = 22,

				spriteSheetPath = new string[] { "test/particles/smokeXML", "test/particles/smokeXML" },
				spriteSheetKey = new string[] { "SMOKE_1", "SMOKE_2" },
				killOnAnimationEnd = false
			};

		}

	}
}
