/*
 * Sets up the intro cutscene: it plays "cutscenes/intro" with both base flags true and GameLogo
 * passed to the base, accepts any control mode, and starts with empty text.
 */
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.ui;

namespace BrabeVik.ui {
    public class Intro : CutsceneScreen{

        public Intro()
            : base(UI.MenuScreen.GameLogo, "cutscenes/intro", true, true) {
                this.ContentType = AssetLoader.ContentType.Default;
                this.focusGroup.CurrentControlMode = DaldeRio.engineCore.ui.FocusGroup.ControlMode.ANY;
                this.Font = "font/Menu_30pt";
                this.Text = "";
        }
    }
}
