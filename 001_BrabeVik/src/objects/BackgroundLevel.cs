/*
 * Runs one parallax background layer as its own World: it shows a sprite, places turrets at given
 * points, spawns random enemies and advances at a fraction of the frame rate set by a time scale.
 * begin builds the contents, adding smoke emitters and a pre-simulated warm-up for the BACKGROUND2
 * sky layer; end clears everything.
 */
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.particleSystem;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore;
using BrabeVik.effects;
using System;
using Microsoft.Xna.Framework;

namespace BrabeVik.objects
{
    public class BackgroundLevel : World
    {
        private float updateTime;
        private bool UseEnemies = true;
        private Color spawnColor;
        private float SpawnScale;
        private float TimeScale;
        private SpriteSheet background;
        private Point[] TurretLocations;

        private bool FINAL_BACK;

        public BackgroundLevel(Color layerColor, float scale, float timeScale, SpriteSheet Background, bool useEnemies = true, Point[] turretLocations = null)
        {
            this.spawnColor = layerColor;
            this.SpawnScale = scale;
            this.TimeScale = timeScale;
            this.background = Background;
            this.TurretLocations = turretLocations;
            this.UseEnemies = useEnemies;
        }

        public override void begin()
        {
            if (background != null)
            {
                // Only the BACKGROUND2 sky sheet counts as the final backdrop, which gets smoke
                // and no random enemies.
                if (background.Path == "backgrounds/BACKGROUND2" && background.Key == "BACKGROUND_SKY")
                {
                    FINAL_BACK = true;

                    ParticleBoss smoke2 = ParticleDatabase.FINALSTAGE_backgroundSmokeEffect();
                    smoke2.X = 750;
                    smoke2.Y = 700;

                    smoke2.start();
                    add(smoke2);

                    ParticleBoss smoke3 = ParticleDatabase.FINALSTAGE_backgroundSmokeEffect();
                    smoke3.X = 1100;
                    smoke3.Y = 680;

                    // The second emitter is a larger, faster variant of the first with a fixed 300
                    // lifetime and its direction turned by pi/8.
                    smoke3.scaleInitialMin = smoke3.scaleInitialMin * 3;
                    smoke3.scaleInitialMax = smoke3.scaleInitialMax * 3;
                    smoke3.velocityAngleMin = smoke3.velocityAngleMin + Math.PI / 8;
                    smoke3.velocityAngleMax = smoke3.velocityAngleMax + Math.PI / 8;
                    smoke3.velocityMin = smoke3.velocityMin * 3;
                    smoke3.velocityMax = smoke3.velocityMax * 3;
                    smoke3.particleLayer = 0.2f;
                    smoke3.lifeMin = 300;
                    smoke3.lifeMax = 300;

                    smoke3.start();
                    add(smoke3);
                }

                Entity graphical = new Entity();
                graphical.ContentType = AssetLoader.ContentType.Default;
                graphical.renderObject.useSpriteSheet(background);
                graphical.layer = 1f;
                add(graphical);
            }
            
            if (TurretLocations != null)
            {
                foreach (Point p in TurretLocations)
                {
                    add(new BackgroundTurret(spawnColor, SpawnScale, p.X, p.Y));
                }
            }

            if (FINAL_BACK)
            {
                // Simulates 20 seconds before the layer is first shown. At 16.67 ms per frame and
                // the 0.25 time scale given to this layer in Engine.DoGameMode, that is about 1200
                // passes and about 300 real world updates.
                virtualRun(1000 * 20);
            }

            base.begin();
        }

        public void virtualRun(double runTime)
        {
            // Continues while the remainder is zero or above, so it can run one pass past the
            // requested time.
            while (runTime >= 0)
            {
                runTime -= GameData.elapsedTime;
                preUpdate();
                this.update();
            }
        }

        public override void end()
        {
            CLEARALL();
            base.end();
        }

        public override void update()
        {
            // Fractional accumulator: with TimeScale 0.4 the sums go 0.4, 0.8, 1.2 (one update,
            // 0.2 left), so two of every five frames update; a scale of 0 never updates.
            updateTime += TimeScale;
            while (updateTime >= 1)
            {
                updateTime--;

                base.update();

                // A 1% chance per world update to spawn an enemy 90 pixels above the top, at a
                // random X from -80 up to one less than the buffer width.
                if (UseEnemies && FP.random.NextDouble() < 0.01 && !FINAL_BACK)
                {
                    add(new BackgroundEnemy(spawnColor, SpawnScale, FP.random.Next(-80, GameData.bufferWidth), -90f));
                }
            }
        }

    }
}
