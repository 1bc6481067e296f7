/*
 * A stretchable button made of a left cap, a scaled fill, a right cap and a label. setSpriteSheet
 * swaps all three sprites to the keys for the current state (prefix + part + "_" + state) and then
 * lays everything out again. The label goes after the left cap plus padding, and the right cap
 * after the label plus padding on both sides. The fill is scaled to span the gap between the caps,
 * and the hitbox reaches the right cap's far edge.
 */
using DaldeRio.engineCore.ui;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using DaldeRio.engineCore.utils;
using dataClasses;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.core;

namespace BrabeVik.ui.elements {
    public class BasicButton : Button {
        private RenderObject _leftCap;
        private RenderObject _rightCap;
        private RenderObject _fill;
        private TextObject _label;
        private uint _padding;
        private string _keyPrefix = "";

        public BasicButton(float x, float y, string label, uint padding = 0, string path = "ui/UI_GenericButtonsXML", string keyPrefix = "")
            : base(x, y) {
                _spriteStates = true;
                _path = path;
                _keyPrefix = keyPrefix;

                _padding = padding;
                _fill = new RenderObject(this);
                _leftCap = new RenderObject(this);
                _rightCap = new RenderObject(this);

                _fill.useSpriteSheet(SpriteSheet.getSpriteSheet(_path, _keyPrefix + "Fill_UP", ContentType));
                _leftCap.useSpriteSheet(SpriteSheet.getSpriteSheet(_path, _keyPrefix + "Left_UP", ContentType));
                _rightCap.useSpriteSheet(SpriteSheet.getSpriteSheet(_path, _keyPrefix + "Right_UP", ContentType));

                _label = new TextObject(label, "font/Menu_24pt", this, 0, 0, -0.0000001f);
                _fill.layerOffset = 0.0000002f;

                SFX_DOWN = "FX_Menu_buttonConfirm";
                setSpriteSheet();
        }

        protected override void setSpriteSheet() {
            _fill.useSpriteSheet(SpriteSheet.getSpriteSheet(_path, _keyPrefix + "Fill_" + state.ToString(), ContentType));
            _leftCap.useSpriteSheet(SpriteSheet.getSpriteSheet(_path, _keyPrefix + "Left_" + state.ToString(), ContentType));
            _rightCap.useSpriteSheet(SpriteSheet.getSpriteSheet(_path, _keyPrefix + "Right_" + state.ToString(), ContentType));

            _label.X = _leftCap.renderRect.Width + _padding;
            // Centers the label vertically against the left cap's height.
            _label.Y = (_leftCap.renderRect.Height - _label.Height) / 2;

            _rightCap.X = _leftCap.renderRect.Width + _label.Width + (_padding * 2);
            _fill.X = _leftCap.renderRect.Width;
            // Example: with a left cap 20 wide, a label 100 wide and padding 10, the right cap
            // sits at 140. The fill starts at 20 and must cover 120, so a 4-pixel fill gets scale
            // 30.
            _fill.scale.X = (_rightCap.X - _fill.X) / _fill.renderRect.Width;

            // The hitbox width ends at the right cap's far edge; in the example that is 140 plus
            // the cap's width.
            this.setHitbox((int)_rightCap.X + _rightCap.renderRect.Width, _rightCap.renderRect.Height);
        }

        /// <summary>
        /// Parts are drawn after the base; the final stacking comes from layer offsets, with the
        /// fill at +0.0000002 and the label at -0.0000001.
        /// </summary>
        public override void render() {
            base.render();
            _leftCap.render();
            _rightCap.render();
            _fill.render();
            _label.Render();
        }
    }
}
