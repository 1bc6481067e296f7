/*
 * A World whose update does nothing and skips base.update, so World's per-frame logic is not run
 * for it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.mask;
using DaldeRio.engineCore.objects;

namespace DaldeRio.engineCore.core
{
    class DecoWorld : World
    {
        public DecoWorld() : base() { }

        public override void update()
        {
            
        }
    }
}
