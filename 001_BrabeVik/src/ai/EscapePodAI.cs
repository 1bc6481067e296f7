/*
 * Drives an enemy that falls straight down at its Velocity until its bottom edge comes within 100
 * units above GameData.playerHitY, then switches to rising mode with its trail running.
 */
using Microsoft.Xna.Framework;
using DaldeRio.engineCore;
using DaldeRio.engineCore.sound;
using BrabeVik.objects;

namespace BrabeVik.ai
{
    class EscapePodAI : EnemyAI
    {
        private bool rising;

        public EscapePodAI(Color colorState, Color[] colorRange, EntityBase entity = null, Path path = null)
            :base(colorState, colorRange, entity, path)
        {
            HitValue = 5000;
            this.Path = null;
        }

        public override void Update()
        {
            base.Update();

            if (_entity == null) return;

            _entity.velocity.X = 0;

            if (rising)
            {
                _entity.velocity.Y = -(float)Velocity;
            }
            else
            {
                (_entity as Enemy).trail.stop();
                _entity.velocity.Y = (float)Velocity;
            }

            if (_entity.bottom > GameData.playerHitY - 100)
            {
                // On the first frame past the threshold rising is still false, so Velocity is
                // zeroed once; later frames only restart the trail.
                if (!rising)
                    Velocity = 0;

                (_entity as Enemy).trail.start();

                rising = true;
            }
        }
    }
}
