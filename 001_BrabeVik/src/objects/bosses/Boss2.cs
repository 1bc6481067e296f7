/*
 * Runs a boss that drops in from above the screen and then attacks with one fist at a time,
 * alternating sides, until both wings are broken. After that it sweeps side to side dropping
 * bombs. Assigning CurrentPhase calls ChangePhase, which resets phaseT and swaps the world's
 * HitArea objects for the new phase. Each update reads the phase and calls fistsCycle, fistsDown
 * or bombPhase, and these set CurrentPhase again when their condition is met. While a fist is
 * down, ReceiveDamage pushes that fist's hit area back up instead of taking HP, and fistsDown then
 * decides whether the fist was driven back or reached the player. Timed events compare phaseT
 * before and after the frame's elapsed time against a period, and the hitWhite value set by hits
 * feeds the flash shader used in render.
 */
using dataClasses.levelStructure;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.utils;
using BrabeVik.ai;
using BrabeVik.effects;
using BrabeVik.editor;
using BrabeVik.objects.bosses;
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable CS0108

namespace BrabeVik.objects.bosses
{
    /// <summary>
    /// Draws its parts as separate RenderObjects in its own sprite batch, and adds HitArea objects
    /// to the world so fists and head can be hit apart from the boss itself.
    /// </summary>
    public class Boss2 : Enemy
    {
        /// <summary>
        /// Backing field for CurrentPhase. It starts at the default Phases.None, so the first
        /// assignment of Intro in added always differs and runs ChangePhase.
        /// </summary>
        protected Phases _currentPhase;
        /// <summary>
        /// Time since the last phase change. ChangePhase resets it to 0, and update adds the
        /// frame's elapsed time before the phase handlers run, so they see a value that already
        /// includes the current frame.
        /// </summary>
        protected double phaseT;
        /// <summary>
        /// Never reset. It drives the sine and cosine drift in update and is advanced only after
        /// the velocity has been computed from it.
        /// </summary>
        protected double t;
        /// <summary>
        /// Distance per update that a fist moves down in fistsCycle and fistsDown. It also scales
        /// the push-back in ReceiveDamage, and the idle fist returns to rest at twice this.
        /// </summary>
        protected float fistSpeed = 1.5f;

        /// <summary>
        /// Indices into GameData.ColorRef (0 to 3, from Random.Next(4)). fistsCycle re-picks them
        /// while a fist charges, and they stay fixed during the Down phase, where they color the
        /// hit area and the explosion.
        /// </summary>
        protected int LeftFistHitColor;
        protected int RightFistHitColor;

        /// <summary>
        /// fistColorStop is the fist Y at which charging ends and the Down phase starts. fistSpawn
        /// is the Y a fist jumps to after destroyFist, from which later cycles move it back down.
        /// </summary>
        protected int fistColorStop = 200;
        protected int fistSpawn = 10;

        /// <summary>
        /// Index of the head's color in the Bomber phase, re-picked by bombPhase.
        /// </summary>
        protected int centerColor;

        /// <summary>
        /// Each visible part is a base sprite plus a color layer, and only the color layer gets
        /// tinted.
        /// </summary>
        protected RenderObject LeftWing;
        protected RenderObject LeftWingColor;
        protected RenderObject RightWing;
        protected RenderObject RightWingColor;
        protected RenderObject Center;
        protected RenderObject CenterColor;
        /// <summary>
        /// Has no sprite until a fist cycle phase assigns the beam sprite.
        /// </summary>
        protected RenderObject Laser;

        protected RenderObject LeftFist;
        protected RenderObject LeftFistColor;
        /// <summary>
        /// Created anew at the start of each Down phase and removed from the world when the phase
        /// changes, though the field keeps the old reference.
        /// </summary>
        protected HitArea LeftFistHitArea;
        protected RenderObject RightFist;
        protected RenderObject RightFistColor;
        protected HitArea RightFistHitArea;

        protected HitArea CenterHitArea;

        /// <summary>
        /// Every HitArea this boss adds to the world is listed here, so ChangePhase and removed can
        /// take them all out again.
        /// </summary>
        protected List<HitArea> HitAreas = new List<HitArea>();

        /// <summary>
        /// Lowered by one only when a fist is pushed back. At 0 or below, render stops drawing that
        /// wing and fist, and the wait phases stop picking that side.
        /// </summary>
        protected int leftWingHP;
        protected int rightWingHP;

        /// <summary>
        /// Minions that the wait phases wait on; the wait phases drop entries whose world has
        /// become null.
        /// </summary>
        protected List<Enemy> SpawnedEnemies = new List<Enemy>();

        /// <summary>
        /// Spawn templates, each turned into SpawnParameters once in the constructor and reused for
        /// every spawn.
        /// </summary>
        protected SpawnData bombData;
        protected SpawnParameters bombParameters;
        protected SpawnData KamikazeData;
        protected SpawnParameters KamikazeParameters;
        protected SpawnData SplitterData;
        protected SpawnParameters SplitterParameters;
        protected SpawnData SineData;
        protected SpawnParameters SineParameters;

