/*
 * Runs a multi-stage boss as a phase state machine. Each frame, update advances the timers, sways
 * the body and hands off to a helper for the current phase. The CurrentPhase setter calls
 * ChangePhase once per real change, which resets phaseT and swaps hit areas and sprites. In the
 * first stage four colored gems take turns firing one bomb volley each, and ReceiveDamage drains
 * only the active gem. Once every gem is at zero, a skull repeatedly descends and must be pushed
 * back by damage six times while splitter and sine enemies spawn; the final stage then cycles the
 * skull color, spawns rows of falling enemies and sends damage to body HP. Difficulty values
 * depend on player count and New Game Plus, and render draws all thirteen parts in one
 * flash-shaded sprite batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.sound;
using BrabeVik.effects;
using DaldeRio.engineCore.render;

using dataClasses.levelStructure;

namespace BrabeVik.objects.bosses
{
	public class Boss3 : Enemy
	{
		/// <summary>
		/// Assigning the phase that is already current does nothing, so staying in a phase needs
		/// manual resets (see phase1_findNextPhase). ChangePhase can assign this property itself,
		/// which runs a nested ChangePhase before the outer one returns.
		/// </summary>
		public Phases CurrentPhase
		{
			get
            {
                return _currentPhase;
            }
            set
            {
                if (_currentPhase == value)
                    return;

                _currentPhase = value;
                ChangePhase();
            }
		}
		protected Phases _currentPhase;

		/// <summary>
		/// Milliseconds since the current phase began. ChangePhase zeroes it. During a gem phase,
		/// bombPhase adds the frame time a second time while no bomb from the last volley is still
		/// in a world, so the phase delay runs out twice as fast then.
		/// </summary>
		protected double phaseT;
		protected RenderObject
			SkullOver, SkullColor, JawOver, JawColor,
			Headdress, TopOver, Heart,
			GemR, GemG, GemB, GemY,
			LaserLeft, LaserRight;

		/// <summary>
		/// Order of play: Intro, then BombR, BombG, BombB and BombY in rotation, then
		/// Phase1TransitionOut, then a loop of FistFace_Randomize, FistFace_Attack and
		/// FistFace_Wait, then Phase2TransitionOut and Phase3. Both TransitionOut phases reassign
		/// the phase inside ChangePhase, so while a world exists update does not act on them.
		/// </summary>
		public enum Phases
		{
			None,
			Intro,
			BombR,
			BombG,
			BombB,
			BombY,
			Phase1TransitionOut,
			FistFace_Randomize,
			FistFace_Attack,
			FistFace_Wait,
			Phase2TransitionOut,
			Phase3,
			Phase3TransitionOut,
			Phase4
        }

		/// <summary>
		/// Arms exactly one bomb volley. It is set on entering a gem phase or on staying in the
		/// same gem, and cleared when bombPhase fires.
		/// </summary>
		protected bool fireReady = true;
		/// <summary>
		/// Per-gem health, initialGemHP times the player multiplier; a gem at zero is skipped by
		/// phase1_findNextPhase.
		/// </summary>
		protected int R_HP, G_HP, B_HP, Y_HP;
		/// <summary>
		/// Hit areas this boss has added to the world for the current phase. ChangePhase, a gem's
		/// destruction and removed() take them all out and clear the list.
		/// </summary>
		protected List<HitArea> HitAreas = new List<HitArea>();
		/// <summary>
		/// Starts at 0; the resting Y that FistFace_Wait retracts the skull sprites to.
		/// </summary>
		protected int skullFistStart;
		/// <summary>
		/// Hit area OffsetY at or below which the pushed-back skull counts as a hit against the
		/// boss.
		/// </summary>
		protected int skullFistHITSKULL = 50;
		/// <summary>
		/// Index into GameData.ColorRef for the skull's current color, from 0 to 3.
		/// </summary>
		protected int skullFistColor;
		/// <summary>
		/// Pixels per frame the skull descends; it also scales the retraction speed and the
		/// pushback from damage.
		/// </summary>
		protected float skullFistSpeed = 1;
		/// <summary>
		/// Skull Y at which the descent in FistFace_Randomize ends and the attack starts.
		/// </summary>
		protected int skullFistColorStop = 120;
		protected HitArea skullFistHitArea;
		/// <summary>
		/// Periods in milliseconds for the half-period timers; each is reassigned from player count
		/// or New Game Plus during the phases that use it.
		/// </summary>
		protected double splitterSpawnTime = 2500;
		protected double sineSpawnTime = 700;
		protected double straightSpawnTime = 2500;
		protected int skullFistSpawn = 10;
		/// <summary>
		/// Push-backs still needed. At 3 the boss drops and lasers join the attack; at 0 the fist
		/// stage ends.
		/// </summary>
		protected int SkullFistHP = 6;
		/// <summary>
		/// Spawn side alternates; because it starts true, the first splitter comes from the left
		/// point.
		/// </summary>
		protected bool lastSplitter_Right = true;

		protected double t;
		/// <summary>
		/// Base gem health before the multiplier, and also the divisor for the fraction
		/// ReceiveDamage returns for gems.
		/// </summary>
		protected int initialGemHP = 100;

		protected SpawnData bombData;
		protected Enemy.SpawnParameters bombParameters;
		protected SpawnData SplitterData;
		protected Enemy.SpawnParameters SplitterParameters;
		protected SpawnData SineData;
		protected Enemy.SpawnParameters SineParameters;
		protected SpawnData StraightData;
		protected Enemy.SpawnParameters StraightParameters;
		Enemy.SpawnParameters Splitter_Split_Left;
		Enemy.SpawnParameters Splitter_Split_Right;

		/// <summary>
		/// Bomb muzzle offsets from the boss position, used by update in R, G, B, Y order. Indices
		/// 2 and 3 also place the two laser sprites.
		/// </summary>
		protected Vector2[] bombSpawns = new[] {
			new Vector2(-219, 50), new Vector2(219, 50),
			new Vector2(-148, -70), new Vector2(148, -70)
		};

		/// <summary>
		/// Splitter offsets from the boss position; spawnSplitters reads index 2 for the left point
		/// and 3 for the right.
		/// </summary>
		protected Vector2[] splitSpawns = new[] {
			new Vector2(-226, 193), new Vector2(226, 193),
			new Vector2(-403, -5), new Vector2(403, -5)
		};

		/// <summary>
		/// Bombs from the latest volley. Any one of them still in a world stops bombPhase from
		/// doubling the phase timer.
		/// </summary>
		List<Entity> activeBombs = new List<Entity>();

		/// <summary>
		/// One hit area per gem, built once and kept in the world only while that gem's phase is
		/// current.
		/// </summary>
		HitArea HitArea_BombR, HitArea_BombG, HitArea_BombB, HitArea_BombY;

		/// <summary>
		/// Flash strength from 0 to 1 fed to the boss shader. It is set to 1 only once it has
		/// decayed to 0, so a new hit cannot restart a running flash.
		/// </summary>
		float hitWhite;

		/// <summary>
		/// Starts centered horizontally at y -300, above the play area, so Intro can lower it into
		/// view.
		/// </summary>
		public Boss3()
			:base(GameData.ACTIVEAREA.Center.X, -300)
		{
			ContentType = AssetLoader.ContentType.Level;

			_ai = new ai.EnemyAI(GameData.ColorRef[0], GameData.ColorRef, this, null);
			base.type = "BOSS";

			setHitbox(1, 222);

			//setup our initial values
			float multiplier = 1f;
			// Scales body and gem health. One player gets 1 (3.5 with New Game Plus), two get 1
			// (2), three get 1.5 (3) and four get 1.5 (3.5). For example, four players on New Game
			// Plus get 1750 HP and 350 per gem. Any other count takes the one-player values.
			switch(PlayerStatus.TotalPlayers)
			{
				case 1:
				default:
					multiplier = GameData.NewGamePlus ? 3.5f : 1;
					break;
				case 2:
					multiplier = GameData.NewGamePlus ? 2.0f : 1;
					break;
				case 3:
					multiplier = GameData.NewGamePlus ? 3f : 1.5f;
					break;
				case 4:
					multiplier = GameData.NewGamePlus ? 3.5f : 1.5f;
					break;
			}
			HP = initialHP = (int)(500 * multiplier);
			// HitValue is a hundred times the starting HP, which is 50000 at multiplier 1.
			_ai.HitValue = initialHP * 100;
			R_HP = G_HP = B_HP = Y_HP = (int)(initialGemHP * multiplier);

			explosion = ParticleDatabase.enemyExplosion();

			// First throws if no active world is a Level, so the boss has to be created while a
			// level is loaded.
			Level level = EngineCore.activeWorlds.First(fl => fl is Level) as Level;

			level.EnemyAdded();

			//setup the render objects
			TopOver = new RenderObject(this) {layerOffset = 4e-07f};
			TopOver.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_TOP"));
			Heart = new RenderObject(this) {layerOffset = 3e-07f, X = 4, Y = -129};
			Heart.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_HEART"));
			// The lasers sit 30 px above the two lower bomb points and have no sprite until
			// skullCycle gives them one.
			LaserLeft = new RenderObject(this) {layerOffset = 0, X = bombSpawns[2].X, Y = bombSpawns[2].Y - 30};
			LaserRight = new RenderObject(this) {layerOffset = 0, X = bombSpawns[3].X, Y = bombSpawns[3].Y - 30};
			GemR = new RenderObject(this) {layerOffset = 2e-07f};
			GemR.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_RED_INACTIVE"));
			GemG = new RenderObject(this) {layerOffset = 2e-07f};
			GemG.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_GREEN_INACTIVE"));
			GemB = new RenderObject(this) {layerOffset = 2e-07f};
			GemB.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_BLUE_INACTIVE"));
			GemY = new RenderObject(this) {layerOffset = 2e-07f};
			GemY.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_YELLOW_INACTIVE"));

			Headdress = new RenderObject(this) {layerOffset = 8e-07f};
			Headdress.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_MIDDLE"));
			// The four skull and jaw layers start at skullFistStart and are kept at the same Y
			// whenever the skull moves.
			SkullOver = new RenderObject(this) {layerOffset = 1e-06f, Y = skullFistStart};
			SkullOver.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_SKULL"));
			SkullColor = new RenderObject(this) {layerOffset = 1.2e-06f, Y = skullFistStart};
			SkullColor.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_SKULL_COLOR"));
			JawOver = new RenderObject(this) {layerOffset = 1.4e-06f, Y = skullFistStart};
			JawOver.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_JAW"));
			JawColor = new RenderObject(this) {layerOffset = 1.6e-06f, Y = skullFistStart};
			JawColor.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_JAW_COLOR"));

			// Bomb template; bombPhase overwrites its position and color before each volley.
			bombData = new SpawnData()
			{
				TypePool = new int[]{ (int)EnemyType.Bomb },
				LevelPool = new uint[] { 2 },
				LoadoutPool = new int[] { 0 },
				ColorPool = new int[] { 0 },
			};
			bombData.MinX = 0;
			bombData.MaxX = 0;
			bombData.MinY = 0;
			bombData.MaxY = 0;
			bombData.PathPool = editor.Game3Editor.getPathFromData(bombData);
			bombParameters = new Enemy.SpawnParameters(bombData);

			// Sine enemies spawn anywhere between x 100 and 1180 at y -100, in any of the four
			// colors.
			SineData = new SpawnData()
			{
				TypePool = new int[]{ (int)EnemyType.Sine },
				LevelPool = new uint[] { 2 },
				LoadoutPool = new int[] { 0 },
				ColorPool = new int[] { 0, 1, 2, 3 },
			};
			SineData.MinX = 100;
			SineData.MinY = -100;
			SineData.MaxX = 1180;
			SineData.MaxY = -100;
			SineData.PathPool = editor.Game3Editor.getPathFromData(SineData);
			SineParameters = new Enemy.SpawnParameters(SineData);

			SplitterData = new SpawnData()
			{
				TypePool = new int[]{ (int)EnemyType.Sine },
				LevelPool = new uint[] { 2 },
				LoadoutPool = new int[] { 0 },
				ColorPool = new int[] { 0 },
			};
			SplitterData.MinX = 100;
			SplitterData.MinY = -100;
			SplitterData.MaxX = 1180;
			SplitterData.MaxY = -100;
			SplitterData.PathPool = editor.Game3Editor.getPathFromData(SplitterData);
			SplitterParameters = new Enemy.SpawnParameters(SplitterData);

			// Straight-down template; spawnStraightLine sets MinX and MaxX to each column in turn.
			StraightData = new SpawnData()
			{
				TypePool = new int[]{ (int)EnemyType.StraightDown },
				LevelPool = new uint[] { 2 },
				LoadoutPool = new int[] { 0 },
				ColorPool = new int[] { 0, 1, 2, 3 },
			};
			StraightData.MinX = 0;
			StraightData.MinY = -100;
			StraightData.MaxX = 0;
			StraightData.MaxY = -100;
			StraightData.PathPool = editor.Game3Editor.getPathFromData(StraightData);
			StraightParameters = new Enemy.SpawnParameters(StraightData);

			// The left and right splitter templates differ only in loadout; spawnSplitters sets
			// their position and color.
			SpawnData splitData = new SpawnData()
			{
				TypePool = new int[]{ (int)EnemyType.Splitter },
				LevelPool = new uint[] { 3 },
				LoadoutPool = new int[] { 1 },
				ColorPool = new int[] { 0, 1, 2, 3 },
			};
			splitData.MinY = 0;
			splitData.MaxY = 0;
			splitData.MinX = 0;
			splitData.MaxX = 0;
			splitData.PathPool = editor.Game3Editor.getPathFromData(splitData);
			Splitter_Split_Left = new Enemy.SpawnParameters(splitData);

			splitData = new SpawnData()
			{
				TypePool = new int[]{ (int)EnemyType.Splitter },
				LevelPool = new uint[] { 3 },
				LoadoutPool = new int[] { 2 },
				ColorPool = new int[] { 0, 1, 2, 3 },
			};
			splitData.MinY = 0;
			splitData.MaxY = 0;
			splitData.MinX = 0;
			splitData.MaxX = 0;
			splitData.PathPool = editor.Game3Editor.getPathFromData(splitData);
			Splitter_Split_Right = new Enemy.SpawnParameters(splitData);

			// Gem hit areas are 68x68 at fixed offsets from the boss. Each uses the ColorRef index
			// its phase passes to bombPhase: 0 for R, 2 for G, 1 for B and 3 for Y.
			HitArea_BombR = new HitArea(this, 68, 68, -250f, 20f)
			{
				type = GetTargetEnemyTypeFromColor(GameData.ColorRef[0]),
				color = GameData.ColorRef[0]
			};
			HitArea_BombG = new HitArea(this, 68, 68, 182f, 20f)
			{
				type = GetTargetEnemyTypeFromColor(GameData.ColorRef[2]),
				color = GameData.ColorRef[2]
			};
			HitArea_BombB = new HitArea(this, 68, 68, -180f, -110f)
			{
				type = GetTargetEnemyTypeFromColor(GameData.ColorRef[1]),
				color = GameData.ColorRef[1]
			};
			HitArea_BombY = new HitArea(this, 68, 68, 112f, -110f)
			{
				type = GetTargetEnemyTypeFromColor(GameData.ColorRef[3]),
				color = GameData.ColorRef[3]
			};
		}

		/// <summary>
		/// Routes damage by phase. In a gem phase only that gem's health drops, and the return is
		/// the HP removed divided by initialGemHP: 10 damage on a 350 HP gem returns 0.1. In
		/// FistFace_Attack damage pushes the skull back and returns 0. In every other phase it hits
		/// body HP through the base class.
		/// </summary>
		public override float ReceiveDamage(int damage)
		{
			int previous_HP;

			switch(CurrentPhase)
			{
				case Phases.BombR:
					if(hitWhite == 0) hitWhite = 1;
					previous_HP = R_HP;
					R_HP -= damage;
					if(R_HP < 0) R_HP = 0;
					// A destroyed gem loses its hit area at once, but the phase keeps running
					// until update's delay has passed.
					if(R_HP <= 0)
					{
						GemR.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_RED_DESTROYED"));
						foreach(HitArea h in HitAreas)
							world.remove(h);
						HitAreas.Clear();
						Utils.flash.start(Color.White);
						Utils.quake.start(0.4f, 200);
					}
					return (float)(previous_HP - (R_HP < 0 ? 0 : R_HP)) / initialGemHP;
				case Phases.BombG:
					if(hitWhite == 0) hitWhite = 1;
					previous_HP = G_HP;
					G_HP -= damage;
					if(G_HP < 0) G_HP = 0;
					if(G_HP <= 0)
					{
						GemG.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_GREEN_DESTROYED"));
						foreach(HitArea h in HitAreas)
							world.remove(h);
						HitAreas.Clear();
						Utils.flash.start(Color.White);
						Utils.quake.start(0.4f, 200);
					}
					return (float)(previous_HP - (G_HP < 0 ? 0 : G_HP)) / initialGemHP;
				case Phases.BombB:
					if(hitWhite == 0) hitWhite = 1;
					previous_HP = B_HP;
					B_HP -= damage;
					if(B_HP < 0) B_HP = 0;
					if(B_HP <= 0)
					{
						GemB.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_BLUE_DESTROYED"));
						foreach(HitArea h in HitAreas)
							world.remove(h);
						HitAreas.Clear();
						Utils.flash.start(Color.White);
						Utils.quake.start(0.4f, 200);
					}
					return (float)(previous_HP - (B_HP < 0 ? 0 : B_HP)) / initialGemHP;
				case Phases.BombY:
					if(hitWhite == 0) hitWhite = 1;
					previous_HP = Y_HP;
					Y_HP -= damage;
					if(Y_HP < 0) Y_HP = 0;
					if(Y_HP <= 0)
					{
						GemY.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_YELLOW_DESTROYED"));
						foreach(HitArea h in HitAreas)
							world.remove(h);
						HitAreas.Clear();
						Utils.flash.start(Color.White);
						Utils.quake.start(0.4f, 200);
					}
					return (float)(previous_HP - (Y_HP < 0 ? 0 : Y_HP)) / initialGemHP;
				// Pushback per hit is damage times skullFistSpeed times the multiplier. For
				// example, 10 damage with one player and no New Game Plus moves the hit area up
				// 15. Three or four players take the default one-player values.
				case Phases.FistFace_Attack:
					float multiply = 1.5f;
					switch(PlayerStatus.TotalPlayers)
					{
						case 1:
						default:
							multiply = GameData.NewGamePlus ? 0.7f : 1.5f;
							break;
						case 2:
							multiply = GameData.NewGamePlus ? 1.3f : 2f;
							break;
					}

					skullFistHitArea.OffsetY -= damage * (skullFistSpeed * multiply);
					return 0;
				// Any phase not handled above, including Intro, FistFace_Wait and Phase3, damages
				// the body.
				default:
					if(hitWhite == 0) hitWhite = 1;

					// Runs only on the hit that takes HP from above zero to zero or below, and
					// only while the boss is in a world.
					if(HP > 0 && HP - damage <= 0 && world != null)
					{
						PlayerStatus.BonusKills += 2;
						SoundManager.playSound("FX_inGame_impactKill_boss");
						Utils.flash.start(Color.White);
						Utils.quake.start(0.4f, 200);

						// On the killing blow, spawns a screen-sized white AreaDamage of 100 at
						// the origin with fromPlayer set to -1.
						AreaDamage aoe = world.create(typeof(AreaDamage), true) as AreaDamage;
						aoe.renderObject.useSpriteSheet(null);
						aoe.color = Color.White;
						aoe.fromPlayer = -1;
						aoe.damage = 100;
						aoe.setHitbox(GameData.bufferWidth, GameData.bufferHeight);
						aoe.X = 0;
						aoe.Y = 0;
					}

					return base.ReceiveDamage(damage);
			}
		}

		/// <summary>
		/// Called by the CurrentPhase setter on each change. It resets phaseT, removes every hit
		/// area of the previous phase, then sets up the new phase's sprites and hit areas.
		/// </summary>
		protected void ChangePhase()
		{
			//if the world doesn't exist, (we're restarting,) stop executing.
			if(world == null)
				return;

			phaseT = 0;

			foreach(HitArea h in HitAreas)
				world.remove(h);
			HitAreas.Clear();

			switch(CurrentPhase)
			{
				// Entering a gem phase arms one volley, lights the gem and adds its hit area.
				case Phases.BombR:
					fireReady = true;
					GemR.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_RED_ACTIVE"));
					world.add(HitArea_BombR);
					HitAreas.Add(HitArea_BombR);
					break;
				case Phases.BombG:
					fireReady = true;
					GemG.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_GREEN_ACTIVE"));

					world.add(HitArea_BombG);
					HitAreas.Add(HitArea_BombG);
					break;
				case Phases.BombB:
					fireReady = true;
					GemB.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_BLUE_ACTIVE"));
					world.add(HitArea_BombB);
					HitAreas.Add(HitArea_BombB);
					break;
				case Phases.BombY:
					fireReady = true;
					GemY.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_YELLOW_ACTIVE"));
					world.add(HitArea_BombY);
					HitAreas.Add(HitArea_BombY);
					break;
				// Hands straight on to the skull stage; the nested assignment runs ChangePhase
				// again for FistFace_Randomize.
				case Phases.Phase1TransitionOut:
					CurrentPhase = Phases.FistFace_Randomize;
					break;
				case Phases.FistFace_Randomize:
					SoundManager.playSound("FX_inGame_Boss3_SkullDrop");
					// The lasers are hidden here and faded back in by skullCycle once SkullFistHP
					// is 3 or less.
					LaserLeft.color  = Color.Transparent;
					LaserRight.color  = Color.Transparent;
					break;
				case Phases.FistFace_Attack:
					// Builds a new 112x160 hit area for each attack at the skull's position,
					// colored by the skullFistColor rolled on the last descent frame. skullAttack
					// maps its offsets back to sprite X with the same W/2 - 60 shift.
					skullFistHitArea = new HitArea(this, 112, 160, SkullOver.X - (SkullOver.renderRect.Width / 2 - 60), SkullOver.Y)
					{
						type = GetTargetEnemyTypeFromColor(GameData.ColorRef[skullFistColor]),
						color = GameData.ColorRef[skullFistColor]
					};
					world.add(skullFistHitArea);
					HitAreas.Add(skullFistHitArea);

					break;
				case Phases.FistFace_Wait:
					break;
				// Strips the upper parts, two gems, lasers and jaw, then moves on to Phase3
				// through a nested ChangePhase.
				case Phases.Phase2TransitionOut:
					Utils.flash.start(Color.White);
					Utils.quake.start(0.4f, 200);
					Heart.useSpriteSheet(null);
					TopOver.useSpriteSheet(null);
					GemB.useSpriteSheet(null);
					GemY.useSpriteSheet(null);
					LaserLeft.useSpriteSheet(null);
					LaserRight.useSpriteSheet(null);
					JawOver.useSpriteSheet(null);
					JawColor.useSpriteSheet(null);
					CurrentPhase = Phases.Phase3;
					break;
				case Phases.Phase3:
					// The final-stage hit area is shorter, 112x115; finalPhase recolors it in
					// place instead of replacing it.
					skullFistHitArea = new HitArea(this, 112, 115, SkullOver.X - (SkullOver.renderRect.Width / 2 - 60), SkullOver.Y)
					{
						type = GetTargetEnemyTypeFromColor(GameData.ColorRef[skullFistColor]),
						color = GameData.ColorRef[skullFistColor]
					};
					world.add(skullFistHitArea);
					HitAreas.Add(skullFistHitArea);
					break;
			}
		}

		/// <summary>
		/// Setting Intro here starts the phase machine once the boss has been added.
		/// </summary>
		public override void added()
		{
			base.added();

			CurrentPhase = Phases.Intro;
		}

		/// <summary>
		/// Takes out any hit areas still listed so none outlive the boss.
		/// </summary>
		public override void removed()
		{
			base.removed();

			foreach(HitArea h in HitAreas)
				world.remove(h);
			HitAreas.Clear();
		}

		public override void update()
		{
			// Decay example: starting from 1, the flash falls below 0.001 after 14 frames and
			// snaps to 0.
			hitWhite *= 0.6f;
			if(hitWhite < 0.001f) hitWhite = 0;

			phaseT += GameData.elapsedTime;

			// Gem phases last 1800 ms of phaseT, or 800 ms with New Game Plus.
			double delayTime = GameData.NewGamePlus ? 800 : 1800;

			// Keeps each gem's hit area out of the world on every frame its gem phase is not
			// current.
			if(CurrentPhase != Phases.BombR)
				world.remove(HitArea_BombR);
			if(CurrentPhase != Phases.BombG)
				world.remove(HitArea_BombG);
			if(CurrentPhase != Phases.BombB)
				world.remove(HitArea_BombB);
			if(CurrentPhase != Phases.BombY)
				world.remove(HitArea_BombY);

			switch(CurrentPhase)
			{
				case Phases.None:
					velocity.X = velocity.Y = 0;
					break;
				// Lowers the boss 1 px per frame until its bottom edge reaches 350.
				case Phases.Intro:
					layer = 0.6f;
					velocity.X = 0;
					velocity.Y = 1f;
					if(bottom >= 350)
						CurrentPhase = Phases.BombR;
					break;
				case Phases.BombR:
					layer = 0.6f;
					// Sway: X velocity is sin(t/500) and Y velocity is -cos(t/250), both within ±1
					// px per frame. Every later phase except Phase1TransitionOut reuses it.
					velocity.X = (float)Math.Sin(t / 500.0) * 1;
					velocity.Y = -(float)Math.Cos(t / 250.0) * 1;

					// A destroyed gem stops firing, but the phase still waits out the delay before
					// moving on.
					if(R_HP > 0)
						bombPhase(0, bombSpawns[0]);

					if(phaseT > delayTime)
						CurrentPhase = phase1_findNextPhase();
					break;
				case Phases.BombG:
					layer = 0.6f;
					velocity.X = (float)Math.Sin(t / 500.0) * 1;
					velocity.Y = -(float)Math.Cos(t / 250.0) * 1;

					if(G_HP > 0)
						bombPhase(2, bombSpawns[1]);

					if(phaseT > delayTime)
						CurrentPhase = phase1_findNextPhase();
					break;
				case Phases.BombB:
					layer = 0.6f;
					velocity.X = (float)Math.Sin(t / 500.0) * 1;
					velocity.Y = -(float)Math.Cos(t / 250.0) * 1;

					if(B_HP > 0)
						bombPhase(1, bombSpawns[2]);

					if(phaseT > delayTime)
						CurrentPhase = phase1_findNextPhase();
					break;
				case Phases.BombY:
					layer = 0.6f;
					velocity.X = (float)Math.Sin(t / 500.0) * 1;
					velocity.Y = -(float)Math.Cos(t / 250.0) * 1;

					if(Y_HP > 0)
						bombPhase(3, bombSpawns[3]);

					if(phaseT > delayTime)
						CurrentPhase = phase1_findNextPhase();
					break;
				case Phases.Phase1TransitionOut:
					layer = 0.4f;

					break;
				case Phases.FistFace_Randomize:
					layer = 0.4f;
					velocity.X = (float)Math.Sin(t / 500.0) * 1;
					velocity.Y = -(float)Math.Cos(t / 250.0) * 1;

					skullCycle();
					break;
				case Phases.FistFace_Attack:
					layer = 0.4f;
					velocity.X = (float)Math.Sin(t / 500.0) * 1;
					velocity.Y = -(float)Math.Cos(t / 250.0) * 1;

					skullAttack();
					break;
				case Phases.FistFace_Wait:
					layer = 0.4f;
					velocity.X = (float)Math.Sin(t / 500.0) * 1;
					velocity.Y = -(float)Math.Cos(t / 250.0) * 1;

					// Retracts the skull 10 px per frame at speed 1, clamped at skullFistStart,
					// then starts another descent.
					if(SkullOver.Y > skullFistStart)
					{
						SkullOver.Y -= skullFistSpeed * 10;
						if(SkullOver.Y < skullFistStart)
							SkullOver.Y = skullFistStart;
						SkullColor.Y = JawOver.Y = JawColor.Y = SkullOver.Y;
					}
					else
					{
						CurrentPhase = Phases.FistFace_Randomize;
					}
					break;
				case Phases.Phase2TransitionOut:
					layer = 0.4f;
					velocity.X = (float)Math.Sin(t / 500.0) * 1;
					velocity.Y = -(float)Math.Cos(t / 250.0) * 1;

					break;
				case Phases.Phase3:
					layer = 0.4f;
					velocity.X = (float)Math.Sin(t / 500.0) * 1;
					velocity.Y = -(float)Math.Cos(t / 250.0) * 1;

					finalPhase();
					break;
			}

			// t advances after the switch, so this frame's sway used the previous time.
			t += GameData.elapsedTime;

			moveBy(velocity.X, velocity.Y);
		}

		/// <summary>
		/// Recolors the skull and its hit area every 2000 ms (500 with New Game Plus), and spawns a
		/// row of straight-falling enemies every straightSpawnTime.
		/// </summary>
		protected void finalPhase()
		{
			double delayTime = GameData.NewGamePlus ? 500 : 2000;
			// Fires on the frame where the rounded phaseT/delay changes, which is when phaseT
			// crosses an odd multiple of half the delay. With delay 2000 and 16 ms frames, 1008
			// rounds to 1 while 992 rounds to 0, so it fires near 1000, then near 3000, 5000 and
			// so on.
			if(Math.Round(phaseT / delayTime) != Math.Round((phaseT - GameData.elapsedTime) / delayTime))
			{
				//switch skull color
				int newColor = skullFistColor;
				// Rerolls until the pick differs from the current one, so the color always
				// changes.
				while(newColor == skullFistColor)
					newColor = Utils.random.Next(4);
				skullFistColor = newColor;
				SkullColor.color = JawColor.color = GameData.ColorRef[skullFistColor];
				skullFistHitArea.type = GetTargetEnemyTypeFromColor(GameData.ColorRef[skullFistColor]);
				skullFistHitArea.color = GameData.ColorRef[skullFistColor];
			}

			// Three or four players use the one-player periods.
			switch(PlayerStatus.TotalPlayers)
			{
				case 1:
				default:
					straightSpawnTime = GameData.NewGamePlus ? 1100 : 2500;
					break;
				case 2:
					straightSpawnTime = GameData.NewGamePlus ? 1900 : 2850;
					break;
			}

			if(Math.Round(phaseT / straightSpawnTime) != Math.Round((phaseT - GameData.elapsedTime) / straightSpawnTime))
			{
				spawnStraightLine();
			}
		}

		protected void spawnStraightLine()
		{
			// Columns at x 100, 250, and so on up to 1150, which gives eight enemies per row.
			for(var i = 100; i <= 1180; i += 150)
			{
				StraightParameters.MinX = StraightParameters.MaxX = i;
				world.add(Enemy.GenerateEnemy(StraightParameters));
			}
		}

		protected void spawnSineWaves()
		{
			world.add(Enemy.GenerateEnemy(SineParameters));
		}

		/// <summary>
		/// Spawns one splitter at a side point beside the boss, alternating left and right, in a
		/// color different from the skull's.
		/// </summary>
		protected void spawnSplitters()
		{
			//pick a random color (except the current color)
			int splitterColor = skullFistColor;
			while(splitterColor == skullFistColor)
				splitterColor = Utils.random.Next(4);
			// Writes into the templates' ColorPool arrays, so the chosen color stays there until
			// the next call.
			Splitter_Split_Left.ColorPool[0] = Splitter_Split_Right.ColorPool[0] = splitterColor;

			//randomize it! (and invert the side it spawns from)
			if(lastSplitter_Right)
			{
				lastSplitter_Right = false;

				// Position is the boss position plus the offset, truncated to int.
				Splitter_Split_Left.MinX = Splitter_Split_Left.MaxX = (int)(X + this.splitSpawns[2].X);
				Splitter_Split_Left.MinY = Splitter_Split_Left.MaxY = (int)(Y + this.splitSpawns[2].Y);
				world.add(Enemy.GenerateEnemy(Splitter_Split_Left));
			}
			else
			{
				lastSplitter_Right = true;

				Splitter_Split_Right.MinX = Splitter_Split_Right.MaxX = (int)(X + this.splitSpawns[3].X);
				Splitter_Split_Right.MinY = Splitter_Split_Right.MaxY = (int)(Y + this.splitSpawns[3].Y);
				world.add(Enemy.GenerateEnemy(Splitter_Split_Right));
			}
		}

		/// <summary>
		/// Runs each frame of FistFace_Randomize. It fades the lasers in once SkullFistHP is 3 or
		/// less, flickers the skull color, spawns splitters on a timer while SkullFistHP is above
		/// 3, and lowers the skull until skullFistColorStop.
		/// </summary>
		protected void skullCycle()
		{
			if(SkullFistHP <= 3)
			{
				LaserLeft.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss2/bossBeamXML", "BOSS2_BEAM_BUILDUP"));
				LaserRight.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss2/bossBeamXML", "BOSS2_BEAM_BUILDUP"));
				// Fades in over the first 500 ms of the phase.
				LaserLeft.color = Color.Lerp(Color.Transparent, Color.White, (float)phaseT / 500);
				LaserRight.color = Color.Lerp(Color.Transparent, Color.White, (float)phaseT / 500);
			}

			//I don't trust myself, so let me explain this block of code.
			//it's switching the skull color every 150 milliseconds
			if(Math.Round(phaseT / 150) != Math.Round((phaseT - GameData.elapsedTime) / 150)) // <- seriously.
			{
				//switch skull color
				int newColor = skullFistColor;
				while(newColor == skullFistColor)
					newColor = Utils.random.Next(4);
				skullFistColor = newColor;
			}

			// Three or four players fall into the one-player default.
			switch(PlayerStatus.TotalPlayers)
			{
				case 1:
				default:
					splitterSpawnTime = GameData.NewGamePlus ? 1300 : 2500;
					break;
				case 2:
					splitterSpawnTime = GameData.NewGamePlus ? 1450 : 2500;
					break;
			}

			// Uses the same half-period timer: with a 2500 ms period, a splitter spawns as phaseT
			// passes about 1250, then 3750, and so on.
			if(phaseT > 0 && SkullFistHP > 3 && Math.Round(phaseT / splitterSpawnTime) != Math.Round((phaseT - GameData.elapsedTime) / splitterSpawnTime))
			{
				spawnSplitters();
			}

			SkullColor.color = JawColor.color = GameData.ColorRef[skullFistColor];
			SkullOver.Y += skullFistSpeed;
			SkullColor.Y = JawOver.Y = JawColor.Y = SkullOver.Y;

			// The color rolled on this frame becomes the attack hit area's color.
			if(SkullOver.Y >= skullFistColorStop)
				CurrentPhase = Phases.FistFace_Attack;
		}

		/// <summary>
		/// Runs each frame of FistFace_Attack. The hit area creeps down by skullFistSpeed while
		/// ReceiveDamage pushes it up. Reaching skullFistHITSKULL scores a hit on the skull, and
		/// reaching GameData.playerHitY hurts the players; either one ends the attack. Enemies keep
		/// spawning throughout.
		/// </summary>
		protected void skullAttack()
		{
			skullFistHitArea.X -= this.velocity.X;
			skullFistHitArea.Y -= this.velocity.Y;

			if(skullFistHitArea.OffsetY <= skullFistHITSKULL)
			{
				if(hitWhite == 0) hitWhite = 1;
				if(SkullFistHP <= 3)
				{
					LaserLeft.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss2/bossBeamXML", "BOSS2_BEAM_FIZZLE"));
					LaserRight.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss2/bossBeamXML", "BOSS2_BEAM_FIZZLE"));
				}

				skullFistHitArea.Y = skullFistHITSKULL;
				Utils.quake.start(0.4f, 200);

				// SkullFistHP starts at 6. The third hit drops the boss 50 px and removes the
				// headdress and the red and green gems; the sixth ends the stage.
				SkullFistHP--;
				SoundManager.playSound("FX_inGame_impactGround");

				if(SkullFistHP == 3)
				{
					Utils.flash.start(Color.White);
					Utils.quake.start(0.4f, 200);
					Y += 50;
					Headdress.useSpriteSheet(null);
					GemR.useSpriteSheet(null);
					GemG.useSpriteSheet(null);
				}

				//round 1 over, destroy skull
				if(SkullFistHP <= 0)
				{
					Utils.flash.start(Color.White);
					Utils.quake.start(0.8f, 500);
					PlayerStatus.ControllerFeedback(1f, 1);
					CurrentPhase = Phases.Phase2TransitionOut;
				}
				else
					CurrentPhase = Phases.FistFace_Wait;
			}
			else if(skullFistHitArea.bottom >= GameData.playerHitY)
			{
				// Reaching the player line costs 1 damage, or 3 in total once SkullFistHP is 3 or
				// less, and does not lower SkullFistHP.
				PlayerStatus.ReceiveDamage(1);

				if(SkullFistHP <= 3)
				{
					PlayerStatus.ReceiveDamage(2);

					LaserLeft.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss2/bossBeamXML", "BOSS2_BEAM_FIRE"));
					LaserRight.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss2/bossBeamXML", "BOSS2_BEAM_FIRE"));
				}

				//too bad, can't kill everytthing
				CurrentPhase = Phases.FistFace_Wait;
			}
			else
			{
				// Moves the skull down and keeps all skull sprites on the hit area; X reverses the
				// W/2 - 60 shift used in ChangePhase.
				skullFistHitArea.OffsetY += skullFistSpeed;
				SkullOver.X = SkullColor.X = skullFistHitArea.OffsetX  + (SkullOver.renderRect.Width / 2 - 60);
				SkullOver.Y = skullFistHitArea.OffsetY;
				SkullColor.Y = JawOver.Y = JawColor.Y = SkullOver.Y;
			}

			// Sine enemies spawn every 700 ms (300 with New Game Plus) after the third hit. Before
			// that, splitters spawn at the period skullCycle last set.
			sineSpawnTime = GameData.NewGamePlus ? 300 : 700;
			if(SkullFistHP <= 3)
			{
				if(Math.Round(phaseT / sineSpawnTime) != Math.Round((phaseT - GameData.elapsedTime) / sineSpawnTime))
					spawnSineWaves();
			}
			else if(Math.Round(phaseT / splitterSpawnTime) != Math.Round((phaseT - GameData.elapsedTime) / splitterSpawnTime))
				spawnSplitters();
		}

		/// <summary>
		/// Picks the gem phase after the current one in R, G, B, Y order, skipping gems at zero,
		/// and dims the current gem if it survives. Returns Phase1TransitionOut once all four are
		/// at zero.
		/// </summary>
		protected Phases phase1_findNextPhase()
		{
			if(R_HP + G_HP + B_HP + Y_HP <= 0)
				return Phases.Phase1TransitionOut;

			switch(CurrentPhase)
			{
				case Phases.BombR:
					if(R_HP > 0) GemR.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_RED_INACTIVE"));
					break;
				case Phases.BombG:
					if(G_HP > 0) GemG.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_GREEN_INACTIVE"));
					break;
				case Phases.BombB:
					if(B_HP > 0) GemB.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_BLUE_INACTIVE"));
					break;
				case Phases.BombY:
					if(Y_HP > 0) GemY.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_YELLOW_INACTIVE"));
					break;
			}

			List<Phases> nextPhases = new List<Phases>();
			if(CurrentPhase == Phases.BombR)
			{
				if(G_HP > 0)
					nextPhases.Add(Phases.BombG);
				else if(B_HP > 0)
					nextPhases.Add(Phases.BombB);
				else if(Y_HP > 0)
					nextPhases.Add(Phases.BombY);
			}
			if(CurrentPhase == Phases.BombG)
			{
				if(B_HP > 0)
					nextPhases.Add(Phases.BombB);
				else if(Y_HP > 0)
					nextPhases.Add(Phases.BombY);
				else if(R_HP > 0)
					nextPhases.Add(Phases.BombR);
			}
			if(CurrentPhase == Phases.BombB)
			{
				if(Y_HP > 0)
					nextPhases.Add(Phases.BombY);
				else if(R_HP > 0)
					nextPhases.Add(Phases.BombR);
				else if(G_HP > 0)
					nextPhases.Add(Phases.BombG);
			}
			if(CurrentPhase == Phases.BombY)
			{
				if(R_HP > 0)
					nextPhases.Add(Phases.BombR);
				else if(G_HP > 0)
					nextPhases.Add(Phases.BombG);
				else if(B_HP > 0)
					nextPhases.Add(Phases.BombB);
			}

			// Only the current gem is left, so it is relit and phaseT and fireReady are reset by
			// hand. This is needed because returning the same phase makes the setter skip
			// ChangePhase.
			if(nextPhases.Count == 0)
			{
				switch(CurrentPhase)
				{
					case Phases.BombR:
						GemR.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_RED_ACTIVE"));
						break;
					case Phases.BombG:
						GemG.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_GREEN_ACTIVE"));
						break;
					case Phases.BombB:
						GemB.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_BLUE_ACTIVE"));
						break;
					case Phases.BombY:
						GemY.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss3/Boss3XML", "BOSS3_YELLOW_ACTIVE"));
						break;
				}
				phaseT = 0;
				fireReady = true;
				return CurrentPhase;
			}
			else
				return nextPhases[0];
		}
		
		/// <summary>
		/// When armed, fires one volley of count bombs from the boss position plus position. While
		/// the previous volley is gone, it doubles the phase time.
		/// </summary>
		protected void bombPhase(int spawnColor, Vector2 position)
		{
			Enemy en;
			float offset = 1;

			bool fireBombs = true;
			foreach(Entity ety in activeBombs)
			{
				if(ety.world != null)
				{
					fireBombs = false;
					break;
				}
			}

			if(fireBombs)
				phaseT += GameData.elapsedTime;

			int count = 0;
			// Volley size is 4 for one or two players (6 for one player with New Game Plus), 5 for
			// three and 6 for four.
			switch(PlayerStatus.TotalPlayers)
			{
				case 1:
				default:
					count = GameData.NewGamePlus ? 6 : 4;
					break;
				case 2:
					count = GameData.NewGamePlus ? 4 : 4;
					break;
				case 3:
					count = GameData.NewGamePlus ? 5 : 5;
					break;
				case 4:
					count = GameData.NewGamePlus ? 6 : 6;
					break;
			}
			// Because fireReady is cleared here, this runs only once per arming.
			if(phaseT > 0 && fireReady)
			{
				activeBombs.Clear();
				fireReady = false;
				bombParameters.MinX = bombParameters.MaxX = (int)(X + position.X);
				bombParameters.MinY = bombParameters.MaxY = (int)(Y + position.Y);
				bombParameters.ColorPool = new int[]{spawnColor};

				int it = 0;
				while(++it <= count)
				{
					// Horizontal speeds are it*offset - offset*count/2 for it from 1 to count.
					// Count 4 gives -1, 0, 1, 2; count 5 gives -1.5, -0.5, 0.5, 1.5, 2.5.
					en = Enemy.GenerateEnemy(bombParameters);
					(en.AI as ai.BombAI).vx = (it) * offset - offset * count / 2;
					world.add(en);
					activeBombs.Add(en);

					SoundManager.playSound("FX_inGame_Boss_Bombs");
				}
			}
		}

		public override void render()
		{
			// Pushes the current hitWhite into the effect before the batch begins.
			Engine.bossFlashAmount.SetValue(hitWhite);
			Engine.bossFlash.CurrentTechnique.Passes[0].Apply();

			SpriteBatch spb = MainGame.BossSpriteBatch;
			// BackToFront sorting uses each part's layerOffset, so draw call order doesn't decide
			// which part covers which. The bossFlash effect whitens every part by hitWhite.
			spb.Begin(
				SpriteSortMode.BackToFront, BlendState.NonPremultiplied, SamplerState.LinearClamp, null, null,
				Engine.bossFlash
			);

			TopOver.render(spb);
			Heart.render(spb);
			LaserLeft.render(spb);
			LaserRight.render(spb);
			GemR.render(spb);
			GemG.render(spb);
			GemB.render(spb);
			GemY.render(spb);
			Headdress.render(spb);
			SkullOver.render(spb);
			SkullColor.render(spb);
			JawOver.render(spb);
			JawColor.render(spb);

			spb.End();
		}

	}
}
