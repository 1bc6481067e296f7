/*
 * Implements a focusable slider: a bar with a handle whose horizontal offset, from 0 to the bar's
 * width, gives a completion fraction. Setting SpritesheetPath loads both sprites and derives the
 * widths and the step size, so it must be set before update runs. While the slider is focused,
 * Left/Right input read through the owning FocusGroup moves the handle, and update recomputes
 * percent from the handle's position.
 */
using System;
using System.Linq;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.mask;
using DaldeRio.engineCore.core;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DaldeRio.engineCore.ui
{
    public class Slider : FocusElement
    {
        public string SpritesheetPath{
            get { return _spritesheetPath; }
            set
            {
                _spritesheetPath = value;
                _bar.useSpriteSheet(SpriteSheet.getSpriteSheet(_spritesheetPath, _barKey, ContentType));
                _handle.useSpriteSheet(SpriteSheet.getSpriteSheet(_spritesheetPath, _handleKey, ContentType));
                _barWidth = _bar.renderRect.Width;
                _handleWidth = _handle.renderRect.Width;
                setHitboxTo(_handle.renderRect);
                // Step is one percent of the distance the handle can travel along the bar, rounded
                // up. Example: bar 200 and handle 20 give ceil(1.8) = 2 pixels per tick.
                _shiftAmt = (int)Math.Ceiling((_barWidth - _handleWidth) * 0.01);
            }
        }

        /// <summary>
        /// The percentage of slider completion. Values range from 0-1, inclusive.
        /// </summary>
        public double percent
        {
            get { return _percent; }
            set
            {
                _percent = value;
                // The handle offset scales with the full bar width, so 0.5 on a 200-wide bar puts
                // the handle at 100.
                _handle.X = (float)(_barWidth * _percent);
            }
        }

        protected string _spritesheetPath;
        protected static string _barKey = "SliderBar";
        protected static string _handleKey = "Slider";
        private RenderObject _bar;
        private RenderObject _handle;
        private double _percent = 0;
        private int _shiftAmt;
        private int _barWidth;
        private int _handleWidth;

        public Slider(float xVal, float yVal) : base(xVal, yVal, Rectangle.Empty)
        {
            _bar = new RenderObject(this);
            _handle = new RenderObject(this);

            // A tiny layer offset keeps the bar and handle at slightly different depths.
            _bar.layerOffset = 0.00000001f;
        }

        public override void update()
        {
            base.update();
            if (!Enabled)
            {
                return;
            }

            if(Focus)
            {
                if(Group.InputCheck(GameInput.Key.Left))
                {
                    // Both directions are tested, so holding Left and Right together leaves the
                    // handle where it was.
                    _handle.X -= _shiftAmt;
                }
                if (Group.InputCheck(GameInput.Key.Right))
                {
                    _handle.X += _shiftAmt;
                }

                // Clamping to 0..bar width keeps the derived percent within 0 to 1.
                if(_handle.X < 0)
                {
                    _handle.X = 0;
                }

                if(_handle.X > _barWidth)
                {
                    _handle.X = _barWidth;
                }
            }

            // Runs every update, even when unfocused, so a value assigned through percent is read
            // back from the handle position.
            _percent = _handle.X / _barWidth;
        }

        public override void render()
        {
            base.render();

            _handle.render();
            _bar.render();
        }


    }
}
