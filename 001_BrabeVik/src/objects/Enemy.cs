/*
 * Hostile ship entity. GenerateEnemy draws type, tier, color, loadout, spawn point and path from
 * SpawnParameters, configures an instance from the level through setupEnemy and Initialize, and
 * gives carriers and bombers a Spawner. Initialize loads health, hitbox and graphic from the
 * loadout, scales health by difficulty, builds the AI for the type and copies motion values into
 * it. Each update runs the AI and recycles the enemy when it leaves the active area or reaches the
 * player line. ReceiveDamage handles kills, escape-pod drops and effects, and removed bursts the
 * explosion, clears the AI and tells the level.
 */
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.objects;
using System;
using System.Collections.Generic;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.sound;
using dataClasses.levelStructure;
using DaldeRio.engineCore.particleSystem;
using BrabeVik.ai;
using BrabeVik.effects;
using DaldeRio.engineCore;

namespace BrabeVik.objects
{
	public class Enemy : EntityBase
	{
		/// <summary>
		/// Under New Game Plus, GenerateEnemy raises every non-boss, non-bomb enemy to this tier,
		/// except escape pods and bonus ships.
		/// </summary>
		public const uint MaxTier = 2;

		/// <summary>
		/// Built by SetAI during Initialize and set to null in removed, so members that read it
		/// need a configured, live enemy.
		/// </summary>
		protected EnemyAI _ai;
		protected EnemyType _enemyType;
		protected uint _enemyLevel;
		protected uint _enemyLoadout;

		/// <summary>
		/// This is the loadout health scaled by the difficulty modifier; it is the denominator in
		/// ReceiveDamage and the base of HitValue.
		/// </summary>
		internal int initialHP;
		internal GraphicElement graphic;

		public EnemyType enemyType
		{
			get { return this._enemyType; }
		}

		public uint EnemyLevel
		{
			get { return this._enemyLevel; }
		}

		public int HP
		{
			get;
			internal set;
		}

		public Color color
		{
			get { return _ai.ColorState; }
		}

		protected ParticleBoss explosion;
		public ParticleBoss trail;
		protected ParticleBoss bonusPoint;

		public EnemyAI AI
		{
			get { return _ai; }
		}

		public int HitValue
		{
			get
			{
				if (_ai != null)
					return _ai.HitValue;
				else
					return 0;
			}
		}

		#region Static Variables
		
		/// <summary>
		/// Built once and shared by every escape-pod drop. spawnEscapePod overwrites its bounds
		/// before each use, and the four-entry color pool gives the pod a random one of four
		/// colors.
		/// </summary>
		private static SpawnParameters _escapeSpawnParameter;

		private static SpawnParameters escapeSpawnParameter
		{
			get
			{
				if (_escapeSpawnParameter == null)
					_escapeSpawnParameter = new SpawnParameters(new SpawnData()
					{
						ColorPool = new int[] { 0, 1, 2, 3 },
						LevelPool = new uint[] { 0 },
						LoadoutPool = new int[] { 0 },
						MinY = 0,
						MaxY = 0,
						MaxX = 0,
						MinX = 0,
						TypePool = new int[] { (int)EnemyType.EscapePod },
						PathPool = new PathData[] { }
					});
				return _escapeSpawnParameter;
			}
		}
		#endregion

		#region Constructors
		public Enemy(EnemyType enemyType, uint tier, Color color, Color[] colorRange, float X = 0, float Y = 0, Path path = null, uint loadout = 0)
			: base(X, Y, 0)
		{
			_enemyType = enemyType;
			_enemyLoadout = loadout;
			_enemyLevel = tier;
			Initialize(color, colorRange, path, loadout);
		}

		/// <summary>
		/// Leaves the enemy unconfigured; setupEnemy must supply type, position, AI and graphics
		/// before it is usable.
		/// </summary>
		public Enemy()
			: base(0, 0, 0)
		{ }

		/// <summary>
		/// The fields are stored before Initialize because SetTypeAndLoadout and SetAI read them
		/// rather than the parameters.
		/// </summary>
		public void setupEnemy(EnemyType enemyType, uint tier, Color color, Color[] colorRange, float X = 0f, float Y = 0f, Path path = null, uint loadout = 0)
		{
			this.X = X;
			this.Y = Y;

			_enemyType = enemyType;
			_enemyLoadout = loadout;
			_enemyLevel = tier;
			Initialize(color, colorRange, path, loadout);
		}

