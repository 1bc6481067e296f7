/*
 * A clickable editor entity that draws a texture, sizes its hitbox to that texture and invokes a
 * parameterless callback when the left mouse button clicks inside it. Construction picks the
 * graphic and hitbox, and each update polls the mouse before running the base entity update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.mask;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.utils;

namespace BrabeVik.editor
{
    internal class SloppyButton : Entity
    {
        Texture2D defaultButton;
        public basicDelegate callback;

        public delegate void basicDelegate();
        
        /// <summary>
        /// A null graphic falls back to the default button texture, and the hitbox takes that
        /// texture's width and height at offset 0,0.
        /// </summary>
        public SloppyButton(basicDelegate Callback, Texture2D graphic = null, float x = 0, float y = 0)
            :base(x, y)
        {
            if (defaultButton == null)
            {
                defaultButton = AssetLoader.Load<Texture2D>("editor/basicButton_32", AssetLoader.ContentType.Default);
            }

            if (graphic == null)
            {
                graphic = defaultButton;
            }

            layer = 0.5f;
            renderObject.useStill(graphic);
            setHitbox(graphic.Width, graphic.Height, 0, 0);
            callback = Callback;
        }

        public override void update()
        {
            if (callback != null && GameInput.mouseLeftClick)
            {
                if (collidePoint(X, Y, GameInput.mouseX, GameInput.mouseY))
                {
                    callback();
                }
            }
            base.update();
        }
    }
}
