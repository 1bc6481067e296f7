/*
 * Draws one line of text in a font loaded from the debug content set, as an entity whose X and Y
 * setters also move the drawing position. It has no per-frame logic, and render draws the current
 * text, color, rotation and scale on every call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.objects;



namespace DaldeRio.editor
{
    public class Text : Entity
    {
        public string text = "";
        public Color color = Color.Black;
        public float scale = 1;
        public float rotation = 0f;
        private SpriteFont font;

        private Vector2 position = new Vector2();

        /// <summary>
        /// Overriding X and Y keeps the cached position vector in step with the entity's
        /// coordinates, so render can pass it directly.
        /// </summary>
        public override float X
        {
            get
            {
                return base.X;
            }

            set
            {
                base.X = value;
                position.X = value;
            }
        }

        public override float Y
        {
            get
            {
                return base.Y;
            }

            set
            {
                base.Y = value;
                position.Y = value;
            }
        }

        public Text(float x, float y, string _text = "", string _font = "drawDebug") : base(x, y)
        {
            text = _text;
            position = new Vector2(x, y);
            font = AssetLoader.Load<SpriteFont>(_font, AssetLoader.ContentType.Debug);
        }

        public override void update()
        {

        }

        public override void render()
        {
            // The origin is Vector2.Zero, so rotation and scale pivot on the text's top-left
            // corner; layer depth is 0.
            GameData.SPRITEBATCH.DrawString(
                font, text, position,
                color, rotation,
                Vector2.Zero, scale, SpriteEffects.None, 0
            );
        }
    }
}