		public Enemy(float X = 0, float Y = 0)
			: base(X, Y, 0)
		{

		}

		/// <summary>
		/// Initialize first builds a default StraightDown AI with color 0, and the given AI then
		/// replaces it. The given AI must not already have an entity, or the Entity setter throws.
		/// </summary>
		public Enemy(EnemyAI ai, float X = 0, float Y = 0)
			: base(X, Y, 0)
		{
			_enemyType = EnemyType.StraightDown;
			Initialize(GameData.ColorRef[0], new Color[] { GameData.ColorRef[0] });
			_ai = ai;
			_ai.Entity = this;
		}

		#endregion

		#region Factory Method

		public static Enemy GenerateEnemy(SpawnParameters data)
		{
			int spawnX, spawnY;
			// Each pool entry is equally likely; pools hold enum values as plain ints.
			EnemyType enemyType = (EnemyType)data.TypePool[Utils.random.Next(data.TypePool.Length)];
			uint enemyTier = data.LevelPool[Utils.random.Next(data.LevelPool.Length)];
			// Random.Next excludes the upper bound and returns MinX when MinX equals MaxX, which
			// places escape pods at an exact point.
			spawnX = Utils.random.Next(data.MinX, data.MaxX);
			spawnY = Utils.random.Next(data.MinY, data.MaxY);

			//Special cases
			if (data.TypePool[0] == (int)EnemyType.Carrier || data.TypePool[0] == (int)EnemyType.Bomber)
			{ //Comes from the sides
				spawnX = Utils.random.NextDouble() < 0.5 ? -150 : GameData.bufferWidth + 150;
				spawnY = 120;
			}


			Path path;
			Color color;
			Color[] colorRange;
			uint enemyLoadout = (uint)(data.LoadoutPool.Length > 0 ? data.LoadoutPool[Utils.random.Next(data.LoadoutPool.Length)] : 0);

			// Bosses are constructed directly, without setupEnemy, a spawner or the EnemyAdded
			// count.
			if(enemyType == EnemyType.Boss1)
			{
				return new bosses.Boss1();
			}
			else if(enemyType == EnemyType.Boss2)
			{
				return new bosses.Boss2();
			}
			else if(enemyType == EnemyType.Boss3)
			{
				return new bosses.Boss3();
			}
			else if (enemyType == EnemyType.Bomb)
			{
				// Bombs return here, before the New Game Plus tier override.
				return BombEnemy.GenerateBomb(data);
			}

			if (GameData.NewGamePlus && enemyType != EnemyType.EscapePod && enemyType != EnemyType.Bonus)
			{
				enemyTier = MaxTier;
			}

			color = GameData.ColorRef[data.ColorPool[Utils.random.Next(data.ColorPool.Length)]];

			// The range holds at most the first four pool colors, in pool order. With pool {2, 0,
			// 3, 1, 1} it is ColorRef[2], [0], [3], [1], while the chosen color may be any entry.
			if (data.ColorPool.Length <= 4)
				colorRange = new Color[data.ColorPool.Length];
			else
				colorRange = new Color[4];

			for (int i = 0; i < colorRange.Length; i++)
				colorRange[i] = GameData.ColorRef[data.ColorPool[i]];

			LoadoutInfo loadoutInfo = GameData.GetLoadoutInfo(enemyType, enemyTier, enemyLoadout);

			GraphicData graphicData = GameData.GetGraphicData(loadoutInfo.GraphicConfiguration);

			//Fix to use spawn point instead of top left
			spawnX -= graphicData.Width / 2;
			spawnY -= graphicData.Height / 2;

			// The picked point is the center: Width 40 and a pick of 100 give a left edge of 80,
			// and adding half the size back starts the path at 100.
			if (data.PathPool.Length > 0)
			{
				path = new Path(spawnX + graphicData.Width / 2, spawnY + graphicData.Height / 2,
					data.PathPool[Utils.random.Next(data.PathPool.Length)]);
				path.setAngleToNode(spawnX + graphicData.Width / 2, spawnY + graphicData.Height / 2, 1);
			}
			else
				path = null;

			// setSpawner must follow setupEnemy because it reads the stored type, tier and loadout
			// and the new AI.
			Enemy e = Level.Instance.create(typeof(Enemy), false) as Enemy;
			e.setupEnemy(enemyType, enemyTier, color, colorRange, spawnX, spawnY, path, enemyLoadout);
			Enemy.setSpawner(e);

			Level.Instance.EnemyAdded();
			return e;
		}
		#endregion

