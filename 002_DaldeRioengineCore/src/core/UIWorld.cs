/*
 * Runs a menu system inside a World: screens are looked up by enum key, built by reflection on
 * first request, cached and shown one at a time. ShowScreen tears down the current screen,
 * optionally disposing it, and keeps one step of back history. It then adds the new screen's
 * snapshot backdrop, decorations, buttons, sliders, entities, text and optional background image
 * before calling its onShow. Each update forwards to the current screen and turns a back-key press
 * into a move to the screen's backPath or the previous screen. The static key checks read the most
 * recently constructed instance, which must have a current screen once its key sets are assigned.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.ui;

using dataClasses.levelStructure;

namespace DaldeRio.engineCore.core
{
    public class UIWorld : World
    {
        /// <summary>
        /// Set by each constructor, so BackPressed and SelectPressed always read the most recently
        /// created UIWorld.
        /// </summary>
        static private UIWorld _instance;
        Entity bg;
        Entity mask;
        Entity snapshot_bg;

        protected int snapshotLayer = 1;
        protected int backgroundLayer = 1;
        protected int lightsLayer_A = -300000;
        protected int lightsLayer_B = -300001;
        /// <summary>
        /// Applied to both axes of the snapshot backdrop in drawScreen.
        /// </summary>
        static public float snapshotScale = 4f;

        bool showOverlay = false;
        bool initialized;
        /// <summary>
        /// A null value marks a disposed screen; RetrieveScreen rebuilds it on the next request for
        /// that key.
        /// </summary>
        Dictionary<Enum, MenuScreen> _menuScreens = new Dictionary<Enum, MenuScreen>();

        private MenuScreen _nextScreen;
        private MenuScreen _currentScreen;
        public MenuScreen currentScreen
        {
            get { return _currentScreen; }
        }

        /// <summary>
        /// Arguments from the last ShowScreen, passed to onShow and reused by ShowLast.
        /// </summary>
        private object _args;

        private List<LightData> lights = new List<LightData>();
        /// <summary>
        /// Loop counters shared by the loops in addScreen.
        /// </summary>
        int index;
        int length;

        /// <summary>
        /// Assigned by subclasses; with a null root, initialize shows nothing.
        /// </summary>
        protected Enum _rootScr, _pauseScr;
        private Enum _prevScr;
        private Enum _curScr;

        /// <summary>
        /// Keys checked by BackPressed and SelectPressed; a null array makes the matching check
        /// return false.
        /// </summary>
        protected GameInput.Key[] back;
        protected GameInput.Key[] select;


        /// <summary>
        /// bg and snapshot_bg are drawn without camera offset and reused by every screen.
        /// </summary>
        public UIWorld()
        {
            _instance = this;
            bg =new Entity();
            bg.renderObject.relative = false;

            snapshot_bg = new Entity();
            snapshot_bg.renderObject.relative = false;
        }

        /// <summary>
        /// Stops any screen shake and shows the root only on the first begin; later begins keep
        /// whatever screen is current.
        /// </summary>
        public override void begin()
        {
            base.begin();
            Utils.quake.stop();
            if (!initialized) initialize();
        }
        public virtual void initialize()
        {
            if (_rootScr != null) Root();
            initialized = true;
        }
        /// <summary>
        /// Notifies the current screen, empties the world and unloads all UI content, but leaves
        /// _currentScreen set.
        /// </summary>
        public virtual void clear()
        {
            if (_currentScreen != null) _currentScreen.onClear();

            clearScreen();

            AssetLoader.Unload(AssetLoader.ContentType.UI);
        }

        /// <summary>
        /// A null key, or one RetrieveScreen cannot resolve, leaves the current screen showing.
        /// With useSnapshot, EngineCore.doSnapshot runs before anything is removed.
        /// </summary>
        public virtual void ShowScreen(Enum screen, object args = null, bool useSnapshot = false)
        {
            if (screen == null) { return; }


            _nextScreen = RetrieveScreen(screen);
            if (_nextScreen == null) { return; }
            
            
            if (useSnapshot)
            {
                EngineCore.doSnapshot();
            }

            clearScreen();
            if (_currentScreen != null)
            {
                _currentScreen.onClear();
                if (_currentScreen.disposeOnClear)
                {
                    DisposeScreen(_curScr);
                    // Showing the same screen again takes a fresh instance of it.
                    if (_nextScreen == _currentScreen) _nextScreen = RetrieveScreen(screen);
                }
            }
                
            removeAll();
            updateLists();
            
            _currentScreen = _nextScreen;
            _nextScreen = null;
            _args = args;

            // Back history holds one step: _prevScr becomes the screen being left, while going
            // back to it or to a root screen clears it so back goes nowhere.
            if (screen.Equals(_prevScr))
            {
                _prevScr = null;
            }
            else
            {
                // Example: showing A, then B, leaves _prevScr as A; showing A again matches
                // _prevScr and clears it.
                _prevScr = _curScr;
            }
            _curScr = screen;

            if (_currentScreen.root)
            {
                _prevScr = null;
            }

            // drawScreen prepares snapshot_bg before addScreen decides whether to add it.
            drawScreen();
            addScreen();

            updateLists();
        }

        public void AddScreen(Enum screen, MenuScreen menuscreen)
        {
            _menuScreens.Add(screen, menuscreen);
        }

        /// <summary>
        /// Returns the cached screen, or creates one with the parameterless constructor of the type
        /// from GetScreenType and caches it. Returns null, after a console message, when no type is
        /// found.
        /// </summary>
        public MenuScreen RetrieveScreen(Enum screen)
        {
            MenuScreen scr;

            _menuScreens.TryGetValue(screen, out scr);
            if (scr == null)
            {
                var type = GetScreenType(screen);

                if (type == null)
                {
                    Console.WriteLine("No defined class for {0}!", screen.ToString());
                    return null;
                }

                _menuScreens[screen] = (MenuScreen)Activator.CreateInstance(type);
            }
            _menuScreens.TryGetValue(screen, out scr);

            if (scr == null)
            {
                Console.WriteLine("Error retrieving new instance of {0}!", screen.ToString());
                return null;
            }
            return scr;
        }
        /// <summary>
        /// By default the enum value's name is used as the type name, so it must resolve through
        /// Type.GetType; subclasses can map keys differently.
        /// </summary>
        protected virtual Type GetScreenType(Enum screen)
        {
            return Type.GetType(screen.ToString());
        }

        /// <summary>
        /// Keeps the key but with a null value so the next request builds a new instance. The key
        /// must already be present, since the indexer throws otherwise.
        /// </summary>
        protected void DisposeScreen(Enum screen)
        {
            if (_menuScreens[screen] == null) { return; }

            _menuScreens[screen].dispose();
            _menuScreens[screen] = null;
        }

        /// <summary>
        /// With no history (_prevScr null), ShowScreen returns at once and nothing changes.
        /// </summary>
        public void ShowLast()
        {
            ShowScreen(_prevScr, _args, false);
        }
        public virtual void ShowPause()
        {
            ShowScreen(_pauseScr);
        }
        public void Root()
        {
            ShowScreen(_rootScr);
        }


        /// <summary>
        /// If no snapshot exists yet, it takes one, then sets the snapshot as render target and
        /// clears it to black, so the backdrop is plain black.
        /// </summary>
        private void drawScreen()
        {
            Console.WriteLine("UIWorld drawScreen");
            if (_currentScreen.useSnapshot)
            {
                if (EngineCore.snapshot == null)
                {
                    EngineCore.doSnapshot();
                    GameData.GRAPHICSDEVICE.SetRenderTarget(EngineCore.snapshot);
                    GameData.GRAPHICSDEVICE.Clear(Color.Black);
                }
                snapshot_bg.renderObject.useStill(EngineCore.snapshot);
                snapshot_bg.renderObject.scale = new Vector2(UIWorld.snapshotScale, UIWorld.snapshotScale);
                snapshot_bg.layer = snapshotLayer;
            }
        }
        /// <summary>
        /// The snapshot backdrop is added only when a snapshot exists, then the shared bg and each
        /// of the screen's lists. Lights go into this world's own list rather than being added as
        /// entities.
        /// </summary>
        private void addScreen()
        {
            if (_currentScreen == null) { return; }

            
            if (_currentScreen.useSnapshot && EngineCore.snapshot != null)
            {
                add(snapshot_bg);
            }
            add(bg);
            
            index = 0;
            length = _currentScreen.deco.Count;
            while (index < length)
            {
                add(_currentScreen.deco[index]);
                index++;
            }

            index = 0;
            length = _currentScreen.buttons.Count;
            while (index < length)
            {
                add(_currentScreen.buttons[index]);
                index++;
            }

            index = 0;
            length = _currentScreen.lights.Count;
            while (index < length)
            {
                lights.Add(_currentScreen.lights[index]);
                index++;
            }

            index = 0;
            length = _currentScreen.sliders.Count;
            while (index < length)
            {
                add(_currentScreen.sliders[index]);
                index++;
            }

            index = 0;
            length = _currentScreen.entities.Count;
            while (index < length)
            {
                add(_currentScreen.entities[index]);
                index++;
            }

            index = 0;
            length = _currentScreen.textObjects.Count;
            while (index < length)
            {
                add(_currentScreen.textObjects[index]);
                index++;
            }
            
            // A fresh entity each time: a keyed sheet when bg_key is set, otherwise a single still
            // image, tinted by bgAlpha.
            if (_currentScreen.useBG) {
                Entity be = new Entity();
                if (_currentScreen.bg_key != null)
                {
                    be.renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet(_currentScreen.bg_path, _currentScreen.bg_key, _currentScreen.ContentType));
                }
                else
                {
                    be.renderObject.useSpriteSheet(SpriteSheet.stillImage(_currentScreen.bg_path, _currentScreen.ContentType));
                }
                be.layer = backgroundLayer;
                be.renderObject.color = _currentScreen.bgAlpha;
                add(be);
            }

            // Runs after all of the screen's entities are in the world.
            _currentScreen.onShow(_args);


        }

        public void clearScreen() {
            removeAll();
            lights.Clear();
            // bg loses its sprite sheet on every clear, so a screen has to set it again if it
            // needs one.
            bg.renderObject.useSpriteSheet(null);
        }

        public override void update()
        {
            base.update();
            if (_currentScreen != null)
            {
                _currentScreen.update();
            
                // backPath takes priority over history, and return ends the update right after
                // switching. Going back to _prevScr clears the history, so a second back press
                // does nothing unless the screen sets backPath.
                if (!_currentScreen.disableBack && UIWorld.BackPressed())
                {
                    if (_currentScreen.backPath != null)
                    {
                        ShowScreen(_currentScreen.backPath);
                        return;
                    }
                    if (_prevScr != null)
                    {
                        ShowScreen(_prevScr);
                    }
                }
            }
            
        }

        /// <summary>
        /// True when any key in back is pressed according to the current screen's focus group.
        /// </summary>
        public static bool BackPressed()
        {

            if (_instance.back == null) { return false; }
            foreach(GameInput.Key key in _instance.back)
            {
                if (_instance.currentScreen.focusGroup.InputPressed(key))
                {
                    return true;
                }
            }
            return false;
        }
        public static bool SelectPressed()
        {
            if (_instance.select == null) { return false; }
            foreach (GameInput.Key key in _instance.select)
            {
                if (_instance.currentScreen.focusGroup.InputPressed(key))
                {
                    return true;
                }
            }
            return false;
        }
        
    }
}
