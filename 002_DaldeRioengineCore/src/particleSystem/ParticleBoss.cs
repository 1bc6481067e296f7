/*
 * Emits particles from random points inside this entity's bounds. It emits them on a timer while
 * spawning is on, or all at once through burst. Each update turns accumulated elapsed time into
 * spawns, then walks the particles array: it recycles particles flagged for removal and updates
 * the rest, and render draws the filled slots. spawn takes a Particle from particleWorld, or from
 * the emitter's own world when that is null, rolls its motion, scale, rotation, life and sprite
 * from the Min/Max field pairs, and stores it in the array, which grows in blocks of 50. When
 * particleWorld is set, added moves the emitter into it, and kill lets the emitter remove itself
 * once its last particle is gone.
 */
using System;
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.utils;

namespace DaldeRio.engineCore.particleSystem 
{
    public class ParticleBoss : Entity
    {
        public int lifeMin = 100;
        public int lifeMax = 100;
        /// <summary>
        /// Each Min/Max pair from here on is a range that spawn fills by linear interpolation with
        /// a random factor in [0, 1). The angle pairs go to Math.Cos and Math.Sin, so they are in
        /// radians.
        /// </summary>
        public float velocityMin;
        public float velocityMax;
        public double velocityAngleMin;
        public double velocityAngleMax;
        public float accelerationMin;
        public float accelerationMax;
        public double accelerationAngleMin;
        public double accelerationAngleMax;
        public float scaleInitialMin = 1.0f;
        public float scaleInitialMax = 1.0f;
        public float scaleChangeMin;
        public float scaleChangeMax;
        public float scaleAccelerationMin;
        public float scaleAccelerationMax;
        public float rotationInitialMin;
        public float rotationInitialMax;
        public float rotationChangeMin;
        public float rotationChangeMax;
        public float rotationAccelerationMin;
        public float rotationAccelerationMax;
        public bool fade;
        public Color colorStart = Color.White;
        public Color colorEnd = Color.White;
        public int fadeTime = 60;
        /// <summary>
        /// These two arrays are paired by index: spawn picks one index below the length of the
        /// shorter array and uses the path and key found there.
        /// </summary>
        public string[] spriteSheetPath;
        public string[] spriteSheetKey;
        public float particleLayer;
        /// <summary>
        /// Set only by start, stop and kill here; while it is true, update spawns on the timer.
        /// </summary>
        public bool spawning
        {
            get;
            protected set;
        }
        /// <summary>
        /// When set, particles are created in this world and added moves the emitter into it; when
        /// null, the emitter's own world is used.
        /// </summary>
        public World particleWorld;
        public bool killOnAnimationEnd;

        /// <summary>
        /// Set by kill and cleared by start; while it is true, update removes the emitter once
        /// numParticles reaches zero.
        /// </summary>
        private bool removeOnEmpty = false;
        private double timeBetweenSpawns = 100f; //in milliseconds
        /// <summary>
        /// Slots for live particles, with null marking a free slot. A particle keeps its slot for
        /// life, and the slot index sets its layer offset in spawn.
        /// </summary>
        private Particle[] particles = new Particle[50];
        /// <summary>
        /// Time accumulated since the last timed spawn, in the same milliseconds as
        /// timeBetweenSpawns.
        /// </summary>
        private double elapsedTime = 0;
        /// <summary>
        /// Only a hint for where spawn starts looking for a free slot; it can point at a filled
        /// slot, which spawn checks for.
        /// </summary>
        private int firstEmptyI = 0;
        private int numParticles = 0;

        /// <summary>
        /// Converts between a rate and the interval in milliseconds: 10 per second is a 100 ms
        /// interval. Setting 0 divides a float by zero, which gives an infinite interval, so timed
        /// spawning never fires.
        /// </summary>
        public float spawnsPerSecond
        {
            get { return Convert.ToSingle(1000 / timeBetweenSpawns); }
            set { timeBetweenSpawns = 1000 / value; }
        }

