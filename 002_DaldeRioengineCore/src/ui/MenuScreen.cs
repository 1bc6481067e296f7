/*
 * Serves as the base for a menu page. It owns the page's buttons, sliders, decorations, entities
 * and text objects, and registers the navigable ones in a FocusGroup grid. On each update the
 * focus group processes input; when a new element becomes selected, the screen pauses interaction
 * briefly and uses reflection to call a public method named "handle" plus that element's name.
 * onShow resets the buttons and the selection and starts the same pause, while dispose releases
 * the entity lists. Subclasses build their layout with the New helpers after a constructor has
 * created the FocusGroup.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.core;
using dataClasses.levelStructure;



namespace DaldeRio.engineCore.ui
{
    /// <summary>
    /// Base class for menu screens.
    /// Add in buttons, decorations, and manage the focus group.
    /// </summary>
    public class MenuScreen
    {
        /// <summary>
        /// New buttons and decorations copy this content type when they are created, so it must be
        /// changed before calling the helpers.
        /// </summary>
        public AssetLoader.ContentType ContentType = AssetLoader.ContentType.UI;

        /// <summary>
        /// The FocusGroup for grid-based menu navigation
        /// </summary>
        public FocusGroup focusGroup { get { return _fg; }}

        /// <summary>
        /// The backup path for the 'back' button.
        /// </summary>
        public virtual Enum backPath { get { return _backPath; }}

        /// <summary>
        /// The path of the background used by the MenuScreen
        /// </summary>
        public string bg_path{ get { return _bg_path; }}

        /// <summary>
        /// Alternate background key to use to load the BG.
        /// </summary>
        public string bg_key{ get { return _bg_key; }}

        /// <summary>
        /// Checks to see if the screen uses a background
        /// </summary>
        public bool useBG { get { return _useBg;} }

        /// <summary>
        /// Checks to see if the screen uses the current screen snapshot as its background
        /// </summary>
        public bool useSnapshot{ get { return _useSnapshot; }}

        /// <summary>
        /// Checks to see if the screen is the root of its screen stack
        /// </summary>
        public bool root { get { return _root; } }

        /// <summary>
        /// Checks to see if back out of the screen is disabled
        /// </summary>
        public bool disableBack { get { return _disableBack; } }

        /// <summary>
        /// Checks to see if the screen should destroy itself when cleared
        /// </summary>
        public bool disposeOnClear { get { return _disposeOnClear; } }

        /// <summary>
        /// Alpha level for the background
        /// </summary>
        public Color bgAlpha { get { return new Color((int)_bgAlpha, (int)_bgAlpha, (int)_bgAlpha, (int)_bgAlpha); } }

        /// <summary>
        /// Used for createing a delay between button presses
        /// </summary>
        public bool delayInteraction{ get{
                return _delayInteraction;
            }
            // Setting true schedules allowInteraction through FP.alarm after _delay, and that call
            // clears the flag. Setting false clears the flag at once but leaves any alarm already
            // scheduled.
            set {
                _delayInteraction = value;
                if (_delayInteraction) {
                    FP.alarm(_delay, allowInteraction);
                }
            }
        }

        /// <summary>
        /// Returns the name of the currently selected button as string.
        /// </summary>
        public string selected
        {
            get
            {
                // Null when nothing is selected; the name is the enum id text given to NewButton
                // or NewTextButton.
                if (_fg != null && _fg.Selected != null)
                    return _fg.Selected.name;
                return null;
            }
        }

        /// <summary>
        /// Returns the list of buttons in the screen
        /// </summary>
        public List<Button> buttons { get { return _btns; } }

        /// <summary>
        /// The entities used as decoration in the background or whereverz
        /// </summary>
        public List<DecoEntity> deco {get {return _deco;}}

        /// <summary>
        /// The lights contained in the level. They are lighting effects
        /// offset after the main lightmap gets drawn.
        /// </summary>
        public List<LightData> lights { get { return _lights; }}

        /// <summary>
        /// Returns the list of sliders in the screen
        /// </summary>
        public List<Slider> sliders { get { return _sliders; } }

        /// <summary>
        /// Used for misc. entities like OryxCharacters in the background
        /// </summary>
        public List<Entity> entities { get { return _entities; } }

        /// <summary>
        /// Holds text objects instead of using the engine text system
        /// to create custom font effects
        /// </summary>
        public List<TextObject> textObjects { get { return _textObjects; } }

        /// <summary>
        /// The ambient color of the level
        /// </summary>
        public Color ambient
        {
            get { return _ambient; }
        }

        /// <summary>
        /// The light layer of the screen
        /// </summary>
        public int lightLayer
        {
            get { return _lightLayer; }
        }

        /// <summary>
        /// _bgAlpha fills all four channels of bgAlpha, so 255 gives opaque white and 128 gives
        /// Color(128, 128, 128, 128).
        /// </summary>
        protected byte _bgAlpha = 255;
        /// <summary>
        /// The pause handed to FP.alarm whenever delayInteraction is set to true.
        /// </summary>
        protected double _delay = 0.3;

        protected List<Button> _btns = new List<Button>();
        protected List<DecoEntity> _deco = new List<DecoEntity>();
        protected List<LightData> _lights = new List<LightData>();
        protected List<Slider> _sliders = new List<Slider>();
        protected List<Entity> _entities = new List<Entity>();
        protected List<TextObject> _textObjects = new List<TextObject>();

        protected string _pathID;
        protected string _bg_path;
        protected string _bg_key;
        protected bool _useBg;
        protected bool _useSnapshot;
        protected bool _root;
        protected Enum _backPath;
        protected bool _disableBack;
        protected bool _disposeOnClear;
        protected bool _delayInteraction;
        protected Color _ambient;
        protected int _lightLayer;

        /// <summary>
        /// Handlers are invoked with this empty argument array, so every handle method must take no
        /// parameters.
        /// </summary>
        protected object[] _param = new object[] { };

        protected FocusGroup _fg;
        private MethodInfo _info;

        /// <summary>
        /// fyDim alone builds a one-dimensional focus group, and the overloads that take fxDim
        /// build a two-dimensional grid. Overloads given a background path also turn on useBG, and
        /// the bgKey variants store an alternate key.
        /// </summary>
        public MenuScreen(uint fyDim)
        {
            _fg = new FocusGroup(fyDim);
        }

        public MenuScreen(uint fyDim, string bgPath)
        {
            _fg = new FocusGroup(fyDim);
            _useBg = true;
            _bg_path = bgPath;
        }

        public MenuScreen(uint fyDim, string bgPath, string bgKey)
        {
            _fg = new FocusGroup(fyDim);
            _useBg = true;
            _bg_path = bgPath;
            _bg_key = bgKey;
        }

        public MenuScreen(uint fyDim, uint fxDim)
        {
            _fg = new FocusGroup(fyDim, fxDim);
        }

        public MenuScreen(uint fyDim, uint fxDim, string bgPath)
        {
            _fg = new FocusGroup(fyDim, fxDim);
            _useBg = true;
            _bg_path = bgPath;
        }

        public MenuScreen(uint fyDim, uint fxDim, string bgPath, string bgKey)
        {
            _fg = new FocusGroup(fyDim, fxDim);
            _useBg = true;
            _bg_path = bgPath;
            _bg_key = bgKey;
        }

        /// <summary>
        /// Update after the FocusElement objects update
        /// </summary>
        public virtual void update()
        {
            // While the pause is active the focus group isn't updated at all, so this screen does
            // not see input during it.
            if (_delayInteraction)
                return;

            if (_fg != null)
                _fg.update();

            // Comparing with LastSelected makes a handler run once when the selection changes, not
            // on every frame it stays selected. The pause set here also blocks the next selection
            // until the alarm runs.
            if (_fg.Selected != null && _fg.Selected != _fg.LastSelected)
            {
                delayInteraction = true;
                handleSelection();
            }
        }

        public virtual void handleSelection()
        {
            // E.g. a button made with enum id Play is named "Play", so selecting it invokes a
            // public method handlePlay on the subclass; if there is no such method, nothing
            // happens.
            _info = GetType().GetMethod("handle" + selected);
            if (_info != null)
                _info.Invoke(this, _param);
        }

        private void allowInteraction()
        {
            _delayInteraction = false;
        }

        /// <summary>
        /// Called from the UI World
        /// </summary>
        public virtual void onShow(object args = null)
        {
            // Starting the pause on show means input in the first moments after the screen appears
            // is not processed.
            delayInteraction = true;

            foreach (Button button in buttons)
                button.Clear();

            // Buttons are cleared before the focus group resets, so no button keeps a focused or
            // selected flag from an earlier showing.
            _fg.ResetSelected();
        }

        public virtual void onClear() { }

        /// <summary>
        /// Called from the UI World
        /// </summary>
        public virtual void dispose()
        {
            // ToArray copies are walked, so disposing cannot change the lists being iterated.
            // Lights and text objects are not part of this and stay in their lists.
            var entLists = new List<Entity[]>
            {
                _btns.ToArray(),
                _deco.ToArray(),
                _sliders.ToArray(),
                _entities.ToArray()
            };

            foreach (Entity[] set in entLists)
            {
                foreach (Entity ent in set)
                    ent.dispose();
            }

            // Afterwards the screen is empty, and the New helpers must run again to rebuild it.
            _btns.Clear();
            _deco.Clear();
            _sliders.Clear();
            _entities.Clear();

            entLists = null;
        }

        /// <summary>
        /// Use to create buttons for the menu screen.
        /// Uses the screen's knowledge of the focus group object.
        /// </summary>
        protected Button NewButton(float xVal, float yVal, string sheetPath,
            string key, Enum enumId, uint yIndex, uint xIndex = 0, float layer = -1)
        {
            // A button must be registered in the focus group, hence the check.
            if (_fg == null)
                throw new ArgumentException("Instatiate the FocusGroup first!");

            Button btn = new Button(xVal, yVal, sheetPath, key, true);
            btn.ContentType = this.ContentType;
            // The enum id's text becomes the name that handleSelection appends to "handle".
            btn.name = enumId.ToString();
            // A layer of -1 keeps the entity's default layer.
            if (layer != -1)
                btn.layer = layer;
            // Places the button at row yIndex, column xIndex of the navigation grid.
            _fg.AddElementToIndex(btn, yIndex, xIndex);

            _btns.Add(btn);
            return btn;
        }

        /// <summary>
        /// Use to create buttons for the menu screen.
        /// Uses the screen's knowledge of the focus group object.
        /// </summary>
        protected TextButton NewTextButton(float xVal, float yVal, string text, string font,
                Enum enumId, uint yIndex, uint xIndex = 0, float layer = -1)
        {
            if (_fg == null)
                throw new ArgumentException("Instatniate the FocusGroup first!");

            // Works the same as NewButton, but with a text label instead of a sprite sheet.
            TextButton btn = new TextButton(text, font, xVal, yVal);
            btn.ContentType = this.ContentType;
            btn.name = enumId.ToString();
            if (layer != -1)
                btn.layer = layer;
            _fg.AddElementToIndex(btn, yIndex, xIndex);

            _btns.Add(btn);
            return btn;
        }

        /// <summary>
        /// Use to create decorative entities for the menu screen
        /// </summary>
        protected DecoEntity NewDeco(float xVal, float yVal, string path, string key = null, float layer = -1)
        {
            DecoEntity deco = new DecoEntity(xVal, yVal);
            deco.ContentType = this.ContentType;
            // With no path the decoration has no image; with a path but no key a still image is
            // used; otherwise the keyed entry of the sprite sheet is used.
            if (path != null)
            {
                if (key == null)
                    deco.renderObject.useSpriteSheet(SpriteSheet.stillImage(path, this.ContentType));
                else
                    deco.renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet(path, key, this.ContentType));
            }
            if (layer != -1)
                deco.layer = layer;
            deco.renderObject.relative = false;

            _deco.Add(deco);

            return deco;
        }

        /// <summary>
        /// Creates a new slider for the menu screen
        /// </summary>
        protected Slider NewSlider(float xVal, float yVal, uint yIndex, uint xIndex = 0, float layer = -1)
        {
            // Sliders are registered in the focus grid like buttons, so navigation can reach them.
            Slider slider = new Slider(xVal, yVal);

            if (layer != -1)
                slider.layer = layer;

            _sliders.Add(slider);
            _fg.AddElementToIndex(slider, yIndex, xIndex);
            return slider;
        }

        /// <summary>
        /// Creates a new text object for use in the particular screen
        /// </summary>
        protected TextObject NewTextObject(string text, string font, float xVal = 0, float yVal = 0, float layer = -1)
        {
            // Text objects are not placed in the focus group, so they can't be navigated to or
            // selected.
            TextObject textObject = new TextObject(text, font, xVal, yVal);

            if (layer != -1)
                textObject.Layer = layer;

            _textObjects.Add(textObject);
            return textObject;
        }
    }
}
