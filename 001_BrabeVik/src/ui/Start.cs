/*
 * The main menu screen, whose six buttons sit on a wheel 60 degrees apart around a shared hinge
 * point. When focus moves, getDesiredAngle picks the wheel angle that brings the focused button
 * upright, and update turns the wheel toward it step by step while a stone sound plays. onShow
 * chooses the initial focus and snaps the wheel straight to its angle. The handle methods open the
 * screen or action behind each button, and two leaf decorations sway on their own timers.
 */
#region

using System;
using System.Linq;
using Microsoft.Xna.Framework;
using DaldeRio.engineCore;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.sound;
using System.Reflection;
using BrabeVik.objects;

#endregion

namespace BrabeVik.ui
{
    public class Start : MenuScreen
    {
        /// <summary>
        /// The values 0 to 5 match the last NewButton argument of each button and the multiple of
        /// angleOffset that the button starts rotated by.
        /// </summary>
        private enum Button { Start = 0, Options, Awards_Buy, Quit, More, Continue };    // index by button order

        private FocusElement currentButton;
        /// <summary>
        /// desitedAngle is the wheel angle to reach and currentAngle the one drawn now, both in
        /// radians.
        /// </summary>
        private double desitedAngle, currentAngle;
        private TextObject version;
        private DaldeRio.engineCore.ui.Button btnStart,
            btnOptions,
            btnAwards_Buy,
            btnQuit,
            btnMore,
            btnContinue;
        private DecoEntity leavesA,
            leavesB;

        /// <summary>
        /// 60 degrees in radians (pi/3); six buttons times this offset make a full turn.
        /// </summary>
        private float angleOffset = 60f * (float)(System.Math.PI / 180.0d);
        private double tA = 0, // offset to clear the "jump" when returning here (otherwise, rotation time would adjust)
            tB = 0; //

        /// <summary>
        /// Non-null only while the wheel is turning; it holds the sound started for that turn so
        /// the sound can be stopped once.
        /// </summary>
        private PositionalSound stoneRotation;

        
        public Start()
            : base(1, 6, "ui/menu_background")
        {
            _disableBack = true;

            // ADJUST BUTTON POSITIONING HERE
            int offsetX = -7,
                offsetY = 8;

            btnStart = NewButton(GameData.SAFEFRAME.Center.X + offsetX, GameData.SAFEFRAME.Center.Y + offsetY, "ui/UI_StartMenuXML", "NewGame", Button.Start, 0, 0);
            btnOptions = NewButton(GameData.SAFEFRAME.Center.X + offsetX, GameData.SAFEFRAME.Center.Y + offsetY, "ui/UI_StartMenuXML", "Options", Button.Options, 0, 1);
            btnAwards_Buy = NewButton(GameData.SAFEFRAME.Center.X + offsetX, GameData.SAFEFRAME.Center.Y + offsetY, "ui/UI_StartMenuXML", "Awards", Button.Awards_Buy, 0, 2);
            btnQuit = NewButton(GameData.SAFEFRAME.Center.X + offsetX, GameData.SAFEFRAME.Center.Y + offsetY, "ui/UI_StartMenuXML", "Quit", Button.Quit, 0, 3);
            btnMore = NewButton(GameData.SAFEFRAME.Center.X + offsetX, GameData.SAFEFRAME.Center.Y + offsetY, "ui/UI_StartMenuXML", "Other", Button.More, 0, 4);
            btnContinue = NewButton(GameData.SAFEFRAME.Center.X + offsetX, GameData.SAFEFRAME.Center.Y + offsetY, "ui/UI_StartMenuXML", "Continue", Button.Continue, 0, 5);
            Version v = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            version = NewTextObject(string.Format("{0}.{1}.{2}", v.Major, v.Minor, v.Build), "font/Menu_12pt");
            version.Color = new Color(255, 180, 80);

            // plant all buttons as if the top was their hinge, so they "rotate"
            btnStart.renderObject.origin = btnOptions.renderObject.origin = btnAwards_Buy.renderObject.origin = btnQuit.renderObject.origin = btnMore.renderObject.origin = btnContinue.renderObject.origin = new Vector2(160, 315);
            // Initial fan: button k is rotated k times 60 degrees, so Start is upright and
            // Continue sits at 300 degrees.
            btnStart.renderObject.rotation = 0;
            btnOptions.renderObject.rotation = angleOffset;
            btnAwards_Buy.renderObject.rotation = 2f * angleOffset;
            btnQuit.renderObject.rotation = 3f * angleOffset;
            btnMore.renderObject.rotation = 4f * angleOffset;
            btnContinue.renderObject.rotation = 5f * angleOffset;

            btnStart.SFX_DOWN = btnOptions.SFX_DOWN = btnAwards_Buy.SFX_DOWN = btnQuit.SFX_DOWN = btnMore.SFX_DOWN = btnContinue.SFX_DOWN = "FX_Menu_buttonConfirm";

            _fg.CurrentControlMode = FocusGroup.ControlMode.PRIMARY_ONLY;

            // add background
            NewDeco(0, 0, "ui/UI_PrimaryXML", "StartMenu_CenterRing").renderObject.layerOffset = 0.6f;
            leavesA = NewDeco(GameData.SAFEFRAME.Center.X + 250, -100, "ui/uiSpriteSheet", "StartMenu_MoveLeaves");
            // The origin is at half width and 100 px down, so the sway rotation in update pivots
            // near the top of the leaves.
            leavesA.renderObject.origin = new Vector2(leavesA.renderObject.renderRect.Width / 2, 100);
            leavesA.renderObject.layerOffset = 0.44f;
            leavesB = NewDeco(GameData.SAFEFRAME.Center.X - 150, -100, "ui/uiSpriteSheet", "StartMenu_MoveLeaves");
            leavesB.renderObject.origin = new Vector2(leavesB.renderObject.renderRect.Width / 2, 100);
            leavesB.renderObject.layerOffset = 0.43f;

        }