        /// <summary>
        /// Spawn interval for sine enemies in bombPhase. bombPhase overwrites it by player count on
        /// every call.
        /// </summary>
        protected double sineSpawnTime = 1700;



        /// <summary>
        /// Starts centered horizontally and 300 above the top, so the Intro phase can slide it into
        /// view.
        /// </summary>
        public Boss2() : base(GameData.ACTIVEAREA.Center.X, -300)
        {
            this.ContentType = AssetLoader.ContentType.Level;

            this._ai = new EnemyAI(GameData.ColorRef[0], GameData.ColorRef, this, null);

            this.type = "BOSS";
            this.setHitbox(1, 222);

            // Scales boss HP by player count and NewGamePlus. A player count outside 1 to 4 keeps
            // the factor at 1.
            float powerModifier = 1;
            switch (PlayerStatus.TotalPlayers)
            {
                case 1:
                    powerModifier =  GameData.NewGamePlus ? 6 : 1;
                    break;
                case 2:
                    powerModifier =  GameData.NewGamePlus ? 4 : 1.5f;
                    break;
                case 3:
                    powerModifier = GameData.NewGamePlus ? 5.2f : 2.5f;
                    break;
                case 4:
                    powerModifier = GameData.NewGamePlus ? 6 : 2.5f;
                    break;
            }

            // Example: 2 players without NewGamePlus give 350 * 1.5 = 525 HP and a HitValue of
            // 52500, and 1 player with NewGamePlus gives 2100 HP.
            this.HP =  this.initialHP = (int)(350 * powerModifier);
            this._ai.HitValue = this.initialHP * 100;

            // Each wing takes three pushed-back fists before it breaks.
            this.leftWingHP = this.rightWingHP = 3;

            // Each color layer gets an offset just above its base part's, and head, wings and
            // fists use growing offsets. This keeps each pair together and the parts in a fixed
            // order in the BackToFront sort used by render.
            this.Center = new RenderObject(this) { layerOffset = 0.0000001f };
            this.Center.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss2/Boss2_AXML", "BOSS2_HEAD_BASE"));

            this.CenterColor = new RenderObject(this) { layerOffset = 0.000001f };
            this.CenterColor.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss2/Boss2_BXML", "BOSS2_HEAD_COLORLAYER"));

            this.LeftWing = new RenderObject(this) { layerOffset = 0.001f };
            this.LeftWing.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss2/Boss2_BXML", "BOSS2_LEFTWING_BASE"));

            this.LeftWingColor = new RenderObject(this) { layerOffset = 0.001001f };
            this.LeftWingColor.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss2/Boss2_BXML", "BOSS2_LEFTWING_COLORLAYER"));

            // Left parts are placed by their own width, so their right edge sits at -64, mirroring
            // the right parts that start at +64.
            this.LeftWing.X = this.LeftWingColor.X = -this.LeftWing.renderRect.Width - 64;
            this.LeftWing.Y = this.LeftWingColor.Y = -40;

            this.RightWing = new RenderObject(this) { layerOffset = 0.001f };
            this.RightWing.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss2/Boss2_BXML", "BOSS2_RIGHTWING_BASE"));

            this.RightWingColor = new RenderObject(this) { layerOffset = 0.001001f };
            this.RightWingColor.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss2/Boss2_BXML", "BOSS2_RIGHTWING_COLORLAYER"));

            this.RightWing.X = this.RightWingColor.X = 64;
            this.RightWing.Y = this.RightWingColor.Y = -40;

            this.LeftFist = new RenderObject(this) { layerOffset = 0.002f };
            this.LeftFist.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss2/Boss2_AXML", "BOSS2_LEFTFIST_BASE"));

            this.LeftFistColor = new RenderObject(this) { layerOffset = 0.002001f };
            this.LeftFistColor.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss2/Boss2_AXML", "BOSS2_LEFTFIST_COLORLAYER"));

            // Fists sit 174 out from the center at Y 141. This is the rest height that Intro
            // restores and that fistsCycle returns the idle fist to.
            this.LeftFist.X = this.LeftFistColor.X = -this.LeftFist.renderRect.Width - 174;
            this.LeftFist.Y = this.LeftFistColor.Y = 141;

    

            this.RightFist = new RenderObject(this) { layerOffset = 0.002f };
            this.RightFist.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss2/Boss2_AXML", "BOSS2_RIGHTFIST_BASE"));

            this.RightFistColor = new RenderObject(this) { layerOffset = 0.002001f };
            this.RightFistColor.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss2/Boss2_AXML", "BOSS2_RIGHTFIST_COLORLAYER"));

            this.RightFist.X = this.RightFistColor.X = 174;
            this.RightFist.Y = this.RightFistColor.Y = 141;

            // Drawn below the head, from where the beam buildup, fire and fizzle sprites are
            // shown.
            this.Laser = new RenderObject(this) { layerOffset = 0.000f, X = -10, Y = 170 };

            this.explosion = ParticleDatabase.enemyExplosion();

            // Position and color are left at zero because bombPhase overwrites them with the boss
            // position and head color before each spawn.
            this.bombData = new SpawnData()
            {
                TypePool = new int[] { (int)EnemyType.Bomb },
                LevelPool = new uint[] { 0 },
                LoadoutPool = new int[] { 0 },
                ColorPool = new int[] { 0, 1, 2, 3 },
                MinX = 0,
                MaxX = 0,
                MinY = 0,
                MaxY = 0
            };
            // The path pool is derived from the finished data, so the data must be complete before
            // this call and before the parameters are built from it.
            this.bombData.PathPool = Game3Editor.getPathFromData(this.bombData);
            this.bombParameters = new SpawnParameters(this.bombData);

            this.KamikazeData = new SpawnData()
            {
                TypePool = new int[] { (int)EnemyType.Kamikaze },
                LevelPool = new uint[] { 1 },
                LoadoutPool = new int[] { 0 },
                ColorPool = new int[] { 0 },
                MinX = 100,
                MaxX = 1180,
                MinY = -100,
                MaxY = -100
            };
            this.KamikazeData.PathPool = Game3Editor.getPathFromData(this.KamikazeData);
            this.KamikazeParameters = new SpawnParameters(this.KamikazeData);

            // Uses the Sine enemy type with a single color entry. fistsCycle and fistsDown
            // overwrite index 0 of the parameters' pool before each spawn.
            this.SplitterData = new SpawnData()
            {
                TypePool = new int[] { (int)EnemyType.Sine },
                LevelPool = new uint[] { 1 },
                LoadoutPool = new int[] { 0 },
                ColorPool = new int[] { 0 },
                MinX = 100,
                MaxX = 1180,
                MinY = -100,
                MaxY = -100
            };
            this.SplitterData.PathPool = Game3Editor.getPathFromData(this.SplitterData);
            this.SplitterParameters = new SpawnParameters(this.SplitterData);

            // Picks any of the four colors and is spawned in bombPhase without being tracked in
            // SpawnedEnemies.
            this.SineData = new SpawnData()
            {
                TypePool = new int[] { (int)EnemyType.Sine },
                LevelPool = new uint[] { 1 },
                LoadoutPool = new int[] { 0 },
                ColorPool = new int[] { 0, 1, 2, 3 },
                MinX = 100,
                MaxX = 1180,
                MinY = -100,
                MaxY = -100
            };
            this.SineData.PathPool = Game3Editor.getPathFromData(this.SineData);
            this.SineParameters = new SpawnParameters(this.SineData);

            // First throws InvalidOperationException if no active world is a Level.
            Level level = EngineCore.activeWorlds.First((world) => { return world is Level; }) as Level;
            level.EnemyAdded();
        }

