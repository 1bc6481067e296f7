/*
 * Shows a centered logo that fades in and out over five seconds, then moves to the next menu
 * screen; either bumper or Start skips ahead. onShow restarts the clock and starts the intro
 * music.
 */
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore;

namespace BrabeVik.ui
{
	public class CompanyLogo : MenuScreen
	{
        private DecoEntity logo;

        /// <summary>
        /// Starts below zero so the logo stays hidden for 500 ms before fading in.
        /// </summary>
        private double time = -500;

        private double totalTime = 5000;
        private double fadeInTime = 1000;
        private double fadeOutTime = 1000;

        public CompanyLogo()
            : base(0)
        {
            ContentType = AssetLoader.ContentType.Default;

            _disableBack = true;
            _disposeOnClear = true;

            focusGroup.CurrentControlMode = FocusGroup.ControlMode.ANY;

            logo = NewDeco(0, 0, "ui/companyLogo");
            // Centers the logo: a 400-pixel-wide logo on a 1280-pixel buffer gets X 440.
            logo.X = (GameData.bufferWidth - logo.renderObject.renderRect.Width) / 2;
            logo.Y = (GameData.bufferHeight - logo.renderObject.renderRect.Height) / 2;
            logo.renderObject.color = Color.Transparent;
            deco.Add(logo);
        }

        public override void onShow(object args = null)
        {
            time = -500;

            SoundManager.playBGM("M_Menu_Intro");
            base.onShow(args);
        }

        public override void update()
        {
            Color logoColor;

            // Hidden up to 0, fades in to 1000 ms, white until 4000 ms, fades out to 5000 ms; at
            // 4500 ms the factor is (5000 - 4500) / 1000 = 0.5.
            if (time <= 0)
            {
                logoColor = Color.Transparent;
            }
            else if (time <= fadeInTime)
            {
                logoColor = Color.Lerp(Color.Transparent, Color.White, (float)(time / fadeInTime));
            }
            else if (time >= totalTime - fadeOutTime)
            {
                logoColor = Color.Lerp(Color.Transparent, Color.White, (float)((totalTime - time) / fadeOutTime));
            }
            else
            {
                logoColor = Color.White;
            }

            logo.renderObject.color = logoColor;

            if (time >= totalTime || GameInput.anyPlayerPressed(GameInput.Key.RightBumper) || GameInput.anyPlayerPressed(GameInput.Key.LeftBumper) || GameInput.anyPlayerPressed(GameInput.Key.Start))
            {
                nextScreen();
            }

            // Advanced after the checks, so they see the previous frame's time.
            time += GameData.elapsedTime;
            
            base.update();
        }
        
        private void nextScreen()
        {
            // Demo
            if (GameData.XBOX && GameData.DEMO)
            {
                // Xbox trial mode goes to the game logo screen instead of the intro.
                GameData.ui.ShowScreen(UI.MenuScreen.GameLogo);
            }
            else
            {
                GameData.ui.ShowScreen(UI.MenuScreen.Intro);
            }
        }
	}
}
