/*
 * Shows the pause menu for one controller: a panel centred in the UI frame with seven text buttons
 * stacked inside it. Resume, or B on that controller, puts the engine back into game mode. How to
 * Play and Options pass this screen's controller on to the screens they open, so the same player
 * keeps control. Restart, Change Players, Main Menu and Quit do not act directly. Each opens the
 * Confirmation screen with a confirmationDelegate that holds a title, a method found by
 * reflection, the object to call it on, and its arguments.
 */
using Microsoft.Xna.Framework;

using DaldeRio.engineCore.core;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.ui;

using System.Reflection;

using BrabeVik.objects;

namespace BrabeVik.ui
{
    public class Pause : MenuScreen
    {
        #region Button Enum
        enum Button
        {
            Resume,
            HowToPlay,
            RestartMission,
            ChangePlayers,
            Options,
            MainMenu,
            Quit,
        }
        #endregion

        #region Constructor
        public Pause() : base(7)
        {
            // In SPECIFIED mode the screen follows one controller, and update() reads that
            // controller's B press.
            focusGroup.CurrentControlMode = FocusGroup.ControlMode.SPECIFIED;

            _useSnapshot = true;
            _disableBack = true;
            _pauseBg = NewDeco(0f,0f,"ui/UI_PrimaryXML","PauseMenu", -1);

            // The panel is centred in the UI frame. For example, a frame at left 0 and width 1280
            // with a 400-wide panel gives X = 640 - 200 = 440.
            _pauseBg.X = GameData.UIFRAME.Left + GameData.UIFRAME.Width * 0.5f - _pauseBg.renderObject.renderRect.Width * 0.5f;
            _pauseBg.Y = GameData.UIFRAME.Top + GameData.UIFRAME.Height * 0.5f - _pauseBg.renderObject.renderRect.Height * 0.5f;
            _pauseBg.layer = 0.2f;

            //Buttons
            _resume = NewTextButton(0,0,"Resume","font/Menu_24pt", Button.Resume, 0, 0, -1f);
            _howToPlay = NewTextButton(0,0,"How to Play","font/Menu_24pt", Button.HowToPlay, 1, 0, -1f);
            _restart = NewTextButton(0,0,"Restart Mission","font/Menu_24pt", Button.RestartMission, 2, 0, -1f);
            _changePlayers = NewTextButton(0, 0 , "Change Players", "font/Menu_24pt", Button.ChangePlayers, 3, 0, -1f);
            _options = NewTextButton(0,0,"Options","font/Menu_24pt", Button.Options, 4, 0, -1f);
            _menu = NewTextButton(0,0,"Main Menu","font/Menu_24pt", Button.MainMenu, 5, 0, -1f);
            _quit = NewTextButton(0,0,"Dignified Quit","font/Menu_24pt", Button.Quit, 6, 0, -1f);

            // The order of this array sets the vertical order of the buttons, because the loop
            // index sets each button's Y.
            TextButton[] buttons = new TextButton[] { _resume, _howToPlay, _restart, _changePlayers, _options, _menu, _quit };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Font = "font/Menu_24pt";
                buttons[i].Color_Selected = Color.White;
                // Up and down share one brown, so only the selected button stands out, in white.
                buttons[i].Color_Up = buttons[i].Color_Down = new Color(64, 41, 21);
                buttons[i].Color_Disabled = Color.DimGray;
                // Each button is centred horizontally on the panel using its own half width.
                buttons[i].X = _pauseBg.X + _pauseBg.renderObject.renderRect.Width * 0.5f - buttons[i].halfWidth;
                // The first button sits 110 below the panel top, and each next one is 40 lower, so
                // Quit (i = 6) is 350 down.
                buttons[i].Y = _pauseBg.Y + 110 + i * 40;
                buttons[i].SFX_DOWN = "FX_Menu_buttonConfirm";
            }
        }
        #endregion

        #region Members
        private DecoEntity _pauseBg;
        private TextButton  _resume,
                            _howToPlay,
                            _restart,
                            _changePlayers,
                            _options,
                            _menu,
                            _quit;
        #endregion