        private float hitWhite;

        /// <summary>
        /// The phase is set here rather than in the constructor because ChangePhase does nothing
        /// while world is null.
        /// </summary>
        public override void added()
        {
            base.added();

            this.CurrentPhase = Phases.Intro;
        }

        /// <summary>
        /// Ends a fist attack. It bursts an explosion over the fist's hit area, resets the fist
        /// high up, applies either player damage or wing damage, and moves to that side's wait
        /// phase.
        /// </summary>
        protected void destroyFist(bool hitPlayer, bool leftFist)
        {
            HitArea hitArea = leftFist ? LeftFistHitArea : RightFistHitArea;
            int hitColor = leftFist ? LeftFistHitColor : RightFistHitColor;
            RenderObject fist = leftFist ? LeftFist : RightFist;
            RenderObject fistColor = leftFist ? LeftFistColor : RightFistColor;

            PlayerStatus.ControllerFeedback(1, 1);

            // The explosion takes the hit area's size and position and fades from the fist's color
            // to black.
            this.explosion.X = hitArea.X;
            this.explosion.Y = hitArea.Y;
            
            this.explosion.Width = hitArea.Width;
            this.explosion.Height = hitArea.Height;

            this.explosion.colorStart = GameData.ColorRef[hitColor];
            this.explosion.colorEnd = Color.Black;

            this.explosion.burst(30);

            // The fist and its color layer jump to fistSpawn. A later cycle moves them back toward
            // rest.
            fist.Y = fistColor.Y = this.fistSpawn;

            if (hitPlayer)
            {
                // Reaching the player costs the player one point and leaves wing HP unchanged, so
                // the same wing attacks again later.
                PlayerStatus.ReceiveDamage(1);
            }
            else
            {
                SoundManager.playSound("FX_inGame_impactGround");
                // The flash restarts only once the previous one has fully decayed to 0 in update.
                if (this.hitWhite == 0)
                {
                    this.hitWhite = 1;
                }

                Utils.quake.start(0.4f, 200);

                if (leftFist)
                {
                    this.leftWingHP -= 1;
                }
                else
                {
                    this.rightWingHP -= 1;
                }

                int wingHP = leftFist ? this.leftWingHP : this.rightWingHP;

                // The breaking hit adds a white screen flash and a stronger, longer quake. From
                // now on render hides this wing and fist.
                if (wingHP <= 0)
                {
                    Utils.flash.start(Color.White, 1);
                    Utils.quake.start(0.8f, 500);

                    PlayerStatus.ControllerFeedback(1, 1);
                }
            }

            // The phase change also removes this fist's hit area from the world, through
            // ChangePhase.
            this.CurrentPhase = leftFist ? Phases.LeftFistWait : Phases.RightFistWait;
        }

