/*
 * Shows the game-over menu, with Try Again and Save and Quit buttons over a dimmed background. Try
 * Again restarts the current level through the briefing, and Save and Quit returns to the start
 * screen. Music stops when the screen appears and resumes on a retry.
 */
using DaldeRio.engineCore;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.utils;
using BrabeVik.ui;
using BrabeVik.ui.elements;

namespace BrabeVik.ui {
    public class GameOver : BasicMenu {
        enum Button {
            Yes,
            No
        }

        private BasicButton YesBtn, NoBtn;
        private TextObject RisenText, FailedText;

        public GameOver()
            : base(1, 2) {
            // Back is disabled and only the primary controller drives the buttons, so the player
            // must pick one of the two.
            this._disableBack = true;
            this.focusGroup.CurrentControlMode = FocusGroup.ControlMode.PRIMARY_ONLY;

            this._bgAlpha = 65;
            // The buttons sit 50 px either side of the frame's centre at two thirds of its height.
            // Try Again is shifted left by its own width so the pair mirror each other.
            this.YesBtn = this.NewBasicButton(0, 0, "    Try Again    ", Button.Yes, 0, 0, 0, -1);
            this.YesBtn.X = GameData.UIFRAME.Center.X - this.YesBtn.Width - 50;
            this.YesBtn.Y = GameData.UIFRAME.Top + (GameData.UIFRAME.Height * 0.667f);

            this.NoBtn = this.NewBasicButton(0, 0, "Save and Quit", Button.No, 0, 1, 0, -1);
            this.NoBtn.X = GameData.UIFRAME.Center.X + 50;
            this.NoBtn.Y = GameData.UIFRAME.Top + (GameData.UIFRAME.Height * 0.667f);

            this.RisenText = this.NewTextObject("The Ravager Has Risen", "font/Menu_50pt", 0, 0, -1);
            // Each text is centred by subtracting half its width; FailedText sits 25 px below the
            // title.
            this.RisenText.X = GameData.UIFRAME.Center.X - this.RisenText.HalfWidth;
            this.RisenText.Y = GameData.UIFRAME.Top + (GameData.UIFRAME.Height * 0.25f);

            this.FailedText = this.NewTextObject("You Have Failed", "font/Menu_24pt", 0, 0, -1);
            this.FailedText.X = GameData.UIFRAME.Center.X - this.FailedText.HalfWidth;
            this.FailedText.Y = this.RisenText.Y + this.RisenText.Height + 25;
        }

        public void handleYes() {
            // Reopens the briefing with the current level's data, which redoes its layout and
            // timers, then restarts the track that onShow stopped.
            GameData.ui.ShowScreen(UI.MenuScreen.Briefing, GameData.GetLevelData(GameData.CurrentLevel));
            SoundManager.playBGM(SoundManager.currentBGM);
        }

        public void handleNo() {
            GameData.ui.ShowScreen(UI.MenuScreen.Start);
        }

        public override void onShow(object args = null) {
            SoundManager.stopBGM();
            base.onShow(args);
        }
    }
}
