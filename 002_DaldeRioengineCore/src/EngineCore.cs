using System;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.input;
using Microsoft.Xna.Framework.Input;
using DaldeRio.engineCore.utils;
using System.Diagnostics;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.file;
using System.Collections.Generic;
using DaldeRio.engineCore.cutscenes;
using Microsoft.Xna.Framework.Content;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.achievements;
#if XBOX
using Microsoft.Xna.Framework.GamerServices;
#endif
using System.Linq;
using System.Reflection;

namespace DaldeRio.engineCore
{
    public class EngineCore
    {
        #region engine modes

        public enum EngineMode
        {
            Undefined,
            Game,
            Menu,
        }

        private const uint MODESWAP_DELAY = 5;
        private static EngineCore _instance;

        #endregion

        public bool paused = false;

        //loading level
        protected static int _loadingTarget = 0;
        protected string loadingPath;

        private Texture2D loadingScreen;
        private Rectangle loadingRect;

        public bool initialized = false;
        private double interFrameTime;
        private double updateFrameRate;

        private long updateExecuteTime;

        private long drawExecuteTime;
        public static long updateListTime;
        public static long updateEntityTime;
        bool drawUpdate = false;

        public static RenderTarget2D snapshot;

        public static RenderTarget2D scaledPass;
        public static RenderTarget2D unscaledPass;

        public static Vector2 screenOffset = new Vector2(0, 0);
        public static float screenScale = 1;

        //platform independent graphics
        private Game _game;
        private SpriteFont debugFont;

        #region scene stuff

        private static EngineMode _modeSwap_QueuedMode = EngineMode.Undefined;
        private static uint _modeSwap_Count = 0;
        private static bool _modeSwap_Ready = true; //only allows new screens from snapshot

        //_loading currently occuring
        protected static bool _loading = false;

        //see if player has requested _loading level
        protected static bool _loadingRequested = false;

        //if _loading screen is visible_
        protected static bool _loadingVisible = false;

        protected static int loadingShownFor = 0;
        protected static bool loadingShowHack = false;

        #endregion

        #region notifications

        protected static EngineNotification[] notifications = new EngineNotification[0];

        #endregion

        #region worlds n stuff

        public static List<World> activeWorlds = new List<World>();
        public static List<World> newWorldOrder = new List<World>();

        #endregion

        #region cutscenes

        public static CutsceneBase CurrentCutscene = null;

        #endregion

        public static EngineMode Mode;

        protected World[] _gameWorlds; //active world/entity lists
        public World[] GameWorlds
        {
            get { return _gameWorlds; }
            protected set { }
        }

        protected World[] _menuWorlds; //active world/entity lists
        public World[] MenuWorlds
        {
            get { return _menuWorlds; }
            protected set { }
        }


        public EngineCore(Game game, double frameRate = 16.66666666666667d)
        {
            _instance = this;

            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

            GameData.XBOX = true;

            if (!GameData.XBOX)
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledException);

            GameData.virtualCam = new VCam(0, 0);
            GameData.targetElapsedTime = frameRate;

            GameData.engine = this;


            GameData.LoadData = new GameData.OnLoad(LoadGame);


            _game = game;

            AssetLoader.startUp(_game.Content);

            engineCore.core.FP.entity = new engineCore.objects.Entity();