        /// <summary>
        /// During a fist's Down phase, hits push that fist back and return 0 points. In any other
        /// phase they take HP through the base class and start the hit flash.
        /// </summary>
        public override float ReceiveDamage(int damage)
        {
            // Push-back factor by player count and NewGamePlus. A count outside 1 to 4 keeps 5.
            float mod = 5;
            switch (PlayerStatus.TotalPlayers)
            {
                case 1:
                    mod = GameData.NewGamePlus ? 0.5f : 5;
                    break;
                case 2:
                    mod = GameData.NewGamePlus ? 0.9f : 4;
                    break;
                case 3:
                    mod = GameData.NewGamePlus ? 0.75f : 3;
                    break;
                case 4:
                    mod = GameData.NewGamePlus ? 0.5f : 2;
                    break;
            }

            // Example: with 1 player and no NewGamePlus, a damage-1 hit moves the hit area up by 1
            // * (1.5 * 5) = 7.5, while fistsDown moves it down by 1.5 per update.
            if (this.CurrentPhase == Phases.LeftFistDown)
            {
                this.LeftFistHitArea.OffsetY -= damage * (this.fistSpeed * mod);
                return 0;
            }
            else if (this.CurrentPhase == Phases.RightFistDown)
            {
                this.RightFistHitArea.OffsetY -= damage * (this.fistSpeed * mod);
                return 0;
            }

            if (this.hitWhite == 0)
            {
                this.hitWhite = 1;
            }

            // The base class lowers HP and returns the points. The check below uses those points
            // to tell the killing hit apart.
            float points =  base.ReceiveDamage(damage);

            if (this.HP <= 0 && points > 0)
            {
                // Runs only on the killing hit; later hits on the beaten boss remove no HP.
                PlayerStatus.BonusKills += 2;

                SoundManager.playSound("FX_inGame_impactKill_boss");
                Utils.flash.start(Color.White, 1);
                Utils.quake.start(0.4f, 200);
            }
            return points;
        }

        /// <summary>
        /// The setter ignores assigning the current value, so re-setting the same phase neither
        /// resets phaseT nor recreates hit areas.
        /// </summary>
        public Phases CurrentPhase
        {
            get
            {
                return this._currentPhase;
            }
            set
            {
                if (this._currentPhase == value)
                {
                    return;
                }
                this._currentPhase = value;

                this.ChangePhase();
            }
        }

