/*
 * Second tutorial page: places the control diagrams for the platform, plays the matching
 * narration, and links to the first and third pages.
 */
using DaldeRio.engineCore;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.ui;

namespace BrabeVik.ui {
	public class HowToPlay_1:HowToPlay {
		public HowToPlay_1() {
			this.NewDeco(232 + 1f, 122, "ui/UI_TutorialXML", "HowToPlay_2_Text");
			// The PC layout adds a keyboard panel first, which pushes the button and bumper panels
			// 191 px to the right.
			if (GameData.XBOX) {
				this.NewDeco(474, 120, "ui/UI_TutorialXML", "HowToPlay_2_Buttons");
				this.NewDeco(665, 120, "ui/UI_TutorialXML", "HowToPlay_2_Bumpers");
			} else {
				this.NewDeco(474, 120, "ui/UI_TutorialXML", "HowToPlay_2_PC");
				this.NewDeco(665, 120, "ui/UI_TutorialXML", "HowToPlay_2_Buttons");
				this.NewDeco(856, 120, "ui/UI_TutorialXML", "HowToPlay_2_Bumpers");
			}
		}

		public override void onShow(object args = null) {
			base.onShow(args);
			// Xbox and PC have separate narration tracks, matching the panels placed in the
			// constructor.
			this.tutSound = SoundManager.playSound(GameData.XBOX ? "Tutorial_Screen2" : "Tutorial_Screen2PC");
		}

		protected override void NEXTPAGE() {
			// Passes the target page number along with the screen before the base page-turn
			// handling runs.
			GameData.ui.ShowScreen(UI.MenuScreen.HowToPlay_2, 2);
			base.NEXTPAGE();
		}

		protected override void PREVIOUSPAGE() {
			GameData.ui.ShowScreen(UI.MenuScreen.HowToPlay_0, 0);
			base.PREVIOUSPAGE();
		}
	}
}
