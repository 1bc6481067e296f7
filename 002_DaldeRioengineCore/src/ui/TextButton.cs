/*
 * Shows a text label as a button whose colour follows the button state. The label is a TextObject
 * parented to the button at offset (0, 0), so it moves with the button. update lets Button choose
 * the state first, then copies the matching colour from _stateColor, and render draws the button
 * before the label.
 */
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.objects;

namespace DaldeRio.engineCore.ui
{
	public class TextButton : Button
    {
        protected string _text;
        protected TextObject _label;

        /// <summary>
        /// Indexed by ButtonState cast to int, so the order must match the enum: UP is white,
        /// SELECTED aqua, DOWN black and DISABLED gray.
        /// </summary>
        protected Color[] _stateColor = { Color.White, Color.Aqua, Color.Black, Color.Gray };
        public Color Color_Up
        {
            get { return _stateColor[(int)ButtonState.UP]; }
            set { _stateColor[(int)ButtonState.UP] = value; }
        }
        public Color Color_Selected
        {
            get { return _stateColor[(int)ButtonState.SELECTED]; }
            set { _stateColor[(int)ButtonState.SELECTED] = value; }
        }
        public Color Color_Down
        {
            get { return _stateColor[(int)ButtonState.DOWN]; }
            set { _stateColor[(int)ButtonState.DOWN] = value; }
        }
        public Color Color_Disabled
        {
            get { return _stateColor[(int)ButtonState.DISABLED]; }
            set { _stateColor[(int)ButtonState.DISABLED] = value; }
        }

        public string Font
        {
            get { return _label.Font; }
            // A new font changes the measured text size, so the hitbox is resized to fit the
            // label.
            set { _label.Font = value; setHitbox((int)_label.Width, (int)_label.Height, 0, 0); }
        }

        public TextButton(string text, string font, float x, float y)
            : base(x, y)
        {
            ContentType = AssetLoader.ContentType.UI;

            _label = new TextObject(text, font, this, 0, 0);
        }

        public override void update()
        {
            base.update();
            // Runs after base.update, so the colour matches the state chosen this frame.
            _label.Color = _stateColor[(int)currentState];
        }

        public override void render()
        {
            base.render();
            _label.Render();
        }
    }
}