        public override void onShow(object args = null)
        {
            base.onShow(args);

            // Continue is only enabled when there is a saved game to go on with; set before the
            // focus is chosen, since a disabled button can't take it.
            if (GameData.NewGame)
            {
                btnContinue.Enabled = false;
            }
            else
            {
                btnContinue.Enabled = true;
            }

            //
            // Cover edge cases...
            if (PlayerStatus.TotalSkillPoints != 0 || GameData.CurrentLevel != 0)
            {
                // Any earned skill points or a nonzero level counts as progress, so Continue gets
                // focus; otherwise Start does.
                _fg.CurrentFocus = btnContinue;
            }
            else
            {
                _fg.CurrentFocus = btnStart;
            }
            if (GameData.XBOX && GameData.DEMO && GameData.CurrentLevel == 1)
            {
                _fg.CurrentFocus = btnStart;
            }
            currentButton = _fg.CurrentFocus;

            // some quick maths: make sure rotation is currently correct (in case we're returning from a sub-menu)
            getDesiredAngle();
            // Setting currentAngle equal to the target here keeps update from animating a turn or
            // starting the rotation sound when the screen appears.
            currentAngle = desitedAngle;
            btnStart.renderObject.rotation = (float)desitedAngle;
            btnOptions.renderObject.rotation = (float)desitedAngle + angleOffset;
            btnAwards_Buy.renderObject.rotation = (float)desitedAngle + 2f * angleOffset;
            btnQuit.renderObject.rotation = (float)desitedAngle + 3f * angleOffset;
            btnMore.renderObject.rotation = (float)desitedAngle + 4f * angleOffset;
            btnContinue.renderObject.rotation = (float)desitedAngle + 5f * angleOffset;

            SoundManager.playBGM("M_Menu");

            if (GameData.DEMO && GameData.XBOX)
            {
                btnAwards_Buy.SetGraphics("ui/UI_StartMenuXML", "Buy");
            }
            else
            {
                btnAwards_Buy.SetGraphics("ui/UI_StartMenuXML", "Awards");
            }

            version.X = GameData.SAFEFRAME.Left + 10;
            version.Y = GameData.SAFEFRAME.Bottom - 10 - version.Height;

        }

