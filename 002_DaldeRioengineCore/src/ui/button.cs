/*
 * Drives a FocusElement through the UP, SELECTED, DOWN and DISABLED states, chosen on every update
 * from its enabled, focus and selected flags. Assigning currentState does the work of a change. It
 * swaps to the state's sprite sheet, calls a public method named handle plus the state name if the
 * runtime type has one, and plays the sound held in the matching SFX_ property. Subclasses hook in
 * by declaring such methods or properties, or by overriding setSpriteSheet.
 */
using System;
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.sound;
using System.Reflection;

namespace DaldeRio.engineCore.ui
{
    public class Button : FocusElement
    {
        public enum ButtonState { UP, SELECTED, DOWN, DISABLED };
        #region SoundMembers
        public string SFX_DOWN { get; set; }
        public string SFX_SELECTED{ get; set; }
        public string SFX_UP { get; set; }
        #endregion
        protected bool _spriteStates;
        protected string _path;
        protected string _key;

        /// <summary>
        /// Holds the state from before the latest assignment; after a repeated assignment it equals
        /// state.
        /// </summary>
        protected ButtonState last_state;
        protected ButtonState state;

        private MethodInfo _stateMethod;
        private PropertyInfo _sfxProperty;

        public ButtonState currentState
        {
            get { return state; }
            set
            {
                last_state = state;
                // Repeated assignments stop here, so setting the same state on every frame only
                // updates last_state.
                if (state == value) return;
                state = value;
                setSpriteSheet();
                // Looked up by name on the runtime type, for example handleDOWN. Only public
                // methods are found, and they are called with no arguments.
                _stateMethod = this.GetType().GetMethod("handle" + state);
                if (_stateMethod != null) _stateMethod.Invoke(this, null);
                if (last_state != currentState)
                {
                    // Resolves to SFX_DOWN, SFX_SELECTED or SFX_UP, and an empty string means no
                    // sound. There is no SFX_DISABLED here, so that state plays nothing unless a
                    // subclass adds one.
                    _sfxProperty = this.GetType().GetProperty("SFX_" + state);
                    if (_sfxProperty != null)
                    {
                        if ((String)_sfxProperty.GetValue(this, null) != "")
                        {
                            SoundManager.playSound((String)_sfxProperty.GetValue(this, null));
                        }
                    }
                }
            }
        }

        protected virtual void setSpriteSheet()
        {
            if (_spriteStates)
            {
                // The key is the state name, an underscore, then the key: the key play in the DOWN
                // state loads DOWN_play.
                renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet(_path, state + "_" + _key, ContentType));
            }
        }

        public bool spriteStates
        {
            get { return _spriteStates; }
            set { _spriteStates = value; }
        }

        public string spritesheetPath
        {
            get { return _path; }
        }

        public string spritesheetKey
        {
            get { return _key; }
        }

        public bool selected
        {
            // True only while pressed (DOWN), not while merely focused.
            get { return currentState == ButtonState.DOWN; }
        }

        public Button( float xVal, float yVal) : base(xVal, yVal, Rectangle.Empty)
        {
            spriteStates = false;
            Initialize();
        }

        virtual public void SetGraphics(string spriteSheet, string key)
        {
            _path = spriteSheet;
            _key = key;
            if (spriteStates)
            {
                setSpriteSheet();
            }
        }

        public Button(float xVal, float yVal, string sheetPath, string key, bool states = true) : base(xVal, yVal, Rectangle.Empty)
        {
            _path = sheetPath;
            _key = key;
            spriteStates = states;
            Initialize();
            // The hitbox takes the sprite's size when the sheet has loaded a texture.
            if (renderObject.hasTexture)
            {
                setHitbox(renderObject.renderRect.Width, renderObject.renderRect.Height, 0, 0);
            }
        }

        public Button(float xVal, float yVal, string sheetPath, string key, Rectangle hitbox, bool states = true) : base(xVal, yVal, hitbox)
        {
            _path = sheetPath;
            _key = key;
            spriteStates = states;
            Initialize();
        }

        void Initialize()
        {
            // state already starts as UP, the enum's default, so this only sets last_state and no
            // handler or sound fires. That is why the sheet is applied explicitly below.
            currentState = ButtonState.UP;
            
            if (spriteStates)
            {
                setSpriteSheet();
            }

            // Empty strings keep the setter from playing any sound until the owner assigns one.
            SFX_DOWN = "";
            SFX_SELECTED = "";
            SFX_UP = "";
        }

        public override void Clear()
        {
            base.Clear();
            currentState = ButtonState.UP;
        }

        public override void update()
        {
            base.update();
            // Disabled takes precedence over focus; with focus, Selected decides between DOWN and
            // SELECTED.
            if (Enabled)
            {
                if (Focus)
                {
                    if (Selected)
                    {
                        currentState = ButtonState.DOWN;
                    }
                    else
                    {
                        currentState = ButtonState.SELECTED;
                    }
                }
                else
                {
                    currentState = ButtonState.UP;
                }
            }
            else
            {
                currentState = ButtonState.DISABLED;
            }
        }
    }
}