        /// <summary>
        /// Sets up a newly entered phase. It resets the phase timer, removes every tracked hit
        /// area, and then builds what the new phase needs.
        /// </summary>
        protected void ChangePhase()
        {
            if (this.world == null)
            {
                return;
            }

            // Every spawn and color timer measures from here, so each phase's periodic events
            // start over.
            this.phaseT = 0;

            foreach (HitArea a in this.HitAreas)
            {
                this.world.remove(a);
            }
            this.HitAreas.Clear();

            switch (this.CurrentPhase)
            {
                default:
                    break;
                // Puts both fists back at rest height and clears the tints before the boss drops
                // in.
                case Phases.Intro:
                    this.LeftFist.Y = this.LeftFistColor.Y = 141;
                    this.RightFist.Y = this.RightFistColor.Y = 141;

                    this.LeftFistColor.color = this.LeftWingColor.color = this.RightFistColor.color = this.RightWingColor.color = Color.White;

                    break;
                // The beam buildup starts fully transparent, and fistsCycle fades it in from
                // phaseT.
                case Phases.LeftFistCycle:
                    this.Laser.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss2/bossBeamXML", "BOSS2_BEAM_BUILDUP"));
                    this.Laser.color = Color.Transparent;

                    this.LeftFistColor.color = this.LeftWingColor.color = this.RightFistColor.color = this.RightWingColor.color = Color.White;
                    break;
                case Phases.LeftFistDown:
                    // The 112 by 109 hit area starts where the fist stopped charging. It takes the
                    // fist color fixed at the end of the cycle for both its enemy type and its
                    // color.
                    this.LeftFistHitArea = new HitArea(this, 112, 109, this.LeftFist.X, this.LeftFist.Y, true)
                    {
                        type = GetTargetEnemyTypeFromColor(GameData.ColorRef[this.LeftFistHitColor]),
                        color = GameData.ColorRef[this.LeftFistHitColor]
                    };

                    this.world.add(this.LeftFistHitArea);
                    this.HitAreas.Add(this.LeftFistHitArea);
                    break;
                // Clears the tints left by the charge, while the other fist stays hidden if its
                // wing is broken.
                case Phases.LeftFistWait:
                    this.LeftFistColor.color = this.LeftWingColor.color = this.RightFistColor.color = this.RightWingColor.color = Color.White;
                    break;
                case Phases.RightFistCycle:
                    this.Laser.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss2/bossBeamXML", "BOSS2_BEAM_BUILDUP"));
                    this.Laser.color = Color.Transparent;

                    this.LeftFistColor.color = this.LeftWingColor.color = this.RightFistColor.color = this.RightWingColor.color = Color.White;
                    break;
                case Phases.RightFistDown:
                    this.RightFistHitArea = new HitArea(this, 112, 109, this.RightFist.X, this.RightFist.Y, true)
                    {
                        type = GetTargetEnemyTypeFromColor(GameData.ColorRef[this.RightFistHitColor]),
                        color = GameData.ColorRef[this.RightFistHitColor]
                    };

                    this.world.add(this.RightFistHitArea);
                    this.HitAreas.Add(this.RightFistHitArea);
                    break;
                case Phases.RightFistWait:
                    this.LeftFistColor.color = this.LeftWingColor.color = this.RightFistColor.color = this.RightWingColor.color = Color.White;
                    break;
                case Phases.BothFistsCycle:
                case Phases.BothFistsDown:
                    break;
                case Phases.Bomber:
                    // The head gets a 52 by 73 hit area in color 0. velocity.X = 2 starts the
                    // horizontal sweep that update bounces between the margins.
                    this.CenterHitArea = new HitArea(this, 52, 73, -26, 0, true)
                    {
                        type = GetTargetEnemyTypeFromColor(GameData.ColorRef[0]),
                        color = GameData.ColorRef[0]
                    };

                    this.world.add(this.CenterHitArea);
                    this.HitAreas.Add(this.CenterHitArea);

                    this.centerColor = 0;

                    this.CenterColor.color = GameData.ColorRef[this.centerColor];
                    
                    this.velocity.X = 2;
                    SoundManager.playSound("FX_inGame_Boss2P2");
                    break;
            }
        }

        /// <summary>
        /// Bomber timing. Each timer fires when phaseT / period, rounded, changes within this
        /// frame, which happens once each time phaseT passes a half period. Example: with a period
        /// of 4500, the head color changes at phaseT 2250, 6750, 11250 and so on.
        /// </summary>
        protected void bombPhase()
        {
            double mod = GameData.NewGamePlus ? 600 : 4500;
            if (Math.Round(this.phaseT / mod) != Math.Round((this.phaseT - GameData.elapsedTime) / mod))
            {
                int newColor = this.centerColor;
                // Repeats until the pick differs from the current color, so every change is
                // visible. Random.Next(4) yields 0 to 3.
                while (newColor == this.centerColor)
                {
                    newColor = Utils.random.Next(4);
                }
                this.centerColor = newColor;

                this.CenterColor.color = GameData.ColorRef[this.centerColor];

                // The hit area's required type and color follow the head's new color.
                this.CenterHitArea.type = GetTargetEnemyTypeFromColor(GameData.ColorRef[this.centerColor]);
                this.CenterHitArea.color = GameData.ColorRef[this.centerColor];
            }

            // Bomb interval. A player count outside 1 to 4 keeps 1750.
            double spawnTime = 1750;
            switch (PlayerStatus.TotalPlayers)
            {
                case 1:
                    spawnTime = GameData.NewGamePlus ? 300 : 1750;
                    break;
                case 2:
                    spawnTime = GameData.NewGamePlus ? 280 : 1750;
                    break;
                case 3:
                    spawnTime = GameData.NewGamePlus ? 250 : 1750;
                    break;
                case 4:
                    spawnTime = GameData.NewGamePlus ? 230 : 1750;
                    break;
            }
            if (Math.Round(this.phaseT / spawnTime) != Math.Round((this.phaseT - GameData.elapsedTime) /spawnTime))
            {
                // Each bomb spawns at the boss's current position in the head's current color and
                // is tracked in SpawnedEnemies.
                this.bombParameters.ColorPool = new int[] {this.centerColor};
                this.bombParameters.MinX = this.bombParameters.MaxX = (int)this.X;
                this.bombParameters.MinY = this.bombParameters.MaxY = (int)this.Y;

                Enemy enemy = Enemy.GenerateEnemy(this.bombParameters);
                this.SpawnedEnemies.Add(enemy);
                this.world.add(enemy);
 
                SoundManager.playSound("FX_inGame_Boss_Bombs");
            }

            switch (PlayerStatus.TotalPlayers)
            {
                case 1:
                    this.sineSpawnTime = GameData.NewGamePlus ? 400 : 1700;
                    break;
                case 2:
                    this.sineSpawnTime = GameData.NewGamePlus ? 375 : 1500;
                    break;
                case 3:
                    this.sineSpawnTime = GameData.NewGamePlus ? 360 : 1300;
                    break;
                case 4:
                    this.sineSpawnTime = GameData.NewGamePlus ? 350 : 1100;
                    break;
            }
            // Sine enemies use their own interval and are added straight to the world without
            // tracking.
            if (Math.Round(this.phaseT / this.sineSpawnTime) != Math.Round((this.phaseT - GameData.elapsedTime) / this.sineSpawnTime))
            {
                this.world.add(Enemy.GenerateEnemy(this.SineParameters));
            }
        }