        public override void update()
        {
            base.update();
            // Reached after kill; the removal is requested here, but the rest of this update still
            // runs.
            if (removeOnEmpty && numParticles <= 0)
            {
                world.remove(this);
            }

            elapsedTime += GameData.elapsedTime;
            // A loop rather than an if, so a long frame catches up: with a 100 ms interval and 250
            // ms accumulated, two particles spawn and 50 ms carries over.
            while (spawning && elapsedTime >= timeBetweenSpawns)
            {
                spawn();
                elapsedTime -= timeBetweenSpawns;
            }

            // Walks the slots from last to first. Each freed slot pulls firstEmptyI down, so the
            // next spawn tries the lowest slot freed here.
            int i = particles.Length;
            while (--i >= 0)
            {
                if (particles[i] != null)
                {
                    if (particles[i].remove)
                    {
                        // The flag is cleared before the particle goes back to world.recycle;
                        // spawn also clears it on every particle it creates.
                        particles[i].remove = false;
                        world.recycle(particles[i]);
                        particles[i] = null;
                        if (i < firstEmptyI)
                        {
                            firstEmptyI = i;
                        }
                        numParticles--;
                    }
                    else
                    {
                        particles[i].update();
                    }
                }
            }
        }

        private void spawn()
        {
            // With neither world set there is nowhere to create a particle from.
            if (particleWorld == null && world == null) return;
            // These two draws serve every random property below, so the properties are correlated.
            // random sets the X position, both angles, scale change, initial rotation and rotation
            // acceleration. random2 sets the Y position, both magnitudes, initial scale, scale
            // acceleration and rotation change.
            double random = Utils.random.NextDouble();
            double random2 = Utils.random.NextDouble();

            //Position ------------
            float PositionX = Convert.ToSingle(left + (random) * this.Width);
            float PositionY = Convert.ToSingle(top + (random2) * this.Height);
            //---------------------


            //Velocity ------------

            double vangle = velocityAngleMin + (random) * (velocityAngleMax - velocityAngleMin);
            double vmag = velocityMin + (random2) * (velocityMax - velocityMin);
            Vector2 velocity = new Vector2();
            // Polar to Cartesian: an angle of π/2 with magnitude 3 gives a velocity of about (0,
            // 3).
            velocity.X = Convert.ToSingle(Math.Cos(vangle) * vmag);
            velocity.Y = Convert.ToSingle(Math.Sin(vangle) * vmag);
            //---------------------

            //Acceleration --------
            double aangle = accelerationAngleMin + (random) * (accelerationAngleMax - accelerationAngleMin);
            double amag = accelerationMin + (random2) * (accelerationMax - accelerationMin);
            Vector2 acceleration = new Vector2();
            acceleration.X = Convert.ToSingle(Math.Cos(aangle) * amag);
            acceleration.Y = Convert.ToSingle(Math.Sin(aangle) * amag);

            //Scale Intital -------
            Vector2 scale = new Vector2();
            // X and Y share one value, so particles always scale uniformly.
            scale.X = scale.Y = scaleInitialMin + Convert.ToSingle(random2 * (scaleInitialMax - scaleInitialMin));

            //Scale Change --------
            Vector2 scaleChange = new Vector2();
            scaleChange.X = scaleChange.Y = scaleChangeMin + Convert.ToSingle(random * (scaleChangeMax - scaleChangeMin));

            //Scale Acceleration --
            Vector2 scaleAcc = new Vector2();
            scaleAcc.X = scaleAcc.Y = scaleAccelerationMin + Convert.ToSingle(random2 * (scaleAccelerationMax - scaleAccelerationMin));

            //Rotation Intial -----
            float rotation = rotationInitialMin + Convert.ToSingle(random * (rotationInitialMax - rotationInitialMin));

            //Rotation Change -----
            float rotationChange = rotationChangeMin + Convert.ToSingle(random2 * (rotationChangeMax - rotationChangeMin));

            //Rotation Acceleration
            float rotationAcc = rotationAccelerationMin + Convert.ToSingle(random * (rotationAccelerationMax - rotationAccelerationMin));

            //Time -----------
            int life = Utils.random.Next(lifeMin, lifeMax);
            //----------------

            Particle particle;

            // The early return above rules out both worlds being null here.
            if (particleWorld != null) particle = particleWorld.create(typeof(Particle)) as Particle;
            else particle = world.create(typeof(Particle)) as Particle;

            particle.remove = false;

            // The hinted slot is tried first, and the search runs only if that slot is filled,
            // starting from it.
            int i = firstEmptyI;
            if (particles[i] != null)
            {
                i = Utils.findArrayIndex(particles, i, z => z == null);
            }
            // -1 means no free slot was found. The array grows by 50 and the particle takes the
            // first new slot: a full 50-slot array becomes 100 and the particle goes to index 50.
            if (i == -1)
            {
                i = particles.Length;
                Array.Resize(ref particles, i + 50);
                particles[i] = particle;
                firstEmptyI = i + 1;
            }
            else
            {
                particles[i] = particle;
                // Moves the hint to the next slot, except at the last index, where it stays put;
                // the next spawn then finds that slot filled and searches.
                firstEmptyI = i < particles.Length - 1 ? i + 1 : i;
            }
            numParticles++;

            particle.X = PositionX;
            particle.Y = PositionY;
            particle.setLife(life);
            // The slot index gives each particle a slightly different depth: slot 3 with
            // particleLayer 0.5 gets 0.49997.
            particle.layer = particleLayer - (i * 0.00001f);
            particle.fade = fade;
            particle.fadeTime = fadeTime;
            particle.colorStart = colorStart;
            particle.colorEnd = colorEnd;
            int r = Utils.random.Next(Math.Min(spriteSheetPath.Length, spriteSheetKey.Length));
            // The sheet is reloaded only when it differs, since a created particle may already
            // carry one.
            if (particle.renderObject.spritesheetPath != spriteSheetPath[r] || particle.renderObject.keyString != spriteSheetKey[r])
            {
                particle.renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet(spriteSheetPath[r], spriteSheetKey[r]));
            }
            particle.renderObject.reset();
            // Counted now for the sheet just set, so killOnAnimation does not compare with the
            // unread count (-1) before the first render, or with a recycled particle's old one.
            particle.totalFrames = particle.renderObject.getAnimationFrames();
            particle.renderObject.color = colorStart;
            particle.renderObject.origin = new Vector2(particle.renderObject.renderRect.Width / 2, particle.renderObject.renderRect.Height / 2);
            particle.Velocity = velocity;
            particle.Acceleration = acceleration;
            particle.renderObject.scale = scale;
            particle.ScaleVelocity = scaleChange;
            particle.ScaleAcceleration = scaleAcc;
            particle.renderObject.rotation = rotation;
            particle.RotationVelocity = rotationChange;
            particle.RotationAcceleration = rotationAcc;
            particle.killOnAnimation = killOnAnimationEnd;
        }