		#region Initializers

		/// <summary>
		/// Initializes tentacles, HP and AI
		/// </summary>
		/// <param name="loadout">The indexed loadout.</param>
		protected virtual void Initialize(Color color, Color[] colorRange, Path path = null, uint loadout = 0)
		{
			// Uses the stored fields, not the loadout parameter, and sets both HP and initialHP to
			// the loadout's health.
			LoadoutInfo loadoutData = SetTypeAndLoadout(_enemyType, _enemyLevel, _enemyLoadout);

			//modify HP
			if (enemyType != EnemyType.EscapePod && enemyType != EnemyType.Bonus)
			{
				// Health 3 with a modifier of 2 becomes 6; escape pods and bonus ships keep their
				// base health.
				initialHP *= GameData.difficultyModifier;
			}

			HP = initialHP;

			// Must run before the lines below, which all go through the new AI.
			SetAI(color, colorRange, path, loadout);

			AI.MaxVelocity = loadoutData.MaxVelocity;
			AI.Acceleration = loadoutData.Acceleration;
			// Set last, so a loadout velocity above MaxVelocity raises the cap through the
			// Velocity setter instead of being clipped.
			AI.Velocity = loadoutData.Velocity;

			//turning speed modifier
			if (AI.Path != null)
				AI.Path.angleThreshold = loadoutData.AngleChange;

			// Uses the scaled health, so 6 HP is worth 600.
			_ai.HitValue = initialHP * 100;

			//NewGame+ speed boost
			if (GameData.NewGamePlus)
			{
				AI.MaxVelocity += 1.5;
				AI.Velocity += 1.5;

				// Only enemies that already accelerate gain acceleration, so constant-speed ones
				// stay constant.
				if (AI.Acceleration != 0)
					AI.Acceleration += 0.01;
			}

			explosion = ParticleDatabase.enemyExplosion();
			trail = ParticleDatabase.enemySmoke();

			explosion.Width = trail.Width = this.Width;
			explosion.Height = trail.Height = this.Height;

			bonusPoint = enemyType == EnemyType.Bonus ? ParticleDatabase.bonusShipPoint() : null;
		}

		/// <summary>
		/// Starts the AI.
		/// </summary>
		protected virtual void SetAI(Color color, Color[] colorRange, Path path = null, uint loadout = 0)
		{
			// Splitter loadouts 0 to 2 choose their own AI, and any other Splitter loadout falls
			// back to the plain one. Escape pods never receive the path.
			switch (this._enemyType)
			{
				case EnemyType.Kamikaze:
					this._ai = new KamikazeAI(color, colorRange, this, path);
					break;
				case EnemyType.Splitter:
					if (loadout == 0)
						this._ai = new SplitterAI(color, colorRange, this, path);
					else if (loadout == 1)
						this._ai = new Splitter_Split_AI(true, color, colorRange, this, path);
					else if (loadout == 2)
						this._ai = new Splitter_Split_AI(false, color, colorRange, this, path);
					else
						this._ai = new EnemyAI(color, colorRange, this, path);
					break;
				case EnemyType.Graphic:
					this._ai = new GraphicAI(color, colorRange, this, path);
					break;
				case EnemyType.EscapePod:
					this._ai = new EscapePodAI(color, colorRange, this, null);
					break;
				case EnemyType.Bomb:
					this._ai = new BombAI(color, colorRange, this, path);
					break;
				default:
					this._ai = new EnemyAI(color, colorRange, this, path);
					break;
			}
		}

