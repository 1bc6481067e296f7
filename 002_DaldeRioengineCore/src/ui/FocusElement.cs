/*
 * Serves as the base for selectable UI entities, tracking mouse hover, group focus and selection
 * each frame. An element reacts only while it is visible, enabled and focused. A click on it, or
 * the UI select input, then marks it selected and calls DoSelect, after which a delay blocks
 * further DoSelect calls until an alarm ends it. Subclasses override DoSelect for their action and
 * Clear to reset extra state.
 */
using DaldeRio.engineCore;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.utils;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;



namespace DaldeRio.engineCore.ui
{
    /// <summary>
    /// Base class for UI selectable elements
    /// </summary>
    public class FocusElement : Entity
    {
        private bool _enabled;
        private bool _mouseFocus;
        private bool _focus;
        private bool _selectable; //meaning it handles the mouse click when pressing on itself directly (causing an out-of-order mess), or if it collapsed with another ui entities
        private bool _selected;

        private bool _delay; //used to repeated focus events from infintiely happening
        /// <summary>
        /// Length of the pause handed to FP.alarm after each selection.
        /// </summary>
        private float _delayInterval = 0.3f;

        private FocusGroup _group;

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public bool MouseFocus { get { return _mouseFocus; } }
        public bool Selectable { get { return _selectable; } }
        public bool Selected { get { return _selected; } }

        public bool Focus
        {
            get { return _focus; }
            set { _focus = value; }
        }

        public FocusGroup Group
        {
            get { return _group; }
            set { _group = value; }
        }

        /// <summary>
        /// The hitbox rectangle's width, height, X and Y are passed to setHitbox in that order;
        /// elements start enabled with UI content.
        /// </summary>
        public FocusElement(float xVal, float yVal, Rectangle hitbox)
        {
            X = xVal;
            Y = yVal;
            this.ContentType = AssetLoader.ContentType.UI;
            renderObject.relative = false;
            setHitbox(hitbox.Width, hitbox.Height, hitbox.X, hitbox.Y);
            Enabled = true;
        }

        /// <summary>
        /// Resets the element to not selected and not focused
        /// </summary>
        public virtual void Clear()
        {
            _focus = false;
            _selected = false;
        }

        public override void update()
        {
            base.update();

            // Hidden elements skip all handling and keep their flags as they were.
            if (!Visible) return;

            if (Enabled) //not disabled
            {
                // Mouse focus is recomputed every frame from the mouse position against the hitbox
                // placed at X, Y.
                if (collidePoint(X, Y, GameInput.mouseX, GameInput.mouseY)) //on mousefocus
                    _mouseFocus = true;
                else
                    _mouseFocus = false;

                // Without focus, selection is not checked and any pending delay is dropped at
                // once, so the element can be selected again as soon as focus returns.
                if (_focus) //with UI focus
                {
                    // _selectable stays false within this class, so a left click over the element
                    // selects it, and the select input works even when the mouse is elsewhere.
                    if ((!_selectable && _mouseFocus && GameInput.mouseLeftClick) || UIWorld.SelectPressed())
                    {
                        _selected = true;

                        // DoSelect runs only when no delay is pending; each frame the input reads
                        // as pressed, _selected stays true and another EndDelay alarm is
                        // scheduled.
                        if (!_delay)
                            DoSelect();

                        _delay = true;
                        FP.alarm(_delayInterval, EndDelay);
                    }

                    else if (!_delay)
                        _selected = false;
                }
                else
                    _delay = false;
            }
            else
            {
                // A disabled element loses both mouse focus and group focus, so re-enabling it
                // needs focus to be given again.
                _mouseFocus = false;
                _focus = false;
            }
        }

        private void EndDelay()
        {
            _delay = false;
        }

        /// <summary>
        /// Empty in this class; subclasses put their action here.
        /// </summary>
        protected virtual void DoSelect() { }
    }
}
