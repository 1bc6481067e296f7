/*
 * An entity that shows a sprite sheet and passes itself to its world's recycle method when its
 * render object's callback fires. Both the constructor and setup leave it inactive, and added
 * switches it on, so it only runs once it is in a world. setup lets an existing instance be given
 * a new position and sheet.
 */
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.mask;
using DaldeRio.engineCore.core;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore.utils;
using device = Microsoft.Xna.Framework.Graphics.GraphicsDevice;
using DaldeRio.engineCore.sound;

namespace DaldeRio.engineCore.objects
{
    public class AnimObject:Entity
    {
        public AnimObject() : base()
        {
        }

        public AnimObject(float xVal, float yVal, SpriteSheet _spritesheet, bool _flipped=false) : base(xVal, yVal)
        {
            renderObject.useSpriteSheet(_spritesheet);
            renderObject.setCallback(animEnded);
            flipped = _flipped;
            active = false;		
        }


        public void setup(float xVal, float yVal, SpriteSheet _spritesheet, bool _flipped=false)
        {
            this.X = xVal;
            this.Y = yVal;
            renderObject.useSpriteSheet(_spritesheet);
            renderObject.setCallback(animEnded);
            flipped = _flipped; 
            active = false;	
        }

        public override void added()
        {
            base.added();
            active = true;
        }

        public void animEnded()
        {
            // This relies on world being set, so the callback must not fire before the object has
            // been added.
            this.world.recycle(this);
        }

    }
}