        public override void render()
        {
            // Draws the filled slots in array order; renderParticle skips the null ones.
            Array.ForEach(particles, renderParticle);
        }

        private void renderParticle(Particle p)
        {
            if (p == null) return;
            p.render();
        }

        /// <summary>
        /// Spawns at once, ignoring both the spawning flag and the timer.
        /// </summary>
        public void burst(int count)
        {
            // Runs the loop count times, e.g. burst(3) spawns 3.
            while (count-- > 0)
            {
                spawn();
            }
        }

        /// <summary>
        /// Stops timed spawning and lets update remove the emitter once every particle has been
        /// recycled; start cancels this.
        /// </summary>
        public void kill()
        {
            spawning = false;
            removeOnEmpty = true;
        }

        /// <summary>
        /// Resetting elapsedTime makes the first timed spawn come one full interval after start,
        /// and clearing removeOnEmpty cancels a pending kill.
        /// </summary>
        public void start()
        {
            spawning = true;
            removeOnEmpty = false;
            elapsedTime = 0;
        }

        /// <summary>
        /// Unlike kill, this leaves the emitter in its world, and existing particles keep updating
        /// and rendering.
        /// </summary>
        public void stop()
        {
            spawning = false;
        }

        public override void added()
        {
            base.added();
            // Any particles still held are recycled into the world just joined, and their slots
            // are emptied.
            int i = particles.Length;
            while (--i >= 0)
            {
                if (particles[i] != null)
                {
                    particles[i].remove = false;
                    world.recycle(particles[i]);
                    particles[i] = null;
                }
            }

            elapsedTime = 0;
            // The emitter leaves this world and joins particleWorld, so it lives beside its
            // particles. removed keeps the arrays during this move, because world is not yet
            // particleWorld.
            if (particleWorld != null && world != particleWorld)
            {
                world.remove(this);
                particleWorld.add(this);
            }
        }

        public override void removed()
        {
            // The emitter cannot spawn or update after removal, unless it is only leaving another
            // world for particleWorld (see added).
            if (particleWorld == null || world == particleWorld)
            {
                particles = null;
                spriteSheetPath = null;
                spriteSheetKey = null;
            }
            base.removed();
        }
    }
}
