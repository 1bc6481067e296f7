/*
 * Shows one tutorial image, choosing its sprite by the GameData.XBOX flag, and switches to the
 * neighbouring tutorial screens before running the base paging logic.
 */
using DaldeRio.engineCore;

namespace BrabeVik.ui
{
    public class HowToPlay_3 : HowToPlay
    {
        public HowToPlay_3()
        {
            // The image is the PC variant unless GameData.XBOX is set.
            NewDeco(640 / 2 - 1, 120, "ui/UI_TutorialXML", (GameData.XBOX) ? "HowToPlay_4" : "HowToPlay_4_PC");
        }

        protected override void NEXTPAGE()
        {
            GameData.ui.ShowScreen(UI.MenuScreen.HowToPlay_4, 4);
            base.NEXTPAGE();
        }

        protected override void PREVIOUSPAGE()
        {
            GameData.ui.ShowScreen(UI.MenuScreen.HowToPlay_2, 2);
            base.PREVIOUSPAGE();
        }
    }
}
