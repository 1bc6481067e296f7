/*
 * Runs a three-phase boss that slides down from above the play area, then sways in place while
 * spawning timed waves of bombs and enemies around itself. Each phase change goes through the
 * CurrentPhase setter, which tears down the previous set of colored hit areas and builds the next
 * one. HP thresholds in update drive the order None, One, One_Transition, Two, Two_Transition,
 * Three. PHASE1 and PHASE2 turn the time spent in the current phase into step numbers that choose
 * which spawns fire. A damage flash value set by ReceiveDamage decays each update and feeds the
 * shader used by render.
 */
using dataClasses.levelStructure;
using DaldeRio.engineCore;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.utils;
using BrabeVik.ai;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace BrabeVik.objects.bosses {
    public class Boss1 : Enemy {
        public enum Phases { None, One, One_Transition, Two, Two_Transition, Three };
        protected Phases _currentPhase;
        /// <summary>
        /// Only a real change calls ChangePhase, so assigning the current phase again does not
        /// rebuild hit areas or replay transition effects.
        /// </summary>
        public Phases CurrentPhase {
            get { return _currentPhase; }
            set {
                if (_currentPhase == value) return;
                _currentPhase = value;
                ChangePhase();
            }
        }

        /// <summary>
        /// ReceiveDamage sets the flash to WHITE_HIT and update multiplies it by WHITE_REDUCTION
        /// each frame: 1.0, 0.6, 0.36 and so on, until it drops under 0.001 on the 14th update and
        /// snaps to 0.
        /// </summary>
        public const float WHITE_HIT = 1.0f;
        public const float WHITE_REDUCTION = 0.6f;

        /// <summary>
        /// phaseT is reset by ChangePhase and drives the spawn schedules; t is never reset and
        /// drives the sway, so the motion does not jump when a phase changes.
        /// </summary>
        protected double phaseT = 0d;
        protected double t = 0d;

        protected RenderObject Top;
        /// <summary>
        /// Hit areas of the current phase; each is added to the world when created and removed on
        /// the next phase change or when the boss is removed.
        /// </summary>
        protected List<HitArea> HitAreas = new List<HitArea>();

        protected RenderObject Phase1_Left;
        protected RenderObject Phase1_Right;
        protected RenderObject Phase2_Left;
        protected RenderObject Phase2_Right;
        protected RenderObject Phase3;

        protected SpawnData bombData;
        protected Enemy.SpawnParameters bombParameters;
        /// <summary>
        /// Offsets from the boss position for phase-one bombs; index i and index 19 - i mirror each
        /// other across X = 0.
        /// </summary>
        protected Vector2[] Phase1_spawnPoints = {
            new Vector2( -334, 43 ),//1
            new Vector2( -282, 35 ),//2
            new Vector2( -240, 8 ),//3
            new Vector2( -189, -38 ),//4
            new Vector2( -163, 8 ),//5
            new Vector2( -147, 97 ),//6
            new Vector2( -116, 108 ),//7
            new Vector2( -82, 113 ),//8
            new Vector2( -52, 121 ),//9
            new Vector2( -33, 93 ),//10
            new Vector2( 33, 93 ),//11
            new Vector2( 52, 121 ),//12
            new Vector2( 82, 113 ),//13
            new Vector2( 116, 108 ),//14
            new Vector2( 147, 97 ),//15
            new Vector2( 163, 8 ),//16
            new Vector2( 189, -38 ),//17
            new Vector2( 240, 8 ),//18
            new Vector2( 282, 35 ),//19
            new Vector2( 334, 43 ),//20
        };
        /// <summary>
        /// Candidate color-pool values; spawnEnemy picks one entry at random per spawn, so bombANY
        /// can yield any of four values.
        /// </summary>
        protected int[] bombRed = new int[] { 0 };
        protected int[] bombBlue = new int[] { 1 };
        protected int[] bombRedBlue = new int[] { 0, 1 };
        protected int[] bombANY = new int[] { 0, 1, 2, 3 };
        protected SpawnData enemyStraightData;
        protected SpawnData enemySineData;
        protected SpawnData enemyInvaderData;
        protected Enemy.SpawnParameters enemyStraightParameters;
        protected Enemy.SpawnParameters enemySineParameters;
        protected Enemy.SpawnParameters enemyInvaderParameters;

        /// <summary>
        /// Phase-two spawn offsets, all 100 above the boss: index 0 is centered, 1 to 5 step 60 to
        /// the right and 6 to 10 step 60 to the left.
        /// </summary>
        protected Vector2[] Phase2_spawnPoints = {
            new Vector2( 0, -100 ),
            new Vector2( 60, -100 ),
            new Vector2( 120, -100 ),
            new Vector2( 180, -100 ),
            new Vector2( 240, -100 ),
            new Vector2( 300, -100 ),
            new Vector2( -60, -100 ),
            new Vector2( -120, -100 ),
            new Vector2( -180, -100 ),
            new Vector2( -240, -100 ),
            new Vector2( -300, -100 ),
        };

        PositionalSound DeathSound;
        private float hitWhite;

        /// <summary>
        /// Starts horizontally centered in the active area at Y -400 and descends in update. HP
        /// scales with player count and NewGamePlus: two players without it give 700 * 2.0 = 1400
        /// HP and a hit value of 140000. A player count outside 1 to 4 keeps the 1.0 multiplier and
        /// 700 HP. The constructor also notifies the first active world that is a Level; First
        /// throws if there is none.
        /// </summary>
        public Boss1() : base(GameData.ACTIVEAREA.Center.X, -400) {
            ContentType = AssetLoader.ContentType.Default;
            _ai = new BrabeVik.ai.EnemyAI(GameData.ColorRef[0], GameData.ColorRef, this, null);

            type = "BOSS";
            setHitbox(1, 222, 0, 0);
            float multiplier = 1.0f;
            switch (PlayerStatus.TotalPlayers) {//<------multiplayer
                case 1: multiplier = GameData.NewGamePlus ? 7.5f : 1.0f; break;
                case 2: multiplier = GameData.NewGamePlus ? 5.75f : 2.0f; break;
                case 3: multiplier = GameData.NewGamePlus ? 6   : 3.0f; break;
                case 4: multiplier = GameData.NewGamePlus ? 7.5f : 3.5f; break;
            }

            HP = initialHP = (int)(700 * multiplier);
            _ai.HitValue = initialHP * 100;

            Top = new RenderObject(this);
            Top.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss1/Boss1XML", "top", AssetLoader.ContentType.Level));
            // Top is centered on the boss origin; the left halves below are shifted by their full
            // width so their right edge meets the origin.
            Top.X = -Top.renderRect.Width / 2;
            Top.Y = -140;
            Phase1_Left = new RenderObject(this) { layerOffset = 0.00001f };
            Phase1_Left.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss1/Boss1XML", "phase1L", AssetLoader.ContentType.Level));
            Phase1_Left.X = -Phase1_Left.renderRect.Width;
            Phase1_Right = new RenderObject(this) { layerOffset = 0.00001f };
            Phase1_Right.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss1/Boss1XML", "phase1R", AssetLoader.ContentType.Level));

            Phase2_Left = new RenderObject(this) { layerOffset = 0.00002f };
            Phase2_Left.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss1/Boss1XML", "phase2L", AssetLoader.ContentType.Level));
            Phase2_Left.X = -Phase2_Left.renderRect.Width;
            Phase2_Right = new RenderObject(this) { layerOffset = 0.00002f };
            Phase2_Right.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss1/Boss1XML", "phase2R", AssetLoader.ContentType.Level));

            Phase3 = new RenderObject(this) { layerOffset = 0.00003f };
            Phase3.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss1/Boss1XML", "phase3", AssetLoader.ContentType.Level));
            Phase3.X = -Phase3.renderRect.Width / 2;

            // The Min/Max bounds are zero here because spawnEnemy overwrites them with an absolute
            // position before every spawn.
            bombData = new SpawnData() {
                TypePool = new int[] { (int)EnemyType.Bomb },
                LevelPool = new uint[] { 0 },
                LoadoutPool = new int[] { 0 },
                ColorPool = new int[] { 0 },
                MinX = 0,
                MaxX = 0,
                MinY = 0,
                MaxY = 0,
            };
            bombData.PathPool = BrabeVik.editor.Game3Editor.getPathFromData(bombData);
            bombParameters = new SpawnParameters(bombData);

            enemyStraightData = new SpawnData() {
                TypePool = new int[] { (int)EnemyType.StraightDown },
                LevelPool = new uint[] { 1 },
                LoadoutPool = new int[] { 0 },
                ColorPool = new int[] { 2, 3 },
                MinX = 0,
                MinY = 0,
                MaxX = 0,
                MaxY = 0
            };
            enemyStraightData.PathPool = BrabeVik.editor.Game3Editor.getPathFromData(enemyStraightData);
            enemyStraightParameters = new SpawnParameters(enemyStraightData);

            enemySineData = new SpawnData() {
                TypePool = new int[] { (int)EnemyType.Sine },
                LevelPool = new uint[] { 1 },
                LoadoutPool = new int[] { 0 },
                ColorPool = new int[] { 2, 3 },
                MinX = 0,
                MinY = 0,
                MaxX = 0,
                MaxY = 0
            };
            enemySineData.PathPool = BrabeVik.editor.Game3Editor.getPathFromData(enemySineData);
            enemySineParameters = new SpawnParameters(enemySineData);

            enemyInvaderData = new SpawnData() {
                TypePool = new int[] { (int)EnemyType.SpaceInvader },
                LevelPool = new uint[] { 1 },
                LoadoutPool = new int[] { 0 },
                ColorPool = new int[] { 2, 3 },
                MinX = 0,
                MinY = 0,
                MaxX = 0,
                MaxY = 0
            };
            enemyInvaderData.PathPool = BrabeVik.editor.Game3Editor.getPathFromData(enemyInvaderData);
            enemyInvaderParameters = new SpawnParameters(enemyInvaderData);

            ((Level)EngineCore.activeWorlds.First(fl => fl is Level)).EnemyAdded();
        }

        /// <summary>
        /// Draws all six pieces in a dedicated batch through the boss flash effect. hitWhite is
        /// pushed into the effect first, and BackToFront sorting lets each piece's layerOffset
        /// decide the stacking.
        /// </summary>
        public override void render() {
            Engine.bossFlashAmount.SetValue(hitWhite);
            Engine.bossFlash.CurrentTechnique.Passes[0].Apply();
            var SpriteBatch = MainGame.BossSpriteBatch;

            SpriteBatch.Begin(Microsoft.Xna.Framework.Graphics.SpriteSortMode.BackToFront, Microsoft.Xna.Framework.Graphics.BlendState.NonPremultiplied, Microsoft.Xna.Framework.Graphics.SamplerState.LinearClamp, null, null, Engine.bossFlash);
            Top.render(SpriteBatch);
            Phase1_Left.render(SpriteBatch);
            Phase1_Right.render(SpriteBatch);
            Phase2_Left.render(SpriteBatch);
            Phase2_Right.render(SpriteBatch);
            Phase3.render(SpriteBatch);
            SpriteBatch.End();
        }

        /// <summary>
        /// Returns before touching anything when the boss is not in a world, so a phase set earlier
        /// leaves phaseT and the hit areas as they were. Otherwise it restarts phase time, removes
        /// and forgets every existing hit area, then builds what the new phase needs. The
        /// transition phases create no hit areas.
        /// </summary>
        protected virtual void ChangePhase() {
            if (world == null) return;
            phaseT = 0d;
            foreach (var ha in HitAreas) {
                world.remove(ha);
            }
            HitAreas.Clear();
            switch (CurrentPhase) {
                default: break;
                case Phases.One:
                    {
                        // Four areas on two sides: the pair with a negative offset uses
                        // ColorRef[0], and the pair at offset 0 uses ColorRef[1]. The type of each
                        // is derived from the same color.
                        HitArea hit = new HitArea(this, 190, 105, -190, 0, true) { type = GetTargetEnemyTypeFromColor(GameData.ColorRef[0]), color = GameData.ColorRef[0] };
                        world.add(hit);
                        HitAreas.Add(hit);
                        hit = new HitArea(this, 60, 80, -60, 105, true) { type = GetTargetEnemyTypeFromColor(GameData.ColorRef[0]), color = GameData.ColorRef[0] };
                        world.add(hit);
                        HitAreas.Add(hit);
                        hit = new HitArea(this, 190, 105, 0, 0, true) { type = GetTargetEnemyTypeFromColor(GameData.ColorRef[1]), color = GameData.ColorRef[1]  };
                        world.add(hit);
                        HitAreas.Add(hit);
                        hit = new HitArea(this, 60, 80, 0, 105, true) { type = GetTargetEnemyTypeFromColor(GameData.ColorRef[1]), color = GameData.ColorRef[1] };
                        world.add(hit);
                        HitAreas.Add(hit);
                    }
                    break;
                case Phases.One_Transition:
                    {
                        Utils.flash.start(Color.White, 1);
                        Utils.quake.start(0.4f, 200);
                        SoundManager.playSound("FX_inGame_Boss1P2");
                        // Swaps the phase-one pieces to their disabled sprites; they stay on
                        // screen and are moved outward in phase two.
                        Phase1_Left.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss1/Boss1XML", "phase1L_disabled", AssetLoader.ContentType.Level));
                        Phase1_Right.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss1/Boss1XML", "phase1R_disabled", AssetLoader.ContentType.Level));
                    }
                    break;
                case Phases.Two:
                    {
                        HitArea hit = new HitArea(this, 116, 170, -116, 0, true) { type = GetTargetEnemyTypeFromColor(GameData.ColorRef[2]), color = GameData.ColorRef[2]  };
                        world.add(hit);
                        HitAreas.Add(hit);
                        hit = new HitArea(this, 116, 170, 0, 0, true) { type = GetTargetEnemyTypeFromColor(GameData.ColorRef[3]), color = GameData.ColorRef[3]  };
                        world.add(hit);
                        HitAreas.Add(hit);

                        // Pushes the phase-one pieces outward so they sit flush against the outer
                        // edges of the phase-two pieces instead of overlapping them.
                        Phase1_Left.X = -Phase2_Left.renderRect.Width - Phase1_Left.renderRect.Width;
                        Phase1_Right.X = Phase2_Right.renderRect.Width;
                    }
                    break;
                case Phases.Two_Transition:
                    {
                        SoundManager.playSound("FX_inGame_Boss1P2");
                        Utils.flash.start(Color.White, 1);
                        Utils.quake.start(0.4f, 200);
                        Phase2_Left.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss1/Boss1XML", "phase2L_disabled", AssetLoader.ContentType.Level));
                        Phase2_Right.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/boss1/Boss1XML", "phase2R_disabled", AssetLoader.ContentType.Level));
                    }
                    break;
                case Phases.Three:
                    {
                        // The sound handle is kept so removed() can stop it if the boss leaves
                        // early.
                        DeathSound = SoundManager.playSound("FX_inGame_Boss1P3");
                        // All four ColorRef colors are used here, one per area.
                        HitArea hit = new HitArea(this, 80, 62, -80, 88, true) { type = GetTargetEnemyTypeFromColor(GameData.ColorRef[3]), color = GameData.ColorRef[3]  };
                        world.add(hit);
                        HitAreas.Add(hit);
                        hit = new HitArea(this, 80, 62, 0, 88, true) { type = GetTargetEnemyTypeFromColor(GameData.ColorRef[0]), color = GameData.ColorRef[0]  };
                        world.add(hit);
                        HitAreas.Add(hit);
                        hit = new HitArea(this, 92, 72, -92, 0, true) { type = GetTargetEnemyTypeFromColor(GameData.ColorRef[1]), color = GameData.ColorRef[1] };
                        world.add(hit);
                        HitAreas.Add(hit);
                        hit = new HitArea(this, 92, 72, 0, 0, true) { type = GetTargetEnemyTypeFromColor(GameData.ColorRef[2]), color = GameData.ColorRef[2]  };
                        world.add(hit);
                        HitAreas.Add(hit);

                        // Arranges the pieces around Phase3: each phase-two piece overlaps
                        // Phase3's edge by 2. Each phase-one piece sits 40 further out than the
                        // phase-two piece beside it, with Phase1_Right's left edge 40 right of
                        // Phase2_Right's and Phase1_Left's right edge 40 left of Phase2_Left's.
                        Phase2_Right.X = -2 + Phase3.renderRect.Width / 2;
                        Phase1_Right.X = (Phase2_Right.X) + 40;
                        Phase2_Left.X = 2 - Phase3.renderRect.Width / 2 - Phase2_Left.renderRect.Width;
                        Phase1_Left.X = (Phase2_Left.X + Phase2_Left.renderRect.Width) - Phase1_Left.renderRect.Width - 40;
                    }
                    break;
            }
        }

        /// <summary>
        /// Re-registers whatever hit areas the list holds with the world the boss has just joined.
        /// </summary>
        public override void added() {
            base.added();
            foreach (var hit in HitAreas) {
                world.add(hit);
            }
        }

        /// <summary>
        /// Stops the phase-three sound and takes every hit area out of the world, leaving the list
        /// empty.
        /// </summary>
        public override void removed() {
            SoundManager.stopSound(DeathSound);
            base.removed();
            foreach (var hit in HitAreas) {
                world.remove(hit);
            }
            HitAreas.Clear();
        }

        /// <summary>
        /// Mutates the shared parameter object passed in: both X bounds and both Y bounds are
        /// pinned to the boss position plus the offset. A boss at (640, 240) with offset (-116,
        /// 108) therefore spawns at exactly (524, 348). With a color array one entry is picked at
        /// random; with null, the ColorPool already on the object is reused. Nothing spawns while
        /// the boss has no world.
        /// </summary>
        protected void spawnEnemy(Vector2 position, Enemy.SpawnParameters spawnParameters, int[] color = null) {
            if (world == null) return;
            // Reference comparison: only calls passing the bomb parameter object play the bomb
            // sound.
            if (spawnParameters == bombParameters) {
                SoundManager.playSound("FX_inGame_Boss_Bombs");
            }
            spawnParameters.MinX = spawnParameters.MaxX = (int)(X + position.X);
            spawnParameters.MinY = spawnParameters.MaxY = (int)(Y + position.Y);
            if (color != null) {
                spawnParameters.ColorPool = new int[] { color[Utils.random.Next(color.Length)] };
            }
            Enemy e = Enemy.GenerateEnemy(spawnParameters);
            world.add(e);
        }

        /// <summary>
        /// Per frame: decays the flash, advances phase time, sets velocity for the current phase
        /// and moves. It then checks whether the boss has reached the player line.
        /// </summary>
        public override void update() {
            hitWhite *= WHITE_REDUCTION;

            if (hitWhite < 0.001f) {
                hitWhite = 0;
            }

            // phaseT advances before the schedules run, so PHASE1 and PHASE2 see the time at the
            // end of this frame and subtract elapsedTime to get its start.
            phaseT += GameData.elapsedTime;
            switch (CurrentPhase) {
                // Entry: falls 1 per update until its bottom reaches 240, then starts phase one.
                // In a non-Xbox demo build it also switches to the menu and shows the demo-over
                // screen.
                case Phases.None:
                    velocity.X = 0;
                    velocity.Y = 1;
                    if (bottom >= 240) {
                        if (!GameData.XBOX && GameData.DEMO) {
                            if (EngineCore.Mode == EngineCore.EngineMode.Game) {
                                EngineCore.DoMode(EngineCore.EngineMode.Menu);
                            }
                            GameData.ui.ShowScreen(UI.MenuScreen.DemoOver);
                        }
                        CurrentPhase = Phases.One;
                    }
                    break;
                case Phases.One:
                    // Sway from t: horizontal speed follows sin(t/500) and vertical speed
                    // -cos(t/250), both within plus or minus 1.
                    velocity.X = (float)(Math.Sin(t / 500d) * 1);
                    velocity.Y = -(float)(Math.Cos(t / 250d) * 1);
                    // Below 55% HP it moves on; with 700 HP that means under 385.
                    if (HP < initialHP * 0.55d) {
                        CurrentPhase = Phases.One_Transition;
                    }
                    PHASE1();
                    // With NewGamePlus, phase one also runs the phase-two schedule on top of its
                    // own.
                    if (GameData.NewGamePlus) {
                        PHASE2();
                    }
                    break;
                // Transition phases last exactly one update: ChangePhase has already played their
                // effects, and the next update advances to the following phase.
                case Phases.One_Transition:
                    CurrentPhase = Phases.Two;
                    break;
                case Phases.Two:
                    velocity.X = (float)(Math.Sin(t / 500d) * 1);
                    velocity.Y = -(float)(Math.Cos(t / 250d) * 1);
                    // Below 10% HP, for example under 70 of 700, phase three begins.
                    if (HP < initialHP * 0.1d) {
                        CurrentPhase = Phases.Two_Transition;
                    }
                    PHASE2();
                    break;
                case Phases.Two_Transition:
                    CurrentPhase = Phases.Three;
                    break;
                case Phases.Three:
                    // Steers toward the horizontal center at 1/100 of the offset per update and
                    // descends. The speed is a fixed 0.35 normally; with NewGamePlus it grows by
                    // 0.05 each update up to the 1.8 cap.
                    velocity.X = (GameData.ACTIVEAREA.Center.X - centerX) / 100;
                    velocity.Y = GameData.NewGamePlus ? velocity.Y + 0.05f : 0.35f;
                    if (velocity.Y > 1.8f) velocity.Y = 1.8f;
                    break;
            }
            t += GameData.elapsedTime;

            moveBy(velocity.X, velocity.Y, null, false);

            // If the boss reaches the player line it removes itself and deals 9999 damage to the
            // player.
            if (bottom >= GameData.playerHitY) {
                world.remove(this);
                PlayerStatus.ReceiveDamage(9999);
            }
            layer = 0.7f;
        }

        #region Phase 1 stuff
        public void PHASE1() {
            // Rate is the time per step in elapsedTime units, and a smaller rate means faster
            // spawning. Player counts outside 1 to 4 keep 800.
            double rate = 800;
            switch (PlayerStatus.TotalPlayers) {
                case 1: rate = GameData.NewGamePlus ? 200 : 800; break;
                case 2: rate = GameData.NewGamePlus ? 300 : 600; break;
                case 3: rate = GameData.NewGamePlus ? 260 : 375; break;
                case 4: rate = GameData.NewGamePlus ? 180 : 300; break;
            }
            const int sequenceLength = 40;
            // The step is phaseT / rate rounded, wrapping every 40 steps (32000 at rate 800). A
            // step fires on the frame where the rounded value changes, roughly halfway into each
            // rate interval: with rate 800, step 1 fires on the first frame just past 400. If one
            // frame jumps over several steps, only the last one is run.
            double previousStep = Math.Round((phaseT - GameData.elapsedTime) % (sequenceLength * rate) / rate);
            double currentStep = Math.Round(phaseT % (sequenceLength * rate) / rate);
            if (previousStep != currentStep) {
                int step = (int)currentStep;
                switch (step) {
                    case 1: spawnEnemy(Phase1_spawnPoints[ 7 - 1], bombParameters, bombRed); break;
                    case 4: spawnEnemy(Phase1_spawnPoints[14 - 1], bombParameters, bombBlue); break;
                    case 7: spawnEnemy(Phase1_spawnPoints[ 6 - 1], bombParameters, bombRed); spawnEnemy(Phase1_spawnPoints[ 7 - 1], bombParameters, bombRed); break;
                    case 10: spawnEnemy(Phase1_spawnPoints[14 - 1], bombParameters, bombBlue); spawnEnemy(Phase1_spawnPoints[15 - 1], bombParameters, bombBlue); break;
                    case 13: spawnEnemy(Phase1_spawnPoints[9 - 1], bombParameters, bombBlue); spawnEnemy(Phase1_spawnPoints[10 - 1], bombParameters, bombBlue); break;
                    case 14: spawnEnemy(Phase1_spawnPoints[11 - 1], bombParameters, bombRed); spawnEnemy(Phase1_spawnPoints[12 - 1], bombParameters, bombRed); break;
                    case 19:
                    case 20:
                    case 22:
                    case 23:
                    case 25:
                    case 26:
                    // Steps 19 to 27 use index step - 19, so step 19 spawns at the leftmost point
                    // and step 27 at index 8. Steps 21 and 24 are rests, so indices 2 and 5 are
                    // skipped.
                    case 27: spawnEnemy(Phase1_spawnPoints[step - 19], bombParameters, GameData.NewGamePlus ? bombANY : bombRedBlue); break;
                    case 30:
                    case 31:
                    case 33:
                    case 34:
                    case 36:
                    // Steps 30 to 37 index 20 + (29 - step) - 1, so step 30 uses index 18 and step 37
                    // uses index 11, sweeping from the right edge inward.
                    case 37: spawnEnemy(Phase1_spawnPoints[20 + (29 - step) - 1], bombParameters, GameData.NewGamePlus ? bombANY : bombRedBlue); break;
                }
            }
        }
        #endregion

        #region Phase 2 stuff
        public void PHASE2() {
            // Uses the same step scheme as PHASE1 but with its own rates and a 45-step cycle.
            // Straight-down enemies come at steps 1, 8 and 13, sine enemies from 20 to 28 and
            // invaders from 33 to 39, then nothing spawns until the cycle wraps.
            double rate = 600;
            switch (PlayerStatus.TotalPlayers) {
                case 1: rate = GameData.NewGamePlus ? 200 : 600; break;
                case 2: rate = GameData.NewGamePlus ? 300 : 500; break;
                case 3: rate = GameData.NewGamePlus ? 260 : 400; break;
                case 4: rate = GameData.NewGamePlus ? 180 : 300; break;
            }
            const int sequenceLength = 45;
            double previousStep = Math.Round((phaseT - GameData.elapsedTime) % (sequenceLength * rate) / rate);
            double currentStep = Math.Round(phaseT % (sequenceLength * rate) / rate);
            if (previousStep != currentStep) {
                int step = (int)currentStep;
                switch (step) {
                    case 1: // 4 7 9
                        spawnEnemy(Phase2_spawnPoints[3], enemyStraightParameters);
                        spawnEnemy(Phase2_spawnPoints[6], enemyStraightParameters);
                        spawnEnemy(Phase2_spawnPoints[8], enemyStraightParameters);
                        break;
                    case 8: // 2 4 6
                        spawnEnemy(Phase2_spawnPoints[1], enemyStraightParameters);
                        spawnEnemy(Phase2_spawnPoints[3], enemyStraightParameters);
                        spawnEnemy(Phase2_spawnPoints[5], enemyStraightParameters);
                        break;
                    case 13: // 7 9 11
                        spawnEnemy(Phase2_spawnPoints[6], enemyStraightParameters);
                        spawnEnemy(Phase2_spawnPoints[8], enemyStraightParameters);
                        spawnEnemy(Phase2_spawnPoints[10], enemyStraightParameters);
                        break;
                    case 20: // 1
                        spawnEnemy(Phase2_spawnPoints[0], enemySineParameters);
                        break;
                    case 22: // 3 8
                        spawnEnemy(Phase2_spawnPoints[2], enemySineParameters);
                        spawnEnemy(Phase2_spawnPoints[7], enemySineParameters);
                        break;
                    case 24: // 5 10
                        spawnEnemy(Phase2_spawnPoints[4], enemySineParameters);
                        spawnEnemy(Phase2_spawnPoints[9], enemySineParameters);
                        break;
                    case 28: // 8 5 7
                        spawnEnemy(Phase2_spawnPoints[7], enemySineParameters);
                        spawnEnemy(Phase2_spawnPoints[4], enemySineParameters);
                        spawnEnemy(Phase2_spawnPoints[6], enemySineParameters);
                        break;
                    case 33: // 1
                        spawnEnemy(Phase2_spawnPoints[0], enemyInvaderParameters);
                        break;
                    case 34: // 9
                        spawnEnemy(Phase2_spawnPoints[8], enemyInvaderParameters);
                        break;
                    case 35: // 5
                        spawnEnemy(Phase2_spawnPoints[4], enemyInvaderParameters);
                        break;
                    case 37: // 3
                        spawnEnemy(Phase2_spawnPoints[2], enemyInvaderParameters);
                        break;
                    case 38: // 10
                        spawnEnemy(Phase2_spawnPoints[9], enemyInvaderParameters);
                        break;
                    case 39: // 4
                        spawnEnemy(Phase2_spawnPoints[3], enemyInvaderParameters);
                        break;
                }
            }
        }
        #endregion

        /// <summary>
        /// The flash is only restarted once it has fully decayed to 0, so rapid hits do not keep it
        /// pinned at full white.
        /// </summary>
        public override float ReceiveDamage(int damage) {
            if (hitWhite == 0.0f) {
                hitWhite = WHITE_HIT;
            }
            float points = base.ReceiveDamage(damage);
            // Kill effects and two bonus kills happen only when the hit leaves HP at zero or below
            // and the base call returned positive points.
            if (HP <= 0 && points > 0) {
                PlayerStatus.BonusKills += 2;
                SoundManager.playSound("FX_inGame_impactKill_boss");
                Utils.flash.start(Color.White, 1);
                Utils.quake.start(0.4f, 200);
            }
            return points;
        }
    }
}
