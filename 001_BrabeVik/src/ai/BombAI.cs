/*
 * Moves a bomb enemy by running the base EnemyAI update and then overwriting the entity's
 * horizontal velocity with the public vx, which starts at zero.
 */
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.objects;
using BrabeVik.objects;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.utils;

namespace BrabeVik.ai {
    public class BombAI : EnemyAI {
        public float vx;
        public BombAI(Color colorState, Color[] colorRange, Enemy entity = null, Path path = null)
            : base(colorState, colorRange, entity, path) {
                vx = 0f;
        }

        public override void Update() {
            base.Update();

            _entity.velocity.X = vx;
        }


    }
}
