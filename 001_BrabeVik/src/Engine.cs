using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.@file;
using DaldeRio.engineCore;
using DaldeRio.engineCore.achievements;
using DaldeRio.engineCore.core;
using BrabeVik.editor;
using BrabeVik.objects;
using BrabeVik.ui;
using BrabeVik.ui.elements;
using BrabeVik.@file;
using dataClasses.levelStructure;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace BrabeVik
{
    /// <summary>
    /// This class is used for setting variables and creating/adding behaviors to the two world managers in the engine GameWorlds and MenuWorlds.
    /// GameWorlds world class is used for StudyCases and GameplayModes. MenuWorlds is used for interfaces.
    /// </summary>
    class Engine : EngineCore
    {
        /// <summary>
        /// A notification that displays when an award is given.
        /// </summary>
        protected AwardNotification awardNotification;

        /// <summary>
        /// Boss flash effect to be used when the boss is hit.
        /// </summary>
        public static Effect bossFlash;

        /// <summary>
        /// Amount of flash to apply to the bossFlash effect.
        /// </summary>
        public static EffectParameter bossFlashAmount;

        /// <summary>
        /// Flag to see if the demo has been reset.
        /// </summary>
        private bool hasReset;

        /// <summary>
        /// Internal flag for if the game was reset in the loader.
        /// </summary>
        private bool loadReset;

        /// <summary>
        /// EngineCore class constructor.
        /// </summary>
        /// <param name="game">Game reference.</param>
        /// <param name="frameRate">TargetElapsedTime sets the game loops update method frequency in milliseconds, the default value is 16.6666666666667 for 60FPS, use only the actual number of milliseconds.</param>
        public Engine(Game game, double frameRate = 16.666666666666668)
            : base(game, frameRate)
        {
            // The UI world is created before GameData.Initialize so the menu world list below can
            // reference it.
            GameData.ui = new UI();

            // DataType must be set before Initialize, which uses it to build the save data.
            GameData.DataType = typeof(BrabeVik.file.SaveData);
            GameData.Initialize();

            AchievementManager.InfoPath = "achievement_data";

            // Set Game Worlds
            _gameWorlds = new World[]
            {
                Level.Instance
            };

            // Set Menu Worlds
            _menuWorlds = new World[]
            {
                GameData.ui
            };

            // The notification is kept in a field so DoAchievementAward can show it later.
            awardNotification = new AwardNotification();
            AddEngineNotification(awardNotification);
        }

        /// <summary>
        /// Initalizes the FileManager and also sets the "Reset" function in the FileManager when sent to load data from file.
        /// </summary>
        public override void InitializeLoad()
        {
            FileManager.InitializeFileManager("defenders.sav", "Storage for RISE OF THE RAVAGER", typeof(BrabeVik.file.SaveData.Serialize));
            FileManager.Load();

            // Trial state is only read on Xbox; elsewhere DEMO keeps whatever GameData set.
            if (GameData.XBOX)
            {
                GameData.DEMO = Guide.IsTrialMode;
            }
            base.InitializeLoad();
        }

        /// <summary>
        /// Method that is called when the game has determined to load data from a file. 
        /// If the FileManager returns true, load the game data, if not, execute the ResetGame() method.
        /// </summary>
        public override void LoadGame()
        {
            // A trial on Xbox always starts from a reset, unless ResetGame already ran during this
            // load and set loadReset.
            if (GameData.XBOX && GameData.DEMO && !loadReset)
            {
                ResetGame();
            }
            else
            {
                // Clear the flag so the next load of a trial resets again.
                if (loadReset)
                {
                    loadReset = false;
                }
            }
            base.LoadGame();

            // Player status is loaded after the base load so it reads the freshly loaded data.
            PlayerStatus.Load();
        }

        /// <summary>
        /// Used to load variables throughout the game.
        /// </summary>
        public override void loadContent()
        {
            base.loadContent();

            // Set engine activeArea for visibility cone.
            GameData.ACTIVEAREA.X = -100;
            // The active area extends 100 pixels past each edge of the 1280x720 screen, giving
            // 1480x920 from (-100,-100), so objects just off screen stay active.
            GameData.ACTIVEAREA.Y = -100;
            GameData.ACTIVEAREA.Width = GameData.bufferWidth + 200;
            GameData.ACTIVEAREA.Height = GameData.bufferHeight + 200;

            GameData.levelList = AssetLoader.Load<LevelStorage[]>(GameData.levelListSource, AssetLoader.ContentType.Default);
            bossFlash = AssetLoader.Load<Effect>("FlashBoss", AssetLoader.ContentType.Default);
            // The parameter handle is cached so bosses can set the flash amount without a
            // dictionary lookup each hit.
            bossFlashAmount = bossFlash.Parameters["percent"];
            bossFlash.CurrentTechnique = bossFlash.Techniques["hitPass"];
        }

        /// <summary>
        /// Sets up the background layers for the current stage before entering game mode.
        /// </summary>
        public override void DoGameMode()
        {
            // Stages 0-9 use background 1, 10-19 background 2, and 20 and above background 3; the
            // worlds are listed back to front with Level.Instance last so gameplay draws on top.
            if (GameData.CurrentLevel < 10)
            {
                // BACKGROUND 1 STAGE
                _gameWorlds = new World[]
                {
                    new BackgroundLevel(new Color(135, 144, 145, 255), 0.08f, 0.25f, DaldeRio.engineCore.objects.SpriteSheet.getSpriteSheet("backgrounds/BACKGROUND1", "BACKGROUND_SKY"), true),
                    new BackgroundLevel(new Color(157, 147, 142, 255), 0.15f, 0.4f, DaldeRio.engineCore.objects.SpriteSheet.getSpriteSheet("backgrounds/BACKGROUND1", "BACKGROUND_BACK")),
                    new BackgroundLevel(new Color(132, 125, 109, 255), 0.4f, 0.6f, DaldeRio.engineCore.objects.SpriteSheet.getSpriteSheet("backgrounds/BACKGROUND1", "BACKGROUND_MIDDLE")),
                    
                    new BackgroundLevel(new Color(252, 255, 97, 255), 0.75f, 0.75f, DaldeRio.engineCore.objects.SpriteSheet.getSpriteSheet("backgrounds/BACKGROUND1", "BACKGROUND_FRONT"), false),
                    new BackgroundLevel(new Color(142, 142, 142, 255), 0.75f, 0.75f, null, false, 
                        new Point[] {
                            new Point(591, 605), new Point(978, 600)
                        }),
                    Level.Instance
                };
            }
            else if (GameData.CurrentLevel < 20)
            {
                // BACKGROUND 2 STAGE
                _gameWorlds = new World[]
                {
                    new BackgroundLevel(new Color(90, 84, 71, 255), 0.09f, 0.25f, DaldeRio.engineCore.objects.SpriteSheet.getSpriteSheet("backgrounds/BACKGROUND2", "BACKGROUND_SKY")),
                    new BackgroundLevel(new Color(105, 65, 65, 255), 0.21f, 0.4f, DaldeRio.engineCore.objects.SpriteSheet.getSpriteSheet("backgrounds/BACKGROUND2", "BACKGROUND_BACK")),

                    new BackgroundLevel(new Color(142, 142, 142, 255), 0.65f, 0.65f, null, false, 
                        new Point[] {
                            new Point(273, 610), new Point(769, 540), new Point(1146, 580)
                        }),
                    new BackgroundLevel(new Color(68, 73, 51, 0), 0, 0, DaldeRio.engineCore.objects.SpriteSheet.getSpriteSheet("backgrounds/BACKGROUND2", "BACKGROUND_FRONT")),
                    Level.Instance
                };
            }
            else
            {
                // BACKGROUND 3 Stage
                _gameWorlds = new World[]
                {
                    new BackgroundLevel(new Color(194, 131, 94, 255), 0.15f, 0.4f, DaldeRio.engineCore.objects.SpriteSheet.getSpriteSheet("backgrounds/BACKGROUND3", "BACKGROUND_SKY")),
                    new BackgroundLevel(new Color(142, 142, 142, 255), 0.65f, 0.65f, null, false, 
                        new Point[] {
                            new Point(102, 347), new Point(664, 528), new Point(1143, 582)
                        }),
                    new BackgroundLevel(new Color(198, 109, 55, 255), 0.33f, 0.75f, DaldeRio.engineCore.objects.SpriteSheet.getSpriteSheet("backgrounds/BACKGROUND3", "BACKGROUND_BACK")),

                    new BackgroundLevel(new Color(112, 106, 52, 255), 0, 0, DaldeRio.engineCore.objects.SpriteSheet.getSpriteSheet("backgrounds/BACKGROUND3", "BACKGROUND_FRONT")),
                    Level.Instance
                };
            }

            // With GameData.EDITOR the level editor opens over the level, after it so the level is built first.
            if (GameData.EDITOR)
            {
                System.Array.Resize(ref _gameWorlds, _gameWorlds.Length + 1);
                _gameWorlds[_gameWorlds.Length - 1] = GameData.EDITORINSTANCE ?? (GameData.EDITORINSTANCE = new Game3Editor());
            }

            // The base call runs after _gameWorlds is replaced so it activates the new layer list.
            base.DoGameMode();
        }

        /// <summary>
        /// Shows the award notification for an achievement that was awarded.
        /// </summary>
        /// <param name="id">Uint: The ID of the achievement that was awarded.</param>
        public override void DoAchievementAward(uint id)
        {
            base.DoAchievementAward(id);

            // The base award runs first, then the on-screen notification for the same id.
            awardNotification.Show(id);
        }

        /// <summary>
        /// Overriden update method
        /// </summary>
        /// <param name="gameTime">GameTime gametime object</param>
        public override void update(GameTime gameTime)
        {
            base.update(gameTime);

            if (GameData.XBOX)
            {
                // Trial state is re-read each frame because it can change while the game runs.
                GameData.DEMO = Guide.IsTrialMode;
            }

            uint totalActiveObjects = 0;
            // Sums object counts over all active worlds for the debug string; totalTime is shown
            // in minutes.
            activeWorlds.ForEach(x => totalActiveObjects += x.count);
            GameData.DEBUGSTRING = "TOTAL WORLDS: " + activeWorlds.Count + "\nTOTAL OBJECTS: " + totalActiveObjects + "\nTIME: " + (float)(GameData.totalTime / 60000d);

            // DEMO LENGTH = 7.22 minutes of play, after that show the demo over screen
            if (GameData.XBOX && GameData.DEMO && GameData.totalTime > 7.22 * 60 * 1000)
            {
                // Only switch modes when in game; the demo over screen is shown in either mode.
                if (EngineCore.Mode == EngineMode.Game)
                {
                    EngineCore.DoMode(EngineMode.Menu);
                }

                GameData.ui.ShowScreen(UI.MenuScreen.DemoOver);
            }
        }

        /// <summary>
        /// Calls this method to clear the world(s) and reset the GameData variables. Update necessary methods to set default values.
        /// </summary>
        public override void ResetGame()
        {
            // This is a small patch. When the engine "Loads" it calls ResetGame() but it shouldnt load later.
            loadReset = true;

            // Clear engine worlds and stop music.
            base.ResetGame();

            // Reset Global Variables
            GameData.Reset();
            // A trial always restarts at level 1 with 4 skill points, overriding what
            // GameData.Reset set.
            if (GameData.XBOX && GameData.DEMO)
            {
                GameData.CurrentLevel = 1;

                PlayerStatus.TotalSkillPoints = 4;
                PlayerStatus.SkillPoints = 4;
                Briefing.lastPointsAdded = 4;
            }
        }

        /// <summary>
        /// Overriden draw method, used for last minute draws that DO NOT require spriteBatch.Begin();
        /// </summary>
        public override void draw()
        {
            // Only forwards to the base draw.
            base.draw();
        }
    }
}