		/// <summary>
		/// Sets the type and loadout.
		/// </summary>
		/// <param name="type">Type of enemy.</param>
		/// <param name="tier">Difficulty tier of enemy. </param>
		/// <param name="loadout">Indexed loadout.</param>
		protected virtual LoadoutInfo SetTypeAndLoadout(EnemyType type, uint tier, uint loadout)
		{
			// Fills health, hitbox and graphic from the loadout's graphic configuration and
			// returns the loadout so Initialize can read its motion values.
			LoadoutInfo loadoutInfo = GameData.GetLoadoutInfo(type, tier, loadout);
			GraphicData graphicData = GameData.GetGraphicData(loadoutInfo.GraphicConfiguration);

			this.HP = this.initialHP = loadoutInfo.Health;
			setHitbox(graphicData.Width, graphicData.Height, 0, 0);

			// A graphic element is created only when a sprite sheet path is set.
			if(graphicData.SpritesheetPath != null)
				this.graphic = new GraphicElement(this, graphicData.SpritesheetPath, graphicData.OverlayKey, graphicData.ColorKey);

			foreach (TentacleData td in graphicData.TentacleConfiguration)
			{
				this.graphic.AddTentacle(td);
			}

			return loadoutInfo;
		}

		#endregion

		public virtual float ReceiveDamage(int damage)
		{
			// No damage is taken while the bottom is less than 10, after death, or by Graphic
			// enemies; in these cases the result is 0.
			if (this.bottom < 10 || this.HP <= 0 || this._enemyType == EnemyType.Graphic)
				return 0;

			int previousHP = this.HP;
			this.HP -= damage;

			if (HP < 0)
				HP = 0;

			if (this.HP <= 0)
			{
				// One draw serves the whole switch. The pod chance is 4% for small ships, 7% for
				// bombers and splitters, and 20% for carriers and kamikazes; unlisted types get no
				// pod and no sound.
				double rand = Utils.random.NextDouble();
				switch (this._enemyType)
				{
					case EnemyType.EscapePod:

						SoundManager.playSound("FX_inGame_shipEscape");
						break;
					case EnemyType.Bonus:

						PlayerStatus.BonusKills += 2;
						if (bonusPoint != null)
						{
							bonusPoint.X = this.centerX;
							bonusPoint.Y = this.centerY;

							bonusPoint.burst(1);
							bonusPoint.kill();
						}

						SoundManager.playSound("FX_inGame_shipBonus");
						break;
					case EnemyType.StraightDown:
					case EnemyType.Sine:
					case EnemyType.Node:
					case EnemyType.SpaceInvader:
						//Small 4% chance of spawning extra life/power up
						if (rand <= 0.04)
							spawnEscapePod();

						SoundManager.playSound("FX_inGame_impactKill");
						break;
					case EnemyType.Bomber:
						//Extra chance of spawning extra life/power up
						if (rand <= 0.07)
							spawnEscapePod();

						SoundManager.playSound("FX_inGame_impactKill_bomber");
						Utils.flash.start(Color.White, 0.5f);
						Utils.quake.start(0.2f, 100);
						break;
					case EnemyType.Splitter:
						//Extra chance of spawning extra life/power up
						if (rand <= 0.07)
							spawnEscapePod();

						SoundManager.playSound("FX_inGame_impactKill");
						break;
					case EnemyType.Carrier:
						//Extra chance of spawning extra life/power up
						if (rand <= 0.20)
							spawnEscapePod();

						SoundManager.playSound("FX_inGame_impactKill_bomber");
						Utils.flash.start(Color.White, 0.5f);
						Utils.quake.start(0.2f, 100);
						break;
					case EnemyType.Kamikaze:
						if (rand <= 0.20)
							spawnEscapePod();

						SoundManager.playSound("FX_inGame_impactKill");
						break;
				}

				this.world.recycle(this);


				
			}

			// The cast makes this a float division of the HP actually removed by initialHP. With
			// initialHP 6, HP 4 and damage 3 it gives 3/6 = 0.5; with HP 1 and damage 5 it gives
			// 1/6.
			return (float)(previousHP - (HP < 0 ? 0 : HP)) / this.initialHP;
		}

		private void spawnEscapePod()
		{
			// Setting min and max to the same center makes GenerateEnemy place the pod exactly
			// there, then shift it to its top-left by half its own size.
			escapeSpawnParameter.MaxX = escapeSpawnParameter.MinX = (int)(this.X + this.halfWidth);
			escapeSpawnParameter.MaxY = escapeSpawnParameter.MinY = (int)(this.Y + this.halfHeight);
			this.world.add(GenerateEnemy(escapeSpawnParameter));
		}

