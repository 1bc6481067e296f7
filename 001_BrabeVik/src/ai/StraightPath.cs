/*
 * Declares a path type whose constructor accepts an Enemy but keeps no reference to it.
 */
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.core;
using BrabeVik.objects;

namespace BrabeVik.ai
{
    class StraightPath
    {
        public StraightPath(Enemy _actor)
        {

        }
    }
}
