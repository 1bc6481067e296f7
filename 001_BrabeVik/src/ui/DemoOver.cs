/*
 * Shows a single background image when the demo has ended, with back disabled. Outside Xbox
 * builds, Start or A from any player goes back to the start screen. If the game is not in demo
 * mode, it goes there at once.
 */
using DaldeRio.engineCore;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.ui;

namespace BrabeVik.ui
{
    public class DemoOver : MenuScreen
    {
        public DemoOver() : base(0u)
        {
            _disableBack = true;
            NewDeco(0f,0f,"ui/demoEndedScreen", null);
        }

        public override void update()
        {
            if (!GameData.XBOX)
            {
                if( GameInput.anyPlayerPressed(GameInput.Key.Start) || GameInput.anyPlayerPressed(GameInput.Key.A) || GameInput.anyPlayerPressed(GameInput.Key.Start) )
                {
                    GameData.ui.ShowScreen(UI.MenuScreen.Start);
                }
            }

            // This check runs every update, so the screen leaves as soon as the demo flag is
            // cleared.
            if (!GameData.DEMO)
            {
                GameData.ui.ShowScreen(UI.MenuScreen.Start);
            }

            base.update();
        }
    }
}