        #region Properties

        #endregion

        #region SubScreen Handlers
        public override void update()
        {
            base.update();

            // base.update() runs first. After that, B on the controlling pad resumes even though
            // back is disabled.
            if (focusGroup.SpecifiedController.B.pressed)
            {
                handleResume();
            }
        }

        public void handleResume()
        {
            // Resuming changes the engine mode rather than closing a screen.
            DaldeRio.engineCore.EngineCore.DoMode( DaldeRio.engineCore.EngineCore.EngineMode.Game );
        }

        public void handleHowToPlay()
        {
            GameData.ui.ShowScreen(UI.MenuScreen.HowToPlay_0);
            // All five How to Play pages get the same controller, so whichever page is shown next
            // answers the player who paused.
            GameData.ui.RetrieveScreen(UI.MenuScreen.HowToPlay_0).focusGroup.SpecifiedController = focusGroup.SpecifiedController;
            GameData.ui.RetrieveScreen(UI.MenuScreen.HowToPlay_1).focusGroup.SpecifiedController = focusGroup.SpecifiedController;
            GameData.ui.RetrieveScreen(UI.MenuScreen.HowToPlay_2).focusGroup.SpecifiedController = focusGroup.SpecifiedController;
            GameData.ui.RetrieveScreen(UI.MenuScreen.HowToPlay_3).focusGroup.SpecifiedController = focusGroup.SpecifiedController;
            GameData.ui.RetrieveScreen(UI.MenuScreen.HowToPlay_4).focusGroup.SpecifiedController = focusGroup.SpecifiedController;
        }

        /// <summary>
        /// The arguments are the Briefing screen, the current level's data and false, and
        /// ShowScreen receives them when the player confirms.
        /// </summary>
        public void handleRestartMission()
        {
            // The Confirmation screen calls the method on its object through reflection with the
            // parameters once the player accepts. GetMethod("ShowScreen") throws if ShowScreen ever gains an
            // overload.
            GameData.ui.ShowScreen(UI.MenuScreen.Confirmation, new confirmationDelegate("RESTART MISSION", GameData.ui.GetType().GetMethod("ShowScreen"), GameData.ui, new object[] { UI.MenuScreen.Briefing, GameData.GetLevelData(GameData.CurrentLevel), false }));
        }

        public void handleChangePlayers()
        {
            // This uses the same three-argument form as Restart, but with PlayersSelect and no
            // data.
            GameData.ui.ShowScreen(UI.MenuScreen.Confirmation, new confirmationDelegate("CHANGE PLAYERS", GameData.ui.GetType().GetMethod("ShowScreen"), GameData.ui, new object[] { UI.MenuScreen.PlayersSelect, null, false }));
        }

        public void handleOptions()
        {
            // Options gets its controller only after ShowScreen, so the call order matters only if
            // ShowScreen reads it.
            GameData.ui.ShowScreen(UI.MenuScreen.Options, UI.MenuScreen.Pause);
            GameData.ui.RetrieveScreen(UI.MenuScreen.Options).focusGroup.SpecifiedController = focusGroup.SpecifiedController;
        }

        public void handleMainMenu()
        {
            // This confirms before the reflected ShowScreen call takes the player to Start, with
            // no data and false.
            GameData.ui.ShowScreen(UI.MenuScreen.Confirmation
                , new confirmationDelegate("EXIT TO MAIN MENU"
                , GameData.ui.GetType().GetMethod("ShowScreen")
                , GameData.ui
                , new object[] { UI.MenuScreen.Start, null, false }));
        }
        /// <summary>
        /// Unlike the other confirmations, the method is looked up on the engine object, not on the
        /// UI.
        /// </summary>
        public void handleQuit()
        {
            // No parameters are given here, so Exit is called with none.
            GameData.ui.ShowScreen(UI.MenuScreen.Confirmation, new confirmationDelegate("EXIT GAME", GameData.engine.GetType().GetMethod("Exit"), GameData.engine, null));
        }
        #endregion
    }
}