        /// <summary>
        /// Runs each update while one fist charges. It fades in the beam, cycles the fist's color,
        /// spawns minions, lowers the fist until it reaches fistColorStop, and returns the other
        /// fist to rest.
        /// </summary>
        protected void fistsCycle(bool Left)
        {
            RenderObject fist = Left ? this.LeftFist : this.RightFist;
            RenderObject fistColor = Left ? this.LeftFistColor : this.RightFistColor;
            RenderObject wingColor = Left ? this.LeftWingColor : this.RightWingColor;
            int colorIndex = Left ? this.LeftFistHitColor : this.RightFistHitColor;

            // The beam fades from transparent to white as phaseT goes from 0 to 500.
            this.Laser.color = Color.Lerp(Color.Transparent, Color.White, (float)this.phaseT / 500);

            // The color changes once per 150 of phaseT, first at 75, then 225, 375 and so on. The
            // loop always picks an index different from the current one.
            if (Math.Round(this.phaseT / 150) != Math.Round((this.phaseT - GameData.elapsedTime) / 150))
            {
                int newColor = colorIndex;
                while (newColor == colorIndex)
                {
                    newColor = Utils.random.Next(4);
                }
                colorIndex = newColor;

                if (Left)
                {
                    this.LeftFistHitColor = newColor;
                }
                else
                {
                    this.RightFistHitColor = newColor;
                }
            }

            double spawnTime = 1750;
            switch (PlayerStatus.TotalPlayers)
            {
                case 1:
                    spawnTime = GameData.NewGamePlus ? 200 : 1750;
                    break;
                case 2:
                    spawnTime = GameData.NewGamePlus ? 180 : 1500;
                    break;
                case 3:
                    spawnTime = GameData.NewGamePlus ? 165 : 1300;
                    break;
                case 4:
                    spawnTime = GameData.NewGamePlus ? 160 : 1100;
                    break;
            }
            // The phaseT > 0 guard blocks a spawn on a frame with no elapsed time. Each minion
            // takes a random color other than the fist's current color.
            if (this.phaseT > 0 && Math.Round(this.phaseT / spawnTime) != Math.Round((this.phaseT - GameData.elapsedTime) / spawnTime))
            {
                SpawnParameters spawnParameters = this.SplitterParameters;
                int minionColor = colorIndex;
                while (minionColor == colorIndex)
                {
                    minionColor = Utils.random.Next(4);
                }

                // Writes into the shared SplitterParameters pool, so the value carries over until
                // the next spawn overwrites it.
                spawnParameters.ColorPool[0] = minionColor;
                this.world.add(Enemy.GenerateEnemy(spawnParameters));
            }

            // The fist and its wing show the current color, which the Down phase keeps.
            fistColor.color = wingColor.color = GameData.ColorRef[colorIndex];
            // Example: from the rest height of 141 at 1.5 per update, the fist passes 200 after 40
            // updates.
            fist.Y = fistColor.Y += this.fistSpeed;

            // Crossing fistColorStop switches to the Down phase, whose ChangePhase creates the hit
            // area.
            if (fist.Y >= this.fistColorStop)
            {
                this.CurrentPhase = (Left ? Phases.LeftFistDown : Phases.RightFistDown);
            }

            // The idle fist moves down at twice fistSpeed until it reaches or passes 141, then
            // snaps to 141. This brings it back from fistSpawn after its own attack.
            if (Left)
            {
                this.RightFist.Y = this.RightFistColor.Y = this.RightFist.Y < 141 ? this.RightFist.Y + (this.fistSpeed * 2) : 141;
            }
            else
            {
                this.LeftFist.Y = this.LeftFistColor.Y = this.LeftFist.Y < 141 ? this.LeftFist.Y + (this.fistSpeed * 2) : 141;
            }
        }

