/*
 * Animates a tutorial page in which an enemy repeatedly falls onto a shield bar and drains three
 * health icons. onShow builds the explosion emitter, adds the demo entities to GameData.ui and
 * calls reset, so it must run before update, which reads explosion. Each update moves the enemy
 * down 5 units; passing Y 450 counts one hit, and the fourth hit greys out the page and shows GAME
 * OVER, after which the loop waits and resets.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DaldeRio.engineCore;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.sound;
using BrabeVik.effects;

namespace BrabeVik.ui
{
    public class HowToPlay_2 : HowToPlay
    {
        private DecoEntity back;
        /// <summary>
        /// Enemy_TOP and Enemy_BOTTOM are two layers of one enemy sprite and are always moved,
        /// shown and hidden together; only the bottom layer is tinted.
        /// </summary>
        private Entity Shields, Health, Enemy_TOP, Enemy_BOTTOM, HP_0, HP_1, HP_2;
        private TextObject GAMEOVER;
        private DaldeRio.engineCore.particleSystem.ParticleBoss explosion;

        /// <summary>
        /// hits counts passes through the shield line (0 to 4), hit stops one pass from counting
        /// more than once, and time measures the pause after the fourth hit.
        /// </summary>
        private int hits;
        private double time;
        private bool hit;

        public HowToPlay_2()
        {
            NewDeco(233, 122, "ui/UI_TutorialXML", "HowToPlay_3_Text");

            back = NewDeco(535, 120, "ui/UI_TutorialXML", "HowToPlay_3_Back");
            back.layer = .25f;

            Enemy_TOP = new Entity();
            Enemy_TOP.renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/EnemiesXML", "e_straight_1_o"));
            Enemy_TOP.layer = .1f;
            Enemy_TOP.Visible = false;

            Enemy_BOTTOM = new Entity();
            Enemy_BOTTOM.renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("enemies/EnemiesXML", "e_straight_1_c"));
            Enemy_BOTTOM.layer = .12f;
            Enemy_BOTTOM.renderObject.color = GameData.ColorRef[0];
            Enemy_BOTTOM.Visible = false;

            Shields = new Entity();
            Shields.layer = .05f;
            Shields.renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("effects/shield", "SHIELD"));
            Shields.X = 537;
            Shields.Y = 515;
            Shields.renderObject.scale.X = 49;
            Shields.renderObject.scale.Y = .75f;

            GAMEOVER = NewTextObject("GAME OVER", "font/Menu_30pt");
            GAMEOVER.X = 780;
            GAMEOVER.X -= GAMEOVER.HalfWidth;
            GAMEOVER.Y = 300;
            GAMEOVER.Color = Color.White;
            GAMEOVER.Visible = false;

            // The health icons get their sprites only in reset, which onShow calls.
            HP_0 = new Entity(863, 535) { layer = 0f };
            HP_1 = new Entity(887, 535) { layer = 0f };
            HP_2 = new Entity(911, 535) { layer = 0f };
        }

        public override void update()
        {
            if (hits < 4)
            {
                // Starting from 125, the enemy passes Y 450 after 66 frames (at 455); it keeps
                // falling while hidden until it passes 800 and respawns at 125.
                Enemy_TOP.Y = Enemy_BOTTOM.Y = (Enemy_BOTTOM.Y + 5);

                if (Enemy_TOP.Y > 450)
                {
                    if (!hit)
                    {
                        hits++;

                        // Hits map to icons as follows: the first only bursts an explosion and
                        // hides the shield, the second empties HP_2, the third HP_1, and the
                        // fourth empties HP_0 and skips the explosion.
                        if (hits != 4)
                        {
                            explosion.X = Enemy_TOP.X;
                            explosion.Y = Enemy_TOP.Y;
                            explosion.burst(20);
                        }
                        
                        if (hits == 2)
                        {
                            HP_2.renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/hud/healthXML", "HEALTH_EMPTY"));
                        }

                        if (hits == 3)
                        {
                            HP_1.renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/hud/healthXML", "HEALTH_EMPTY"));
                        }

                        if (hits == 4)
                        {
                            HP_0.renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/hud/healthXML", "HEALTH_EMPTY"));

                            // Chained assignment gives the three icons and the background the same
                            // dark grey.
                            HP_0.renderObject.color = 
                            HP_1.renderObject.color = 
                            HP_2.renderObject.color = 
                            back.renderObject.color= 
                            new Color(50, 50, 50, 255);

                            GAMEOVER.Visible = true;
                        }         
                    }

                    hit = true;
                    // The shield stays hidden for the rest of the cycle since only reset shows it
                    // again.
                    Shields.Visible = false;
                    Enemy_TOP.Visible = Enemy_BOTTOM.Visible = false;
                }

                if (Enemy_TOP.Y > 800)
                {
                    hit = false;
                    Enemy_TOP.Y = Enemy_BOTTOM.Y = 125;
                    Enemy_TOP.Visible = Enemy_BOTTOM.Visible = true;
                }
            }
            else
            {
                // After the fourth hit the enemy stops moving and the page resets once more than
                // 5000 of targetElapsedTime has accumulated.
                time += GameData.targetElapsedTime;

                if (time > 5000)
                {
                    reset();
                }
            }

            base.update();
        }

        /// <summary>
        /// Restores the first-pass state: counters cleared, enemy and shield visible at X 748, Y
        /// 125, full health sprites, white tint and GAME OVER hidden.
        /// </summary>
        public void reset()
        {
            hit = false;
            hits = 0;
            time = 0;
            Shields.Visible =
            Enemy_TOP.Visible = Enemy_BOTTOM.Visible = true;
            Enemy_TOP.X = Enemy_BOTTOM.X = 748;
            Enemy_TOP.Y = Enemy_BOTTOM.Y = 125;

            HP_0.renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/hud/healthXML", "HEALTH_FULL"));
            HP_1.renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/hud/healthXML", "HEALTH_FULL"));
            HP_2.renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/hud/healthXML", "HEALTH_FULL"));

            GAMEOVER.Visible = false;

            HP_0.renderObject.color =
            HP_1.renderObject.color =
            HP_2.renderObject.color =
            back.renderObject.color = 
            Color.White;
        }

        public override void onShow(object args = null)
        {
            explosion = ParticleDatabase.enemyExplosion();
            explosion.colorStart = GameData.ColorRef[0];
            explosion.colorEnd = Color.Black;
            // spawnsPerSecond 0 stops continuous emission, so particles appear only through the
            // burst(20) calls in update.
            explosion.spawnsPerSecond = 0;
            explosion.particleLayer = .1f;

            GameData.ui.add(Enemy_TOP);
            GameData.ui.add(Enemy_BOTTOM);
            GameData.ui.add(Shields);
            GameData.ui.add(explosion);
            GameData.ui.add(HP_0);
            GameData.ui.add(HP_1);
            GameData.ui.add(HP_2);

            explosion.start();
            reset();

            base.onShow(args);

            tutSound = SoundManager.playSound("Tutorial_Screen3");
        }

        public override void onClear()
        {
            Enemy_TOP.Visible = false;
            Enemy_BOTTOM.Visible = false;

            base.onClear();
        }

        protected override void NEXTPAGE()
        {
            GameData.ui.ShowScreen(UI.MenuScreen.HowToPlay_3, 3);
            base.NEXTPAGE();
        }

        protected override void PREVIOUSPAGE()
        {
            GameData.ui.ShowScreen(UI.MenuScreen.HowToPlay_1, 1);
            base.PREVIOUSPAGE();
        }
    }
}
