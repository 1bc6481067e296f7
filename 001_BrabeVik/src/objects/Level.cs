/*
 * Runs one wave-based stage as a singleton World. LoadLevel only stores the data in static fields.
 * The next begin() consumes it through CreateLevel, which clears every entity, resets counters,
 * adds players, turrets, HUD and scenery, turns the data into Wave objects and picks music.
 * update() counts down before each wave, starts it, and updates all waves. EnemyAdded and
 * EnemyRemoved keep a live-enemy count that moves to the next wave. Once every wave is done,
 * LevelComplete waits out a countdown, shows the level summary and clears the world.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.sound;
using dataClasses.levelStructure;

namespace BrabeVik.objects
{
	class Level : World
	{
        private static Level _Instance;
        public static Level Instance
        {
            get
            {
                if (_Instance == null)
                    new Level();

                return _Instance;
            }
        }

        public LevelData GetLevelData()
        {
            return currentLevel;
        }

        public static void LoadLevel(LevelData level)
        {
            // The build is deferred: nothing is created until begin() runs on the world.
            load = true;
            levelToLoad = level;
        }
        /// <summary>
        /// This is subtracted by GameData.elapsedTime, the same clock as the 2000 victory
        /// countdown. The pause between waves is therefore far shorter than the end delay.
        /// </summary>
        public const double DEFAULT_WAVECOOLDOWN = 10d;
        // Layer Constants
        public const float PLAYER_LAYER = 0;
        /// <summary>
        /// Depth values run from HUD 0.001 up to smoke trails 0.7. Projectiles set their own layer
        /// each frame as (X+Y)/10000.
        /// </summary>
        const float HUD_LAYER = 0.001f;
        const float SHIELD_LAYER = 0.01f;
        const float GROUND_LAYER = 0.011f;
		const float TURRET_LAYER = 0.012f;
        public const float ENEMY_EXPLOSION_LAYER = 0.45f;
        public const float ENEMY_LAYER = 0.5f;
        public const float SMOKE_TRAIL_LAYER = 0.7f;

        #region Private Fields
        private static bool load = false;
        private static LevelData levelToLoad = null;

        private LevelData currentLevel; // the level currently loaded by the level world
		public List<Wave> waves = new List<Wave>(); // A list of waves of enemies that this level will use
        private double waveCooldown = DEFAULT_WAVECOOLDOWN; // a cooldown to add between waves.
		private double victoryCooldown; // a cooldown to add before ending the level
		private bool initialVictory = false; // states if victory has been reach once.
		
        //Controllers
        private int currentWave = 0; // a count for the current wave number
        private int activeEnemies = 0;
        #endregion
        #region Constructor

        public Level()
        {
            _Instance = this;
        }
		
		private static Enemy.SpawnParameters _defaultSpawnParameters = null;
		/// <summary>
		/// Controls the default values applied to Spawn Parameters
		/// </summary>
		public static Enemy.SpawnParameters DefaultSpawnParameters
		{
			get { return _defaultSpawnParameters; }
			set
			{
				_defaultSpawnParameters = value;
				// Every assignment overwrites ColorPool on the assigned object itself, so the
				// caller's instance is changed too.
				_defaultSpawnParameters.ColorPool = new int[]{0,1,2,3};
			}
		}
        public override void begin()
        {
            base.begin();

            if (load)
            {
                load = false;
                CreateLevel(levelToLoad);
                levelToLoad = null;
            }
        }
        
        private void CreateLevel(LevelData level)
		{
			// ClearLevel works on Instance and calls updateLists, so base.count drops to zero and
			// the loop ends once the removals are applied.
			while (base.count > 0)
				ClearLevel();
			
			// Reset Level Fields
			currentWave = 0;
			activeEnemies = 0;
			victoryCooldown = 2000;
			waves = new List<Wave>();
			waveCooldown = DEFAULT_WAVECOOLDOWN;
			currentLevel = level;
			// Player state is reset before the players are added, so the entities added below
			// carry fresh values.
			PlayerStatus.Reset();

			//Add Players before anything else is set
            Array.ForEach(PlayerStatus.Players, x =>
			{
				add(x);
			});

            int turretSeparation = 256;
            int distanceFromLeft = 640;
            if (PlayerStatus.TotalPlayers == 1)
            {
                int turretCount = PlayerStatus.TurretNumber.levelI;
                // This centres the row on x 640. With 3 turrets: 640 - (2*256)/2 = 384, so turrets
                // sit at 384, 640 and 896, all at y 628.
                int leftMostX = distanceFromLeft - (((turretCount - 1) * turretSeparation) / 2);

                GameData.difficultyModifier = 1;

                for (int i = 0; i < turretCount; i++)
                {
					add(new Turret(PlayerStatus.PrimaryPlayer, (leftMostX + (i * turretSeparation)), 628){layer = TURRET_LAYER});
                }
            }
            else
            {
                // There is one turret per present player. relativeSpacingCounter packs them with
                // no gaps. Players in slots 0 and 2 give leftMostX 512 and turrets at 512 and 768.
                int turretCount = (int)PlayerStatus.TotalPlayers;
                int leftMostX = distanceFromLeft - (((turretCount - 1) * turretSeparation) / 2);
                // Four players give 2 and fewer give 1. New Game Plus then doubles it, so four
                // players in New Game Plus reach 4.
                GameData.difficultyModifier = PlayerStatus.TotalPlayers == 4 ? 2 : 1;
                int relativeSpacingCounter = 0;
                for (int p = 0; p < 4; p++)
                {
                    if (PlayerStatus.Players[p] != null)
                    {
						add(new Turret(PlayerStatus.Players[p], (leftMostX + (relativeSpacingCounter * turretSeparation)), 628){layer = TURRET_LAYER});
                        relativeSpacingCounter++;
                    }
                }
            }
			if (GameData.NewGamePlus)
				GameData.difficultyModifier *= 2;
			
			Entity bg = new Entity(){layer = GROUND_LAYER};
			bg.renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("backgrounds/GENERIC", "BACKGROUND_GROUND", AssetLoader.ContentType.Default));
			add(bg);
			add(new SupportGun(){ X = 640, Y = 600});
			add(new HealthBar(){X = 1100, Y = 660, layer = HUD_LAYER});
			add(new Shield(){X = 0, Y = 640, layer = SHIELD_LAYER});
			
            // The indicator's text and position are set before it is added. The same TextObject is
            // reused for every level.
            UpdateBombIndicator();
			add(bombIndicator);
            
            // Load Level Data.
            parseLevel();
            // Return to Game.
			if ((bool)GameData.GetData(GameData.NEW_GAME))
			{
				// For a new game, the first how-to-play screen is opened and the engine switches
				// to menu mode after the level is fully built.
				GameData.ui.ShowScreen(UI.MenuScreen.HowToPlay_0);
				EngineCore.DoMode(EngineCore.EngineMode.Menu);
			}
            if (GameData.BossLevel)
            {
                // Boss levels play the boss theme, except level 29, which plays the final boss
                // theme.
                if (GameData.CurrentLevel == 29)
                    SoundManager.playBGM("M_FinalBoss");
                else
                    SoundManager.playBGM("M_Boss");
            }
            else
            {
                // Normal levels use three tracks: below 10, 10 to 19, and 20 and above. For
                // example, level 15 plays M_Stages11_19.
                if (GameData.CurrentLevel < 10)
                    SoundManager.playBGM("M_Stages1_9");
                else if (GameData.CurrentLevel < 20)
                    SoundManager.playBGM("M_Stages11_19");
                else
                    SoundManager.playBGM("M_Stages21_29");
            }
            
		}
        // Level Parser\Data Extractor.
        private void parseLevel()
        {
            // Each spawn entry becomes one SpawnParameters, kept in file order. Waves, subwaves
            // and spawns keep the order of the level data.
            foreach (WaveData waveFromXml in currentLevel.Waves)
            {
                Wave wave = new Wave(this, waveFromXml.WaveTime);
                foreach (SubWaveData subWaveFromXml in waveFromXml.SubWaveData)
                {
					SubWave subWave = new SubWave(subWaveFromXml.SubWaveTime, new Enemy.SpawnParameters[subWaveFromXml.SpawnData.Length]);
					// Extract Spawn Data from the File.
					List<Enemy.SpawnParameters> spawnList = new List<Enemy.SpawnParameters>();
					
                    foreach (SpawnData data in subWaveFromXml.SpawnData)
                    {
						spawnList.Add(new Enemy.SpawnParameters(data));
                    }
                    
					// The list replaces the array made in the SubWave constructor. Its length is
					// the same, because there is one entry per SpawnData.
					subWave.spawns = spawnList.ToArray();
					
                    wave.addSubWave(subWave);
                }
                waves.Add(wave);
            }
        }
		#endregion
		#region Update
        public override void update()
        {
            base.update();
            PlayerStatus.Update();

            // Count downs from the cooldown at the start then spawns the wave.
            if (waves.Count <= currentWave)
            {
                LevelComplete();
                return;
            }
            else if (!waves[currentWave].initialized)
            {
                // The cooldown only runs while the current wave is not yet initialized. It is
                // reset once that wave starts, ready for the next one.
                waveCooldown -= GameData.elapsedTime;
                if (waveCooldown <= 0)
                {
                    waves[currentWave].initializeWave();
                    waveCooldown = DEFAULT_WAVECOOLDOWN;
                }
            }
            // Updates all of the waves.
            foreach (Wave wave in waves)
            {
                // Every wave is updated, not only the current one, so earlier waves keep running
                // their subwaves.
                wave.update();
            }
        }
        public void EnemyAdded()
        {
            activeEnemies++;
        }
        public void EnemyRemoved()
        {
            activeEnemies--;
            // A wave only advances here, on a removal, and only when no tracked enemies remain,
            // the index is in range and the wave reports waveComplete.
            if (activeEnemies <= 0 && currentWave < waves.Count && waves[currentWave].waveComplete)
                currentWave++;
        }

        /// <summary>
        /// Once all waves are completed, initiate the victory countdown then end the level.
        /// </summary>
        private void LevelComplete()
        {
            // Flag set when the level is first completed.
            if (!initialVictory)
            {
                initialVictory = true;
            }
            // Count towards victory.
            victoryCooldown -= GameData.elapsedTime;

            // Last section of code to update before victory.
            if (victoryCooldown <= 0)
            {
				// The summary screen receives the level data. The mode switch and the clear follow
				// in the same update.
				GameData.ui.ShowScreen(UI.MenuScreen.LevelSummary, currentLevel);
				EngineCore.DoMode(EngineCore.EngineMode.Menu);
                ClearLevel();

            }
		}
        #endregion
        #region External Controls
        /// <summary>
        /// Removes all entities in the level
        /// </summary>
        public static void ClearLevel()
        {
            Utils.flash.stop();
            Utils.quake.stop();
			// updateLists is called right after removeAll so the removals take effect now, rather
			// than on the next world update.
			Instance.removeAll();
			Instance.updateLists();
        }

        /// <summary>
        /// Checks the level's data to see if a bonus level is present
        /// </summary>
        public static bool LevelContainsBonus(LevelData levelData)
        {
            foreach (WaveData wave in levelData.Waves)
            {
                foreach (SubWaveData subwave in wave.SubWaveData)
                {
                    foreach (SpawnData spawn in subwave.SpawnData)
                    {
                        // This returns true at the first spawn whose type pool holds the Bonus
                        // type id. It returns false if none does, including for a level with no
                        // waves.
                        if (spawn.TypePool.Contains((int)Enemy.EnemyType.Bonus))
                            return true;
                    }
                }
            }


            return false;
        }

        private DaldeRio.engineCore.ui.TextObject bombIndicator = new DaldeRio.engineCore.ui.TextObject("Bomb x0", "font/Menu_20pt", 0, 0, 0);
        public static void UpdateBombIndicator()
        {
            // With 3 bombs, the text reads "Bomb x3". It is placed 10 pixels in from the safe
            // frame's top-left corner.
            Instance.bombIndicator.Text = "Bomb x" + PlayerStatus.AvailableBombs;
            Instance.bombIndicator.X = GameData.SAFEFRAME.Left + 10;
            Instance.bombIndicator.Y = GameData.SAFEFRAME.Top + 10;
        }
		#endregion
	}
}
