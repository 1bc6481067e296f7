/*
 * Sets up a World subclass that publishes its latest instance, a debug font and a one-pixel white
 * render target through static fields. The target is refilled with white whenever its contents are
 * lost.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio;
using DaldeRio.engineCore;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.objects;

namespace DaldeRio.editor
{
    public class Editor : World
    {
        public static Editor instance;
        public static SpriteFont font;
        public static RenderTarget2D pixel;

        public Editor()
        {
            instance = this;
            font = DaldeRio.engineCore.utils.AssetLoader.Load<SpriteFont>("drawDebug", DaldeRio.engineCore.utils.AssetLoader.ContentType.Debug);

            pixel = new RenderTarget2D(GameData.GRAPHICSDEVICE, 1, 1);
            pixel.ContentLost += new EventHandler<EventArgs>(pixel_ContentLost);
            pixel.SetData<Color>(new[] { Color.White });
        }

        /// <summary>
        /// Render target contents can be lost when the graphics device is reset, so the single
        /// white pixel has to be written again.
        /// </summary>
        void pixel_ContentLost(object sender, EventArgs e)
        {
            pixel.SetData<Color>(new[] { Color.White });
        }
    }
}