		public virtual void SetColor(Color color)
		{
			this.graphic.SetColor(color);
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		public override void update()
		{
			base.update();

			this.trail.X = this.X;
			this.trail.Y = this.Y;

			if (_ai != null)
				_ai.Update();

			// Recycling does not end this method; the color sync and player-line check below still
			// run.
			if (!this.collideRect(this.X, this.Y, DaldeRio.engineCore.GameData.ACTIVEAREA))
				this.world.recycle(this);

			// The graphic is recolored only when it differs from the AI color.
			if (graphic.GetColor() != _ai.ColorState)
				graphic.SetColor(_ai.ColorState);

			//Enemies reaching the player line deal damage
			if (this.bottom >= GameData.playerHitY)
			{
				this.world.recycle(this);

				// The enemy is always recycled here, but the player is hurt only when the enemy's
				// center is inside the virtual camera.
				if (DaldeRio.engineCore.GameData.virtualCam.collidePoint(0, 0, this.centerX, this.centerY))
				{
					PlayerStatus.ReceiveDamage(1);
				}
			}

			// The draw layer grows with X + Y, clamped at 0: X 200 and Y 300 give 0.5 + 500 /
			// 100000 = 0.505.
			float finalLayer = this.X + this.Y;
			if (finalLayer < 0)
				finalLayer = 0;
			this.layer = 0.5f + finalLayer / 100000;
		}

		/// <summary>
		/// Render this instance.
		/// </summary>
		public override void render()
		{
			base.render();

			if (graphic != null)
				graphic.Render();
		}

		public static string GetTargetEnemyTypeFromColor(Color color)
		{
			// The color must be an entry of ColorRef; its index, read as a ColorType, picks the
			// suffix after ENEMY_.
			int colorIndex = Array.IndexOf(GameData.ColorRef, color);
			if (colorIndex == -1)
				throw new ArgumentException("Invalid color!");

			return "ENEMY_" + ((GameData.ColorType)colorIndex).GetStringValue();
		}

		#region EntityBase Methods
		public override void added()
		{
			// The particle systems join the world with the enemy, and the trail starts emitting at
			// once.
			this.world.add(this.explosion);

			if (this.trail != null)
			{
				this.world.add(this.trail);
				this.trail.start();
			}

			if (this.bonusPoint != null)
				this.world.add(this.bonusPoint);

			base.added();
		}

		public override void removed()
		{
			if (this.explosion != null)
			{
				// The explosion reads the AI color here, so this must run before _ai is cleared;
				// 20 particles fade from that color to black.
				this.explosion.X = this.X;
				this.explosion.Y = this.Y;
				this.explosion.colorStart = this.AI.ColorState;
				this.explosion.colorEnd = Color.Black;

				this.explosion.burst(20);
				this.explosion.kill();
			}

			if (this.bonusPoint != null)
				this.bonusPoint.kill();

			if (this.trail != null)
				this.trail.kill();

			_ai = null;
			
			if (this.graphic != null)
			{
				this.graphic.dispose();
			}

			(this.world as Level).EnemyRemoved();
			base.removed();
		}
		#endregion

		public static void setSpawner(Enemy e)
		{
			// Defaults for spawn count, cooldown and spawn point; only carriers and bombers reach
			// the end and get a spawner.
			int spawns = -1;
			double cooldown = 1600.0;
			Point[] spawnPoints = new Point[] { new Point(0, 0) };
			SpawnData spawnData;

			switch (e._enemyType)
			{
				case EnemyType.Carrier:
					//default
					spawnData = new SpawnData
					{
						TypePool = new int[] { (int)EnemyType.SpaceInvader },
						LevelPool = new uint[] { 0 },
						LoadoutPool = new int[] { 0 },
						ColorPool = new int[] { 0 },
						MinX = 0,
						MinY = 0,
						MaxX = 0,
						MaxY = 0
					};

					spawns = -1;
					// With uint arithmetic, tier 0 gives 1600 and tier 2 gives 1200.
					cooldown = (1600 - 200 * e._enemyLevel);

					spawnPoints = new Point[] { new Point(144, 70) };
					// The carrier's loadout picks what it launches, always at the carrier's own
					// tier. Loadout 0 or any unlisted value gives Sine in colors 0 and 1, 1 gives
					// SpaceInvader, 2 gives Splitter and 3 gives Kamikaze.
					switch (e._enemyLoadout)
					{
						case 0:
						default:
							spawnData.TypePool = new int[] { (int)EnemyType.Sine };
							spawnData.ColorPool = new int[] { 0, 1 };
							spawnData.LevelPool = new uint[] { e._enemyLevel };
							break;
						case 1:
							spawnData.TypePool = new int[] { (int)EnemyType.SpaceInvader };
							spawnData.ColorPool = new int[] { 1, 2, 3 };
							spawnData.LevelPool = new uint[] { e._enemyLevel };
							break;
						case 2:
							spawnData.TypePool = new int[] { (int)EnemyType.Splitter };
							spawnData.ColorPool = new int[] { 0, 1, 2, 3 };
							spawnData.LevelPool = new uint[] { e._enemyLevel };
							break;
						case 3:
							spawnData.TypePool = new int[] { (int)EnemyType.Kamikaze };
							spawnData.ColorPool = new int[] { 0, 1, 2, 3 };
							spawnData.LevelPool = new uint[] { e._enemyLevel };
							break;
					}
					break;
				case EnemyType.Bomber:
					spawns = -1;
					switch (e._enemyLevel)
					{
						case 0:
						default:
							cooldown = 2000;
							break;
						case 1:
							cooldown = 2000;
							break;
						case 2:
							cooldown = 2000;
							break;
					}
					// Two launch points, 22 pixels in from each side of the bomber, at y 63.
					spawnPoints = new Point[] { new Point(22, 35 + 28), new Point((int)e.Width - 22, 35 + 28) };
					// Bombs take the bomber's tier and a color index equal to its loadout, capped
					// at 3, so loadout 5 gives color 3.
					SpawnData bombSpawn = new SpawnData
					{
						TypePool = new int[] { (int)EnemyType.Bomb },
						LevelPool = new uint[] { e._enemyLevel },
						LoadoutPool = new int[] { 0 },
						ColorPool = new int[] { e._enemyLoadout < 4 ? (int)e._enemyLoadout : 3 },
						MinX = 0,
						MinY = 0,
						MaxX = 0,
						MaxY = 0
					};
					spawnData = bombSpawn;
					break;
				default:
					return; //Do nothing
			}

			// The path pool is built from the spawn data before the Spawner is created from it.
			spawnData.PathPool = editor.Game3Editor.getPathFromData(spawnData);

			e.AI.spawner = new Spawner(e.AI, spawnData)
			{
				MaxSpawns = spawns,
				SpawnCooldown = cooldown,
				SpawnPoints = spawnPoints
			};
		}

		#region Embedded classes
		/// <summary>
		/// Copies SpawnData into its runtime form. The arrays are shared by reference, and
		/// spawnEscapePod changes the bounds of this object only.
		/// </summary>
		public class SpawnParameters
		{
			public int[] TypePool;
			public int[] ColorPool;
			public uint[] LevelPool;
			public int[] LoadoutPool;
			public Path.Data[] PathPool;
			public int MinX;
			public int MinY;
			public int MaxX;
			public int MaxY;

			public SpawnParameters(SpawnData data)
			{
				TypePool = data.TypePool;
				ColorPool = data.ColorPool;
				LevelPool = data.LevelPool;
				LoadoutPool = data.LoadoutPool;
				MinX = data.MinX;
				MinY = data.MinY;
				MaxX = data.MaxX;
				MaxY = data.MaxY;

				List<Path.Data> pathList = new List<Path.Data>();
				Path.Data p;

				foreach (PathData pathFromXml in data.PathPool)
				{
					// Positional XML paths become node paths; every other type becomes a plain
					// path.
					if (pathFromXml.Type == (int)xml.pathData.type.positional)
						p = new Path.Data.NodeData(pathFromXml);
					else
						p = new Path.Data.PathData(pathFromXml);

					pathList.Add(p);
				}
				PathPool = pathList.ToArray();
			}
		}

		/// <summary>
		/// Pools store these as ints, so the member order fixes what each stored number means.
		/// </summary>
		public enum EnemyType
		{
			StraightDown,
			Sine,
			Bomber,
			Kamikaze,
			Node,
			SpaceInvader,
			Carrier,
			Bomb,
			Splitter,
			EscapePod,
			Graphic,
			Bonus,
			Boss1,
			Boss2,
			Boss3
		}
		#endregion
	}
}