        /// <summary>
        /// Moves a down fist toward the player. It checks first whether hits have pushed the hit
        /// area back to 140 or above, then whether its bottom has reached the player's line, and
        /// otherwise advances the fist and syncs the sprites to the hit area.
        /// </summary>
        protected void fistsDown(bool Left)
        {
            HitArea fistHitArea = Left ? LeftFistHitArea : RightFistHitArea;
            RenderObject fist = Left ? this.LeftFist : this.RightFist;
            RenderObject fistColor = Left ? this.LeftFistColor : this.RightFistColor;

            // The hit area starts at 200 or lower, so it must be pushed back a net 60 or more
            // while it keeps falling 1.5 per update.
            if (fistHitArea.OffsetY <= 140)
            {
                this.destroyFist(false, Left);

                this.Laser.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss2/bossBeamXML", "BOSS2_BEAM_FIZZLE"));
            }
            else if (fistHitArea.bottom >= GameData.playerHitY)
            {
                this.destroyFist(true, Left);

                this.Laser.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss2/bossBeamXML", "BOSS2_BEAM_FIRE"));
            }
            else
            {
                // The sprites are drawn from the hit area's offsets, so push-back from
                // ReceiveDamage shows on screen on the next update.
                fistHitArea.OffsetY += this.fistSpeed;
                fist.X = fistColor.X = fistHitArea.OffsetX;
                fist.Y = fistColor.Y = fistHitArea.OffsetY;
            }

            double spawnTime = 1750;
            switch (PlayerStatus.TotalPlayers)
            {
                case 1:
                    spawnTime = GameData.NewGamePlus ? 800 : 1750;
                    break;
                case 2:
                    spawnTime = GameData.NewGamePlus ? 700 : 1500;
                    break;
                case 3:
                    spawnTime = GameData.NewGamePlus ? 650 : 1300;
                    break;
                case 4:
                    spawnTime = GameData.NewGamePlus ? 600 : 1100;
                    break;
            }

            // Minions spawned while the fist is down are tracked, so the following wait phase
            // lasts until they leave the world.
            if (Math.Round(this.phaseT / spawnTime) != Math.Round((this.phaseT - GameData.elapsedTime) / spawnTime))
            {
                SpawnParameters spawnParameters = this.SplitterParameters;
                int minionColor = Left ? this.LeftFistHitColor : this.RightFistHitColor;
                // Compares against the fist's live color on each try, so the minion never matches
                // the fist.
                while (minionColor == (Left ? this.LeftFistHitColor : this.RightFistHitColor))
                {
                    minionColor = Utils.random.Next(4);
                }

                spawnParameters.ColorPool[0] = minionColor;

                var enemy = Enemy.GenerateEnemy(spawnParameters);
                this.SpawnedEnemies.Add(enemy);
                this.world.add(enemy);
            }
        }

        /// <summary>
        /// Takes the boss's hit areas out of the world along with the boss.
        /// </summary>
        public override void removed()
        {
            base.removed();

            foreach (HitArea a in this.HitAreas)
            {
                this.world.remove(a);
            }

            this.HitAreas.Clear();
        }

