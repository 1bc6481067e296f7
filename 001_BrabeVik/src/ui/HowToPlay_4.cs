/*
 * Tutorial page that adds one deco image, plays its narration when shown, and pages back to
 * HowToPlay_3.
 */
using DaldeRio.engineCore;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.ui;

namespace BrabeVik.ui
{
    public class HowToPlay_4 : HowToPlay
    {
        public HowToPlay_4() : base()
        {
            this.NewDeco(639, 120, "ui/UI_TutorialXML", "HowToPlay_5", -1);
        }
        protected override void PREVIOUSPAGE()
        {
            // Shows the previous page before the base handler runs.
            GameData.ui.ShowScreen(UI.MenuScreen.HowToPlay_3, 3, false);
            base.PREVIOUSPAGE();
        }

        public override void onShow(object args = null)
        {
            base.onShow(args);
            // The sound handle is kept in tutSound.
            tutSound = SoundManager.playSound("Tutorial_Screen5");
        }
    }
}