        public override void update()
        {
            // wiggle them plants!
            tA += (Math.Sin(GameData.totalTime / 600.0d) + 1.2) * GameData.elapsedTime;
            // tA grows at sin(totalTime/600)+1.2 times the elapsed time, a rate always between 0.2
            // and 2.2, so the sway speeds up and slows down without reversing; the leaves swing up
            // to 0.05 rad either side.
            leavesA.renderObject.rotation = (float)(Math.Sin(tA / 800.0d)*0.05d);
            // tB's rate, cos(totalTime/800)+0.6, spans -0.4 to 1.6, so the second leaf cluster can
            // briefly swing back along its path.
            tB += (Math.Cos(GameData.totalTime / 800.0d) + 0.6) * GameData.elapsedTime;
            leavesB.renderObject.rotation = (float)(Math.Sin(tB / 500.0d) * 0.05d);

            // The bumpers move focus one step along the focus group's X index, and the check below
            // picks up the focus change in this same update.
            if (GameInput.PrimaryInput.LeftBumper.pressed)
            {
                focusGroup.IncrementIndex_X(-1);
            }
            if (GameInput.PrimaryInput.RightBumper.pressed)
            {
                focusGroup.IncrementIndex_X(+1);
            }
            
                

            // set buttons to the correct rotation
            if (_fg.CurrentFocus != currentButton)
            {
                currentButton = _fg.CurrentFocus;
                getDesiredAngle();
            }
            if (currentAngle != desitedAngle)
            {
                if (stoneRotation == null)
                {
                    stoneRotation = SoundManager.playSound("FX_Menu_mainRotate");
                }

                // Steps currentAngle toward the target by the 0.02 rad amount, then reapplies the
                // fixed 60-degree spacing to every button.
                currentAngle = Utils.adjustAngleToTargetByAmount(currentAngle, desitedAngle, 0.02d);
                btnStart.renderObject.rotation = (float)currentAngle;
                btnOptions.renderObject.rotation = (float)currentAngle + angleOffset;
                btnAwards_Buy.renderObject.rotation = (float)currentAngle + 2f * angleOffset;
                btnQuit.renderObject.rotation = (float)currentAngle + 3f * angleOffset;
                btnMore.renderObject.rotation = (float)currentAngle + 4f * angleOffset;
                btnContinue.renderObject.rotation = (float)currentAngle + 5f * angleOffset;
            }
            else
            {
                // Runs once the angles match exactly: the turn sound is stopped and cleared, so
                // the next turn starts a fresh one.
                if (stoneRotation != null)
                {
                    stoneRotation.Stop();
                }
                stoneRotation = null;            
            }

            // Rechecked every update so the Awards slot follows the current demo state; a demo
            // outside Xbox matches neither branch and keeps its current graphic.
            if (GameData.XBOX && GameData.DEMO && btnAwards_Buy.spritesheetKey != "Buy")
            {
                btnAwards_Buy.SetGraphics("ui/UI_StartMenuXML", "Buy");
            }
            else if (!GameData.DEMO && btnAwards_Buy.spritesheetKey != "Awards")
            {
                btnAwards_Buy.SetGraphics("ui/UI_StartMenuXML", "Awards");
            }
            
            base.update();
        }

        /// <summary>
        /// Maps the focused button's second index to a wheel angle that brings that button upright.
        /// Indices 0 to 3 turn negatively: 2 gives -2pi/3, and button 2 then draws at -2pi/3 +
        /// 2pi/3 = 0. Indices 4 and 5 use the positive equivalent, so 4 gives 2pi/3 rather than
        /// -4pi/3. A null focus keeps the old target, and an index whose length is not 2 sets the
        /// target to 0.
        /// </summary>
        public void getDesiredAngle()
        {
            if (currentButton == null)
                return;

            int[] index = _fg.GetIndex(currentButton);

            if (index.Length == 2)
            {
                if (index[1] < 4)
                    desitedAngle = -(Math.PI / 3d) * index[1];
                else
                    desitedAngle = (Math.PI / 3d) * (6 - index[1]);
            }
            else
                desitedAngle = 0d;
        }

        /// <summary>
        /// A new game goes straight to player selection. Otherwise a snapshot is taken and a
        /// confirmation screen is shown with the erase warning, the reflected ShowScreen method,
        /// the UI object and the arguments PlayersSelect, true, false.
        /// </summary>
        public void handleStart()
        {
            if (GameData.NewGame)
            {
                GameData.ui.ShowScreen(UI.MenuScreen.PlayersSelect, true);
            }
            else
            {
                EngineCore.doSnapshot();
                GameData.ui.ShowScreen(UI.MenuScreen.Confirmation, 
                                                    new confirmationDelegate("YOUR SAVE FILE WILL BE ERASED", 
                                                    GameData.ui.GetType().GetMethod("ShowScreen"), 
                                                    GameData.ui,
                                                    new Object[] { UI.MenuScreen.PlayersSelect, true, false }));
            }
        }

        public void handleOptions()
        {
            // Options opens with Start passed as its second argument, and then its focus group is
            // bound to the primary controller.
            GameData.ui.ShowScreen(UI.MenuScreen.Options, UI.MenuScreen.Start);
            GameData.ui.RetrieveScreen(UI.MenuScreen.Options).focusGroup.SpecifiedController = GameInput.PrimaryInput;
        }

        public void handleAwards_Buy()
        {
            if (GameData.XBOX && GameData.DEMO)
            {
                GameData.CallMarket(GameInput.PrimaryIndex);
            }
            else
            {
                GameData.ui.ShowScreen(UI.MenuScreen.Awards, null);
            }
        }

        public void handleQuit()
        {
            MainGame.instance.Exit();
        }

        public void handleMore()
        {
            GameData.ui.ShowScreen(UI.MenuScreen.More, null);
        }

        public void handleContinue()
        {
            // Demo players past level 9 go to the demo-over screen instead of player selection.
            if (GameData.DEMO && GameData.CurrentLevel > 9)
                GameData.ui.ShowScreen(UI.MenuScreen.DemoOver, null);
            else
                GameData.ui.ShowScreen(UI.MenuScreen.PlayersSelect, null);
        }

        public override void onClear()
        {
            // A turn in progress may still have its sound playing, so that sound is stopped before
            // the screen clears.
            if (stoneRotation != null)
            {
                SoundManager.stopSound(stoneRotation);
            }
            base.onClear();
        }

    }
}
