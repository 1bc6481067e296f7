/*
 * Holds engine-wide settings and shared runtime state as static members, and wraps one SaveData
 * object that the rest of the game reads and writes by property name. Initialize must run before
 * GetData, SetData, Get, Set, Check or ToString, since each of those calls through the gameData
 * field, which starts null. Set and Reset fire the LoadData callback when one is registered, so
 * listeners can refresh after the save data is replaced. The remaining helpers look up signed-in
 * gamers and open the sign-in or marketplace guide, discarding any exception those calls raise.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore.utils;
using Microsoft.Xna.Framework.GamerServices;
using DaldeRio.engineCore.achievements;
using DaldeRio.editor;
using DaldeRio.engineCore.file;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.input;

namespace DaldeRio.engineCore{
    public class GameData{
        public const bool               FULLSCREEN      = true;
        public const bool               VSYNC           = true;
        public const int                bufferWidth     = 1280;
        public const int                bufferHeight    = 720;
        /// <summary>
        /// Computed at compile time: 1280/2 = 640 and 720/2 = 360, so both follow bufferWidth and
        /// bufferHeight if those change.
        /// </summary>
        public const int                halfBufferWidth = GameData.bufferWidth/2;
        public const int                halfBufferHeight= GameData.bufferHeight/2;
        /// <summary>
        /// Covers the whole 1280x720 buffer from the origin.
        /// </summary>
        public static Microsoft.Xna.Framework.Rectangle    ACTIVEAREA      = new Microsoft.Xna.Framework.Rectangle(0,0,GameData.bufferWidth,GameData.bufferHeight);
        public static bool              XBOX            = false;
        public static bool              DEMO            = false;
        public const bool               EDITOR          = false;
        public const bool               DEBUG           = false;
        public const bool               DEBUGTEXT       = true;
        public const bool               DEBUGBOXES      = false;
        public static string            DEBUGSTRING     = "";
        public const float              SAFEFRAME_AMOUNT= 0.05f;
        public const string             NEW_GAME        = "NewGame";
        public const string             ACHIEVEMENT_PROGRESS = "AchievementProgress";
        public const string             MUSIC_VOLUME    = "MusicVolume";
        public const string             SOUND_VOLUME    = "SoundVolume";
        /// <summary>
        /// SAFEFRAME and UIFRAME start as empty rectangles here and hold a real area only once
        /// other code assigns them.
        /// </summary>
        public static Microsoft.Xna.Framework.Rectangle   SAFEFRAME       = new Rectangle();
        public static Microsoft.Xna.Framework.Rectangle   UIFRAME         = new Rectangle();
        public static Microsoft.Xna.Framework.Color       CLEARCOLOR      = Microsoft.Xna.Framework.Color.Black;
        public static uint              tileHeight      = 100;
        public static uint              tileWidth       = 100;
        public static Editor            EDITORINSTANCE  = null;
        public static SpriteBatch       SPRITEBATCH     = null;
        public static GraphicsDevice    GRAPHICSDEVICE  = null;
        public static GraphicsDeviceManager GRAPHICSMANAGER = null;
        public static uint              worldHeight     = 0;
        public static uint              worldWidth      = 0;
        public static double            elapsedTime     = 0.0;
        /// <summary>
        /// Milliseconds per frame at 60 frames per second: 1000/60 ≈ 16.67.
        /// </summary>
        public static double            targetElapsedTime = 1000.0/60.0;
        public static double            totalTime       = 0.0;
        public static bool              HIDEMOUSE       = false;
        public static Color             RENDERCOLOR     = new Color(255,255,255,255);
        public static EngineCore        engine          = null;
        public static UIWorld           ui              = null;
        public static VCam              virtualCam      = null;
        public static GameInput.Key     PAUSE_KEY       = GameInput.Key.Start;

        /// <summary>
        /// Returns the same array instance on every call, so a caller that writes into it changes
        /// the sequence for every later reader.
        /// </summary>
        public static GameInput.Key[]   SQUID_CHEAT{
                                        get{ return squid_cheat;}
                                    }

        private static GameInput.Key[]  squid_cheat     =    {
                                                            GameInput.Key.X,
                                                            GameInput.Key.RightBumper,
                                                            GameInput.Key.Y,
                                                            GameInput.Key.Start
                                                        };

        /// <summary>
        /// Initialize and Reset build the save object from this type through a public parameterless
        /// constructor. A replacement type must derive from SaveData and declare such a
        /// constructor, or the construction or cast fails.
        /// </summary>
        public static System.Type      DataType        = typeof(SaveData);

        /// <summary>
        /// Null until Initialize or Reset runs.
        /// </summary>
        protected static SaveData       gameData        = null;

        public delegate void OnLoad();
        /// <summary>
        /// Optional callback that Set invokes after new data is applied; when it is null, nothing
        /// is notified.
        /// </summary>
        public static OnLoad            LoadData        = null;

        /// <summary>
        /// Looks up the value by property name on the current save object.
        /// </summary>
        public static object GetData(string name){
            return gameData.GetProperty(name);
        }
        public static bool SetData(string name, object value){
            return gameData.SetProperty(name,value);
        }

        public static void Initialize(){
            // The empty Type array selects the parameterless constructor, and the empty object
            // array passes it no arguments.
            gameData = (SaveData)DataType.GetConstructor(new System.Type[]{}).Invoke(new object[]{});
        }

        public static object Get(){
            return gameData.Get();
        }
        public static void Set(object data){
            gameData.Set(data);
            // Runs only after the data is applied, so the callback sees the new state.
            if (LoadData != null){
                LoadData();
            }
        }
        public static bool Check(object data){
            return gameData.Check(data);
        }
        public static void Reset(){
            // Builds a fresh default save object, clears achievements, and then passes the new
            // object to Set so LoadData listeners are notified just as after a load.
            gameData = (SaveData)DataType.GetConstructor(new System.Type[]{}).Invoke(new object[]{});
            AchievementManager.Reset();
            GameData.Set(gameData);
        }

        public static string ToString(){
            return gameData.ToString();
        }

        /// <summary>
        /// Scans Gamer.SignedInGamers and returns true as soon as one gamer matches the controller
        /// index.
        /// </summary>
        public static bool LoggedInGamer(PlayerIndex index){
            foreach (SignedInGamer sg in Gamer.SignedInGamers){
                if (sg.PlayerIndex == index){
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same scan as LoggedInGamer, but returns the gamer, or null when no one is signed in on
        /// that index.
        /// </summary>
        public static SignedInGamer GetGamer(PlayerIndex index){
            foreach (SignedInGamer sg in Gamer.SignedInGamers){
                if (sg.PlayerIndex == index){
                    return sg;
                }
            }

            return null;
        }

        /// <summary>
        /// Opens the marketplace only in trial mode, and only for a gamer on that index who is
        /// signed in to Live, is not a guest and may purchase content; every other case returns
        /// without showing anything.
        /// </summary>
        public static void CallMarket(PlayerIndex index){
            try{
                if (!Guide.IsTrialMode){
                    return;
                }
                SignedInGamer gamer = GetGamer(index);
                if (gamer == null){
                    return;
                }
                if (!gamer.IsSignedInToLive || gamer.IsGuest || !gamer.Privileges.AllowPurchaseContent){
                    return;
                }
                Guide.ShowMarketplace(index);
            }catch(Exception){
            }
        }

        public static void SignInPlayer(PlayerIndex index){
            try{
                // Shows the sign-in guide only when no guide is already visible, with one pane and
                // local profiles allowed.
                if (!Guide.IsVisible){
                    Guide.ShowSignIn(1, false);
                }
            }catch(Exception){
            }
        }
    }
}
