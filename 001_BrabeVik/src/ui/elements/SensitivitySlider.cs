/*
 * A Slider labeled for reticle sensitivity, with "Slow" and "Fast" captions and arrow sprites
 * placed at offsets relative to the slider. Each update sets each arrow to Inactive when percent
 * sits exactly at that arrow's end and to Active otherwise. The text always renders; the arrows
 * render only while the slider has focus.
 */
using Microsoft.Xna.Framework.Input;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.objects;
using Microsoft.Xna.Framework.Graphics;

namespace BrabeVik.ui.elements {
    public class SensitivitySlider : Slider {
        private TextObject _label;
        private TextObject _slow;
        private TextObject _fast;
        private RenderObject _leftArrow;
        private RenderObject _rightArrow;

        public SensitivitySlider()
            : base(0, 0) {
            SpritesheetPath = "ui/UI_PrimaryXML";

            _label = new TextObject("Reticle Sensitivity", "font/Menu_14pt", this, -45, -35);
            _slow = new TextObject("Slow", "font/Menu_12pt", this, -45, -10);
            _fast = new TextObject("Fast", "font/Menu_12pt", this, 84, -10);

            _leftArrow = new RenderObject(this) { X = -95, Y = -48 };
            _leftArrow.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "LeftArrow_Active", ContentType));

            _rightArrow = new RenderObject(this) { X = 135, Y = -48 };
            _rightArrow.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "RightArrow_Active", ContentType));
        }

        public override void update() {
            base.update();

            // Exact equality is used: a percent of 0.001 still shows the left arrow as active.
            if (percent == 0)
                _leftArrow.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "LeftArrow_Inactive", ContentType));
            else
                _leftArrow.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "LeftArrow_Active", ContentType));

            // Likewise, only exactly 1 greys out the right arrow.
            if (percent == 1)
                _rightArrow.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "RightArrow_Inactive", ContentType));
            else
                _rightArrow.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "RightArrow_Active", ContentType));
        }

        public override void render() {
            base.render();
            _label.Render();
            _slow.Render();
            _fast.Render();

            // Without focus the arrows are hidden, but the update still reloads their sprite every
            // frame.
            if (Focus) {
                _leftArrow.render();
                _rightArrow.render();
            }
        }
    }
}