            if (GameData.XBOX)
                game.Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(game));
        }

        public virtual void initialize()
        {
            GameData.GRAPHICSMANAGER.SynchronizeWithVerticalRetrace = true;//set sync to true, draw if update is ready


            GameData.GRAPHICSMANAGER.PreferredBackBufferWidth = GameData.GRAPHICSMANAGER.GraphicsDevice.DisplayMode.Width;
            GameData.GRAPHICSMANAGER.PreferredBackBufferHeight = GameData.GRAPHICSMANAGER.GraphicsDevice.DisplayMode.Height;
            GameData.GRAPHICSMANAGER.PreferMultiSampling = false;

            GameData.GRAPHICSMANAGER.IsFullScreen = true;
            GameData.GRAPHICSMANAGER.ApplyChanges();

            int screenWidth = GameData.GRAPHICSMANAGER.GraphicsDevice.DisplayMode.Width;
            int screenHeight = GameData.GRAPHICSMANAGER.GraphicsDevice.DisplayMode.Height;

            float scaleX = (float)screenWidth / GameData.bufferWidth;
            float scaleY = (float)screenHeight / GameData.bufferHeight;

            screenScale = Math.Min(scaleX, scaleY);

            if (scaleX > scaleY)
            {
                screenOffset.X = (GameData.GRAPHICSMANAGER.GraphicsDevice.DisplayMode.Width - (int)(GameData.bufferWidth * screenScale)) / 2;
                screenOffset.Y = 0;
            }
            else
            {
                screenOffset.X = 0;
                screenOffset.Y = (GameData.GRAPHICSMANAGER.GraphicsDevice.DisplayMode.Height - (int)(GameData.bufferHeight * screenScale)) / 2;
            }

            if (GameData.GRAPHICSMANAGER.GraphicsDevice.DisplayMode.TitleSafeArea.Width != GameData.GRAPHICSMANAGER.GraphicsDevice.DisplayMode.Width
                || GameData.GRAPHICSMANAGER.GraphicsDevice.DisplayMode.TitleSafeArea.Height != GameData.GRAPHICSMANAGER.GraphicsDevice.DisplayMode.Height)
            {
                GameData.SAFEFRAME = new Rectangle(64, 36, 1151, 647);

            }
            else
            {
                GameData.SAFEFRAME = new Rectangle(0, 0, GameData.bufferWidth, GameData.bufferHeight);
            }
            GameData.UIFRAME = new Rectangle(64, 36, 1151, 647);


        }

        public virtual void loadContent()
        {
            unscaledPass = new RenderTarget2D(GameData.GRAPHICSDEVICE, GameData.bufferWidth, GameData.bufferHeight);
            scaledPass = new RenderTarget2D(GameData.GRAPHICSDEVICE, GameData.GRAPHICSMANAGER.PreferredBackBufferWidth, GameData.GRAPHICSMANAGER.PreferredBackBufferHeight);

            setupSnapshot();

            // Read here, after a derived engine's constructor has had its chance to set the path.
            if (loadingPath != null)
            {
                loadingScreen = AssetLoader.Load<Texture2D>(loadingPath);

                loadingRect = new Rectangle(0, 0, loadingScreen.Width, loadingScreen.Height);

            }

            SoundManager.Initialize();


            DoMode(EngineMode.Menu);
        }

        public static void setupSnapshot()
        {
            float scale = 4;
            snapshot = new RenderTarget2D(GameData.GRAPHICSDEVICE, (int)(unscaledPass.Width / scale), (int)(unscaledPass.Height / scale));

            snapshot.ContentLost += new EventHandler<EventArgs>(snapshot_ContentLost);

            Color[] pixels = new Color[snapshot.Width * snapshot.Height];
            snapshot.GetData(pixels);

            int i = pixels.Length;
            while (--i >= 0)
                pixels[i] = new Color(0, 0, 0, 255);

            snapshot.SetData(pixels);
            
        }

        static void snapshot_ContentLost(object sender, EventArgs e)
        {
            Utils.RenderTargerFill(ref snapshot, Color.Black);
        }

        public static void doSnapshot()
        {
            Console.WriteLine("EngineCore doSnapshot");

            SpriteBatch batch = GameData.SPRITEBATCH;

            GameData.GRAPHICSDEVICE.SetRenderTarget(snapshot);
            GameData.GRAPHICSDEVICE.Clear(Color.Black);

            // Use linear filtering to get the "blur" effect.
            batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, null, null);
            batch.Draw(unscaledPass, snapshot.Bounds, unscaledPass.Bounds, new Color(100, 100, 100, 255));
            batch.End();
        }

        private void checkWorlds()
        {
            if (newWorldOrder.Count > 0)
            {
                foreach(World w in activeWorlds)
                {
                    if (w == null) continue;
                    if (!newWorldOrder.Contains(w))
                    {
                        w.end();
                        w.clearTweens();
                    }
                }

                foreach(World w in newWorldOrder)
                {
                    if (w == null) continue;
                    if (!activeWorlds.Contains(w))
                        w.begin();
                }

                if (newWorldOrder.Count == 1 && newWorldOrder[0] == null)
                    activeWorlds.Clear();
                else
                    activeWorlds = new List<World>(newWorldOrder);

                newWorldOrder.Clear();
            }
        }

        private void UpdateModeSwap()
        {
            if (_modeSwap_Ready)
                return;

            if (_modeSwap_Count > 0)//delay count down
            {
                _modeSwap_Count--;
            }
            else
            {
                _modeSwap_Ready = true;

                if (_modeSwap_Ready && !_modeSwap_QueuedMode.Equals(EngineMode.Undefined))
                    DoMode(_modeSwap_QueuedMode);
            }
        }

        public static void DoMode(EngineMode mode)
        {
            if (mode.Equals(Mode) || mode.Equals(EngineMode.Undefined)) return;
            if (!_modeSwap_Ready)
            {
                _modeSwap_QueuedMode = mode; return;
            }
            else
            {
                if (_modeSwap_QueuedMode.Equals(mode)) _modeSwap_QueuedMode = EngineMode.Undefined;
            }

            Mode = mode;

            _modeSwap_Ready = false;
            _modeSwap_Count = MODESWAP_DELAY;

            doSnapshot();

            Type type = _instance.GetType();

            MethodInfo method = type.GetMethod("Do" + mode.ToString() + "Mode");

            if (method != null)
                method.Invoke(_instance, null);

            World[] _worldArray = (World[])_instance.GetType().GetProperty(mode.ToString() + "Worlds").GetValue(_instance, null);

            if (_worldArray != null)
                newWorldOrder = _worldArray.ToList<World>();
        }

        public virtual void DoGameMode() { }

        public virtual void DoMenuMode() { }

        public virtual void DoAchievementAward(uint id) { }

        public virtual void InitializeLoad() { }

        public virtual void LoadGame()
        {
            AchievementManager.Initialize();

            SoundManager.bgmVol = (float)GameData.GetData(GameData.MUSIC_VOLUME);
            SoundManager.sfxVol = (float)GameData.GetData(GameData.SOUND_VOLUME);
        }

        public virtual void ResetGame() { }

        /// <summary>
        /// core update
        /// </summary>
        /// <param name="gameTime"></param>
        public virtual void update(GameTime gameTime)
        {
            GameData.totalTime = gameTime.TotalGameTime.TotalMilliseconds;
            SoundManager.Update(gameTime);

            if (GameData.GRAPHICSMANAGER.SynchronizeWithVerticalRetrace)
            {
                interFrameTime = gameTime.ElapsedGameTime.TotalMilliseconds;
                updateFrame();
            }
            else
            {
                interFrameTime += gameTime.ElapsedGameTime.TotalMilliseconds;

                if (interFrameTime >= GameData.targetElapsedTime)
                {
                    updateFrame();
                    interFrameTime %= GameData.targetElapsedTime;
                }
                else
                {
                    Thread.Sleep((int)(GameData.targetElapsedTime - interFrameTime));
                    _game.SuppressDraw();
                }
            }
        }

        public virtual void updateFrame()
        {
            Stopwatch timer = Stopwatch.StartNew();

            utils.ThreadManager.waitForThreads();

            //update elapsed time
            GameData.elapsedTime = GameData.targetElapsedTime;
            
            GameInput.update();
            UpdateModeSwap();

            if (GameInput.anyPlayerPressed(GameData.PAUSE_KEY) && Mode.Equals(EngineMode.Game))
            {
                DoMode(EngineMode.Menu);
                GameData.ui.ShowPause();
            }

            updateListTime = 0; updateEntityTime = 0;

            //update stuff	
            file.FileManager.Update();

            core.FP.update();
            GameData.virtualCam.update();

            checkWorlds();

            if (CurrentCutscene != null)
            {
                CurrentCutscene.update();
            }

            foreach(World w in activeWorlds)
            {
                w.preUpdate();
            }

            foreach(World w in activeWorlds)
            {
                if (w.active && !paused)
                {
                    w.update();
                }
            }
            
            foreach (EngineNotification n in notifications)
            {
                n.update();
            }

            drawUpdate = true;

            timer.Stop();
            updateExecuteTime = timer.ElapsedMilliseconds;
        }

        /// <summary>
        ///	draw
        /// </summary>
        public virtual void draw() {

            GameData.DEBUGSTRING = "";
            if (!drawUpdate || GameData.SPRITEBATCH == null || unscaledPass == null || scaledPass == null) return;
            Stopwatch timer = Stopwatch.StartNew(); 

            GameData.GRAPHICSDEVICE.SetRenderTarget(unscaledPass);
            GameData.GRAPHICSDEVICE.Clear(GameData.CLEARCOLOR);

            if (_loadingRequested || loadingShowHack)
            {
                GameData.DEBUGSTRING = "RENDERING LOADING SCREEN";
                GameData.SPRITEBATCH.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, null, null);
                _loadingVisible = true;
                loadingShownFor++;

                GameData.SPRITEBATCH.Draw(loadingScreen, loadingRect, null, Color.White);             
                GameData.SPRITEBATCH.End();
            }
            else
            if (CurrentCutscene != null)
            {
                GameData.DEBUGSTRING = "RENDERING CUTSCENE";
                GameData.SPRITEBATCH.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, null, null);
                CurrentCutscene.render();
                GameData.SPRITEBATCH.End();
            }
            else
            {
                GameData.DEBUGSTRING = "RENDERING WORLD";
                // draw world(s)
                foreach (World world in activeWorlds)
                {
                    GameData.SPRITEBATCH.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, SamplerState.LinearClamp, null, null);
                    world.render();
                    GameData.SPRITEBATCH.End();
                }

                //render screen flash 
                utils.Utils.flash.render();

                // draw notifications 
                foreach (EngineNotification n in notifications)
                {
                    GameData.SPRITEBATCH.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, SamplerState.LinearClamp, null, null);
                    n.render();
                    GameData.SPRITEBATCH.End();
                }
            }

            GameData.GRAPHICSDEVICE.SetRenderTarget(scaledPass);
            GameData.GRAPHICSDEVICE.Clear(Color.Black);

            GameData.SPRITEBATCH.Begin(SpriteSortMode.Deferred, BlendState.Opaque, SamplerState.LinearClamp, null, null);
            GameData.SPRITEBATCH.Draw(unscaledPass, new Vector2(screenOffset.X + core.FP.screen.X, screenOffset.Y + core.FP.screen.Y),
                    unscaledPass.Bounds, Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0);

            GameData.SPRITEBATCH.End();


            drawUpdate = false;

            GameData.GRAPHICSDEVICE.SetRenderTarget(null);
            GameData.GRAPHICSDEVICE.Clear(Color.Black);
            GameData.SPRITEBATCH.Begin(SpriteSortMode.Deferred, BlendState.Opaque,SamplerState.PointClamp, null, null);
            GameData.SPRITEBATCH.Draw(scaledPass, scaledPass.Bounds, Color.White);
            GameData.SPRITEBATCH.End();

            timer.Stop();
            drawExecuteTime = timer.ElapsedMilliseconds;

        }

        protected static void disableLoadingLevel()
        {
            _loading = _loadingRequested = _loadingVisible = false;
            loadingShownFor = 0;
        }

        protected static void disableLoadingShowHack()
        {
            loadingShowHack = false;
        }


        #region rendering

        protected void AddEngineNotification(EngineNotification e)
        {
            List<EngineNotification> notes = ((notifications == null) ? new List<EngineNotification>() : new List<EngineNotification>(notifications));
            notes.Add(e);
            notifications = notes.ToArray();
        }

        #endregion

        #region error stuffs

        private static void UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.log("!!UNHANDLED EXCEPTION!!");

            Logger.log("SENDER OBJECT: " + sender.ToString());
            Logger.log("UNHANDLED EXCEPTION EVENT ARGS: " + e.ToString());
            Logger.log(e.ExceptionObject.ToString() + " :GET TYPE: " + e.ExceptionObject.GetType().ToString());

            AppDomain.CurrentDomain.UnhandledException -= UnhandledException;
        }

        #endregion

        public virtual void Exit()
        {
            _game.Exit();
        }

    }
}
