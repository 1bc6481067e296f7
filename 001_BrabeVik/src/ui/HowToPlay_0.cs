/*
 * Reveals three tutorial images one after another, then blinks a fourth over the third, playing
 * narration when the page is shown; moving forward opens the next page.
 */
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore;
using BrabeVik.objects;

namespace BrabeVik.ui
{
    public class HowToPlay_0 : HowToPlay
    {
        private DecoEntity tut0;
        private DecoEntity tut1;
        private DecoEntity tut2;
        private DecoEntity tut2X;
        private double t;

        public HowToPlay_0() : base()
        {
            NewDeco(233, 122, "ui/UI_TutorialXML", "HowToPlay_1_Text");

            tut0 = NewDeco(474, 120, "ui/UI_TutorialXML", "HowToPlay_1_0");
            tut1 = NewDeco(665, 120, "ui/UI_TutorialXML", "HowToPlay_1_1");

            tut2 = NewDeco(856, 120, "ui/UI_TutorialXML", "HowToPlay_1_2");
            tut2.layer = 0.22f;

            // Placed exactly over tut2, on layer 0.2 rather than tut2's 0.22.
            tut2X = NewDeco(856, 120, "ui/UI_TutorialXML", "HowToPlay_1_2X");
            tut2X.layer = 0.2f;
        }

        public override void onShow(object args = null)
        {
            // Showing the page again restarts the reveal with everything hidden.
            t = 0;

            tut0.Visible = false;
            tut1.Visible = false;
            tut2.Visible = false;
            tut2X.Visible = false;

            base.onShow(args);

            tutSound = SoundManager.playSound("Tutorial_Screen1");
        }

        public override void update()
        {
            // Advances by the fixed target frame time, not the measured elapsed time.
            t += GameData.targetElapsedTime;
            if (t > 500.0)
            {
                tut0.Visible = true;
            }

            if (t > 1000.0)
            {
                tut1.Visible = true;
            }

            if (t > 1500.0)
            {
                tut2.Visible = true;
            }

            if (t > 2000.0)
            {
                // From 2 seconds on, shown for the first 3000 ms of each 6000 ms cycle: t 2500
                // shows, 3500 hides, 6500 shows again.
                tut2X.Visible = (t % 6000.0 < 3000.0);
            }

            base.update();
        }

        protected override void NEXTPAGE()
        {
            // Passes 1 as the screen argument before the base paging logic runs.
            GameData.ui.ShowScreen(UI.MenuScreen.HowToPlay_1, 1);
            base.NEXTPAGE();
        }

        protected override void PREVIOUSPAGE()
        {
            base.PREVIOUSPAGE();
        }
    }
}
