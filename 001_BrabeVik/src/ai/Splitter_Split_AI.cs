/*
 * Drives one half of a split enemy: the constructor zeroes its velocity, and each Update, after
 * the base update, sets horizontal velocity to -1 for the left half or 1 for the right.
 */
using BrabeVik.objects;
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.objects;

namespace BrabeVik.ai
{
    public class Splitter_Split_AI : EnemyAI
    {
        private bool leftSide = true;
        public Splitter_Split_AI(bool LeftSide, Color colorState, Color[] colorRange, Enemy entity = null, Path path = null) : base(colorState, colorRange, entity, path)
        {
            leftSide = LeftSide;
            _entity.velocity.X = _entity.velocity.Y = 0;
        }

        public override void Update()
        {
            base.Update();
            _entity.velocity.X = (leftSide) ? (-1) : (1);
        }
    }
}
