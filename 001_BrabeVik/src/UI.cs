/*
 * Builds the game's menu layer on top of UIWorld. The constructor sets the back and select keys,
 * the root and pause screens, and registers two cutscene screens. Screen classes are resolved by
 * reflection from the MenuScreen value's name. update() plays a back sound before the base update
 * runs. ShowPause() works out which controller pressed pause and gives that controller to the
 * pause screen's focus group before the base method shows it.
 */
using System;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.input;

using Microsoft.Xna.Framework;
using DaldeRio.engineCore;
using DaldeRio.engineCore.achievements;

namespace BrabeVik
{
	public class UI : UIWorld
	{
		public UI()
		{
            back = new GameInput.Key[] { GameInput.Key.Back };
            select = new GameInput.Key[] { GameInput.Key.A };

            _rootScr = MenuScreen.CompanyLogo;
            _pauseScr = MenuScreen.Pause;
			
            // Each cutscene screen gets a follow-up screen value and a cutscene asset path. Death
            // is paired with GameOver and victory with NewGamePlus.
            AddScreen(MenuScreen.DeathCutscene, new CutsceneScreen(MenuScreen.GameOver, "cutscenes/badEndingCutscene", true, true));
			AddScreen(MenuScreen.VictoryCutscene, new CutsceneScreen(MenuScreen.NewGamePlus, "cutscenes/goodEndingCutscene", true, true));
		}

        protected override Type GetScreenType(Enum screen)
        {
            // Screen classes must be named after the enum value inside BrabeVik.ui, for example
            // BrabeVik.ui.Options; a missing class gives a null type.
            return Type.GetType("BrabeVik.ui." + screen);
        }

        public override void update()
        {
            // The sound is played only when the current screen allows back. It runs before
            // base.update(), so it is issued in the same frame that the press is read.
            if (!currentScreen.disableBack && BackPressed())
            {
                SoundManager.playSound("FX_Menu_buttonBack");
            }
            base.update();
        }

        public override void ShowPause()
        {
            // Controllers are probed in a fixed order: gamepads 1 to 4, then the keyboard. The
            // first one with a pressed pause keystroke wins, so if pads 2 and 3 press together,
            // pad 2 gets the menu. A null keystroke, meaning the key is not mapped for that input,
            // is skipped.
            PlayerInput pausingPlayer = null;
            Keystroke keystroke;
            keystroke = GameInput.PlayerGamePad1.getKeystroke(GameData.PAUSE_KEY);
            if (keystroke != null && keystroke.pressed)
                pausingPlayer = GameInput.PlayerGamePad1;
            if (pausingPlayer == null)
            {
                keystroke = GameInput.PlayerGamePad2.getKeystroke(GameData.PAUSE_KEY);
                if (keystroke != null && keystroke.pressed)
                    pausingPlayer = GameInput.PlayerGamePad2;
            }
            if (pausingPlayer == null)
            {
                keystroke = GameInput.PlayerGamePad3.getKeystroke(GameData.PAUSE_KEY);
                if (keystroke != null && keystroke.pressed)
                    pausingPlayer = GameInput.PlayerGamePad3;
            }
            if (pausingPlayer == null)
            {
                keystroke = GameInput.PlayerGamePad4.getKeystroke(GameData.PAUSE_KEY);
                if (keystroke != null && keystroke.pressed)
                    pausingPlayer = GameInput.PlayerGamePad4;
            }
            if (pausingPlayer == null)
            {
                keystroke = GameInput.PlayerKeyboard.getKeystroke(GameData.PAUSE_KEY);
                if (keystroke != null && keystroke.pressed)
                    pausingPlayer = GameInput.PlayerKeyboard;
            }
            // Used when no probed input shows a pressed pause key, for example when the pause was
            // opened by something other than a key press.
            if (pausingPlayer == null)
                pausingPlayer = GameInput.PrimaryInput;
            // Set before base.ShowPause() so the pause screen's focus group already has its
            // controller when the screen appears.
            RetrieveScreen(_pauseScr).focusGroup.SpecifiedController = pausingPlayer;

            base.ShowPause();
        }

		/// <summary>
		/// How the game ended; the victory cutscene awards the matching clear-game achievement.
		/// </summary>
		public enum Outcome { NormalEnding = (int)Achievement.NH_CLEAR_GAME, PlusEnding = (int)Achievement.NH_CLEAR_GAME_PLUS };

		#region Menu Enum
		/// <summary>
		/// Each value's name must match a class in BrabeVik.ui, because GetScreenType builds the
		/// type name from it.
		/// </summary>
		public enum MenuScreen { Start, Pause, Briefing, LevelSummary, CompanyLogo, Intro, PlayersSelect, Options, ControllerSetup, Confirmation, Tutorial, GameOver, Awards, AwardDescription, More, Credits, HowToPlay_0, HowToPlay_1, HowToPlay_2,
			HowToPlay_3, HowToPlay_4, NewGamePlus, DeathCutscene, VictoryCutscene, GameLogo, DemoOver, Story };
		#endregion
	}

}
