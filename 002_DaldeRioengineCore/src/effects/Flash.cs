/*
 * Full-screen colour flash. start sets a colour and a per-channel step, update lowers every
 * channel by its step until it reaches zero, and render stretches a single white pixel over a 1280
 * by 720 area tinted with the current colour. stop zeroes the colour, which renders as fully
 * transparent.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DaldeRio.engineCore.effects
{
    public class Flash
    {
        protected float alpha;
        protected byte alphaSubtract;
        protected Color subtract = new Color();
        protected Color color = new Color(0, 0, 0, 0);
        protected Vector2 _point = new Vector2();
        protected Rectangle rect = new Rectangle(0, 0, GameData.bufferWidth, GameData.bufferHeight);

        protected RenderTarget2D _flashPixel;
        protected RenderTarget2D flashPixel
        {
            get 
            { 
                // The 1x1 white texture is created on first use. ContentLost refills it because
                // render target contents are lost when the device is reset.
                if (_flashPixel == null) 
                {
                    _flashPixel = new RenderTarget2D(GameData.GRAPHICSDEVICE, 1, 1);
                    _flashPixel.ContentLost += _flashPixel_ContentLost;
                    _flashPixel.SetData(new Color[] { Color.White });
                }
                return _flashPixel;
            }
        }

        void _flashPixel_ContentLost(object sender, System.EventArgs e)
        {
            _flashPixel.SetData(new Color[] { Color.White }); 
        }

        /// <summary>
        /// Starts the flash effect.
        /// </summary>
        /// <param name="colour">Color of the flash.</param>
        /// <param name="duration">How long the flash lasts (alpha fades to 0).</param>
        public void start(Color colour, float duration = 0.5f)
        {
            stop();
            color = colour;
            // Each step is the channel divided by 60 * duration, truncated; for example, alpha 255
            // over 0.5 gives 8 and reaches 0 after 32 updates. A step that truncates to 0 leaves
            // that channel unchanged until stop.
            subtract.R = (byte)(color.R / (60 * duration));
            subtract.G = (byte)(color.G / (60 * duration));
            subtract.B = (byte)(color.B / (60 * duration));
            subtract.A = (byte)(color.A / (60 * duration));
        }

        /// <summary>
        /// Prematurely ends the flash.
        /// </summary>
        public void stop()
        {
            color.R = 0;
            color.G = 0;
            color.B = 0;
            color.A = 0;
        }

        public void update()
        {
            // Clamps at zero instead of letting the byte wrap around.
            color.R = (color.R >= subtract.R) ? (byte)(color.R - subtract.R) : (byte)0;
            color.G = (color.G >= subtract.G) ? (byte)(color.G - subtract.G) : (byte)0;
            color.B = (color.B >= subtract.B) ? (byte)(color.B - subtract.B) : (byte)0;
            color.A = (color.A >= subtract.A) ? (byte)(color.A - subtract.A) : (byte)0;
        }

        public void render()
        {
            GameData.SPRITEBATCH.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, null, null);

            GameData.SPRITEBATCH.Draw(flashPixel, rect, flashPixel.Bounds, color);

            GameData.SPRITEBATCH.End();
		}

    }
}