        /// <summary>
        /// Per frame, it decays the flash, advances phaseT, steers by the current phase, then
        /// advances t and moves by the velocity.
        /// </summary>
        public override void update()
        {
            // Example: from 1, the flash goes 0.6, 0.36 and so on, and falls below 0.001 on the
            // 14th update, where it snaps to 0.
            this.hitWhite *= 0.6f;

            if (this.hitWhite < 0.001f)
            {
                this.hitWhite = 0;
            }

            this.phaseT += GameData.elapsedTime;

            switch (this.CurrentPhase)
            {
                case Phases.Intro:
                    this.velocity.X = 0;
                    this.velocity.Y = 1;

                    // The drop-in ends once the boss's bottom edge reaches 240.
                    if (this.bottom >= 240)
                    {
                        this.CurrentPhase = Phases.LeftFistCycle;
                    }
                    break;
                case Phases.LeftFistCycle:
                    // A slow drift that is the same in every fist phase: X follows sin(t / 500)
                    // and Y follows -cos(t / 250), each at most 1 per update.
                    this.velocity.X = (float)(Math.Sin(this.t / 500) * 1);
                    this.velocity.Y = -(float)(Math.Cos(this.t / 250) * 1);

                    this.fistsCycle(true);
                    break;
                case Phases.LeftFistDown:
                    this.velocity.X = (float)(Math.Sin(this.t / 500) * 1);
                    this.velocity.Y = -(float)(Math.Cos(this.t / 250) * 1);

                    this.fistsDown(true);
                    break;
                case Phases.LeftFistWait:
                    this.velocity.X = (float)(Math.Sin(this.t / 500) * 1);
                    this.velocity.Y = -(float)(Math.Cos(this.t / 250) * 1);

                    // Waits until no tracked minion is left, then prefers the other side, falls
                    // back to this side, and moves to Bomber once both wings are at 0. The check
                    // runs before pruning, so the switch comes one update after the last minion
                    // leaves.
                    if (SpawnedEnemies.Count == 0)
                    {
                        if (this.rightWingHP > 0)
                        {
                            this.CurrentPhase = Phases.RightFistCycle;
                        }
                        else if (this.leftWingHP > 0)
                        {
                            this.CurrentPhase = Phases.LeftFistCycle;
                        }
                        else
                        {
                            this.CurrentPhase = Phases.Bomber;
                        }
                    }

                    // Runs backward so RemoveAt does not shift entries that are still to be
                    // checked.
                    for (int i = SpawnedEnemies.Count; i-- > 0;)
                    {
                        if (SpawnedEnemies[i].world == null)
                        {
                            SpawnedEnemies.RemoveAt(i);
                        }
                    }

                    break;
                case Phases.RightFistCycle:
                    this.velocity.X = (float)(Math.Sin(this.t / 500) * 1);
                    this.velocity.Y = -(float)(Math.Cos(this.t / 250) * 1);

                    this.fistsCycle(false);
                    break;
                case Phases.RightFistDown:
                    this.velocity.X = (float)(Math.Sin(this.t / 500) * 1);
                    this.velocity.Y = -(float)(Math.Cos(this.t / 250) * 1);

                    this.fistsDown(false);
                    break;
                case Phases.RightFistWait:
                    this.velocity.X = (float)(Math.Sin(this.t / 500) * 1);
                    this.velocity.Y = -(float)(Math.Cos(this.t / 250) * 1);

                    // Mirrors the left wait phase and prefers the left side next.
                    if (SpawnedEnemies.Count == 0)
                    {
                        if (this.leftWingHP > 0)
                        {
                            this.CurrentPhase = Phases.LeftFistCycle;
                        }
                        else if (this.rightWingHP > 0)
                        {
                            this.CurrentPhase = Phases.RightFistCycle;
                        }
                        else
                        {
                            this.CurrentPhase = Phases.Bomber;
                        }
                    }

                    for (int i = SpawnedEnemies.Count; i-- > 0;)
                    {
                        if (SpawnedEnemies[i].world == null)
                        {
                            SpawnedEnemies.RemoveAt(i);
                        }
                    }

                    break;
                case Phases.Bomber:
                    // Reverses the horizontal sweep whenever the boss is more than 350 inside
                    // either edge of the active area.
                    if (this.X > GameData.ACTIVEAREA.Right - 350 || this.X < GameData.ACTIVEAREA.Left + 350)
                    {
                        this.velocity.X *= -1;
                    }

                    // Pulls the bottom edge toward 240 in proportion to the gap. Example: a bottom
                    // of 200 gives (240 - 200) / 10 = 4 per update, before the cosine wobble is
                    // added.
                    this.velocity.Y = (240 - this.bottom) / 10;
                    this.velocity.Y += -(float)(Math.Cos(this.t / 250) * 1);

                    this.bombPhase();
                    break;
            }

            // t advances only after this frame's velocity was computed from its old value.
            this.t += GameData.elapsedTime;
            this.moveBy(this.velocity.X, this.velocity.Y);

            this.layer = 0.01f;
        }


        /// <summary>
        /// Draws in a separate batch with the boss flash effect, whose amount is set to hitWhite
        /// before Begin. A wing and its fist are drawn only while that wing's HP is above 0, and
        /// the beam and head are always drawn.
        /// </summary>
        public override void render()
        {
            Engine.bossFlashAmount.SetValue(this.hitWhite);
            Engine.bossFlash.CurrentTechnique.Passes[0].Apply();

            SpriteBatch spriteBatch = MainGame.BossSpriteBatch;

            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied, SamplerState.LinearClamp, null, null, Engine.bossFlash);

            if (this.leftWingHP > 0)
            {
                this.LeftFistColor.render(spriteBatch);
                this.LeftFist.render(spriteBatch);

                this.LeftWingColor.render(spriteBatch);
                this.LeftWing.render(spriteBatch);
            }
            if (this.rightWingHP > 0)
            {
                this.RightFistColor.render(spriteBatch);
                this.RightFist.render(spriteBatch);

                this.RightWingColor.render(spriteBatch);
                this.RightWing.render(spriteBatch);
            }

            this.Laser.render(spriteBatch);

            this.CenterColor.render(spriteBatch);
            this.Center.render(spriteBatch);

            spriteBatch.End();
        }


        /// <summary>
        /// The usual order is Intro, then a fist's Cycle, Down and Wait phases, alternating sides
        /// while wings last, then Bomber. None is the value before added runs.
        /// </summary>
        public enum Phases
        {
            None,
            Intro,
            LeftFistCycle,
            LeftFistDown,
            LeftFistWait,
            RightFistCycle,
            RightFistDown,
            RightFistWait,
            BothFistsCycle,
            BothFistsDown,
            Bomber
        }
    }
}
