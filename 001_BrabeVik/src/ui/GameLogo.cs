/*
 * Shows the opening logo screen. A title, a logo and a "Press ... to begin" prompt fade in on a
 * timer, then the first device to press A or Start becomes the primary player. update computes the
 * fade colours from time, then either polls devices through CheckInput or advances the claimed
 * player. That player is made GameInput.PrimaryInput and triggers GameData.engine.InitializeLoad,
 * and the Start screen opens once file loading finishes. onShow resets the timer and lays out the
 * prompt row horizontally.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using DaldeRio.engineCore.file;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.objects;

namespace BrabeVik.ui {
    public class GameLogo : MenuScreen {
        public GameLogo() : base(0) {
            // time rises by GameData.elapsedTime on each update. Starting at -500 keeps everything
            // transparent for the first 500 units, before the title starts.
            time = -500;

            // The fade schedule uses the same units. The title fades in over 0 to 1000, the logo
            // from 1000 to 1900, and the prompt from 4000 to 4500.
            titleFadeInTime = 1000;
            logoFadeDelay = 1000;
            logoFadeInTime = 900;
            textFadeDelay = 4000;
            textFadeInTime = 500;

            this.ContentType = AssetLoader.ContentType.Level;
            this._disableBack = true;
            this._disposeOnClear = true;

            focusGroup.CurrentControlMode = FocusGroup.ControlMode.ANY;

            logo = this.NewDeco(0,0,"ui/gameLogo", null);
            // Centred in the buffer by its render rectangle size. The title below is centred the
            // same way but raised 197 above centre.
            logo.X = (GameData.bufferWidth-logo.renderObject.renderRect.Width)/2;
            logo.Y = (GameData.bufferHeight - logo.renderObject.renderRect.Height) / 2;
            logo.renderObject.color = Color.Transparent;
            logo.renderObject.layerOffset = .2f;

            title = this.NewDeco(0,0,"ui/gameLogo_text", null);
            title.X = (GameData.bufferWidth - title.renderObject.renderRect.Width) / 2;
            title.Y = -197 + (GameData.bufferHeight - title.renderObject.renderRect.Height) / 2;
            title.renderObject.color = Color.Transparent;

            actionLeft = NewTextObject("Press", "font/Menu_20pt", 0, 0);

            actionMiddle = NewTextObject(GameData.XBOX?"":"or", "font/Menu_20pt", 0, 0);
            actionRight = NewTextObject("to begin", "font/Menu_20pt", 0, 0);

            actionIcon0 = NewDeco(0, 0, "ui/UI_PrimaryXML", "StartButtonGraphic");
            actionIcon1 = NewDeco(0, 0, "ui/UI_PrimaryXML", "EnterButton");

            actionLeft.Y = actionMiddle.Y = actionRight.Y = GameData.UIFRAME.Bottom - 25 - actionLeft.Height / 2;
            actionIcon0.Y = GameData.UIFRAME.Bottom - 25 - actionIcon0.renderObject.renderRect.Height / 2;
            actionIcon1.Y = GameData.UIFRAME.Bottom - 25 - actionIcon1.renderObject.renderRect.Height / 2;

            // Starts transparent, so nothing shows until update computes the fade colour.
            actionLeft.Color = actionMiddle.Color = actionRight.Color = actionIcon0.renderObject.color = actionIcon1.renderObject.color = Color.Transparent;

            //Turn Off middle action elements for XBOX because no keyboard
            if (GameData.XBOX) {
                actionMiddle.Visible = actionIcon1.Visible = false;
            }

            deco.Add(logo);
            deco.Add(title);

        }
        #region POSITIONING

        /// <summary>
        /// Each show restarts the fade sequence from -500 and re-places the prompt row
        /// horizontally. That horizontal layout is set only here.
        /// </summary>
        public override void onShow(object args = null) {
            time = -500;
            base.onShow(args);

            if (GameData.DEMO && GameData.XBOX) {
                // In demo builds with GameData.XBOX set, 6000 is past the end of every fade, so
                // the whole screen shows at full colour at once.
                time = 6000;
            }

            float spacing = 5;
            float totalWidth;

            //Think of all action elements as one object with a total width. Here we place them all dynamically
            //On XBOX NO MIDDLE ACTION ELEMENTS
            if (GameData.XBOX) {
                // Example: widths 60, 40 and 90 with spacing 5 give a total of 200. Around a
                // centre X of 640, the pieces start at 540, 605 and 650.
                totalWidth = actionLeft.Width + spacing +
                    actionIcon0.renderObject.renderRect.Width + spacing
                    +actionRight.Width;

                actionLeft.X = GameData.UIFRAME.Center.X - totalWidth / 2;
                actionIcon0.X = actionLeft.X + actionLeft.Width + spacing;
                actionRight.X = actionIcon0.X + actionIcon0.renderObject.renderRect.Width + spacing;
                
            } else {
                totalWidth = actionLeft.Width + spacing +
                    actionIcon0.renderObject.renderRect.Width + spacing
                    + actionMiddle.Width + spacing
                    + actionIcon1.renderObject.renderRect.Width + spacing
                    + actionRight.Width;

                actionLeft.X = GameData.UIFRAME.Center.X - totalWidth / 2;
                actionIcon0.X = actionLeft.X + actionLeft.Width + spacing;
                actionMiddle.X = actionIcon0.X + actionIcon0.renderObject.renderRect.Width + spacing;
                actionIcon1.X = actionMiddle.X + actionMiddle.Width + spacing;
                actionRight.X = actionIcon1.X + actionIcon1.renderObject.renderRect.Width + spacing;
            }
        } 
        #endregion

        #region myRegion
        DecoEntity logo;
        DecoEntity title;

        TextObject actionLeft;
        TextObject actionMiddle;
        TextObject actionRight;

        DecoEntity actionIcon0;
        DecoEntity actionIcon1;

        double time;

        double titleFadeInTime;
        double logoFadeDelay;
        double logoFadeInTime;
        double textFadeDelay;
        double textFadeInTime;

        bool primarySelected;
        PlayerInput primaryPlayer;

        #endregion
        public override void update() {

            Color titleColor;
            Color logoColor;
            Color textColor;

            //Checking to see if the things should be visible or not based on time
            if (time <= 0) {
                logoColor = Color.Transparent;
                titleColor = Color.Transparent;
                textColor = Color.Transparent;
            } else {
                // At time 1450, the logo is (1450 - 1000) / 900 = 0.5 of the way from transparent
                // to white.
                if (time > logoFadeDelay) {
                    if (time - logoFadeDelay <= logoFadeInTime) {
                        logoColor = Color.Lerp(Color.Transparent, Color.White, (float)(time - logoFadeDelay) / (float)logoFadeInTime);
                    } else { logoColor = Color.White; }
                } else { logoColor = Color.Transparent; }

                if (time > textFadeDelay) {
                    if (time - textFadeDelay <= textFadeInTime) {
                        textColor = Color.Lerp(Color.Transparent, Color.White, (float)(time - textFadeDelay) / (float)textFadeInTime);
                    } else { textColor = Color.White; }
                } else { textColor = Color.Transparent; }

                // The title has no delay, so its fade starts as soon as time passes 0.
                if (time <= titleFadeInTime) {
                    titleColor = Color.Lerp(Color.Transparent, Color.White, (float)(time) / (float)titleFadeInTime);
                } else { titleColor = Color.White; }

            }

            //Set the colors
            logo.renderObject.color = logoColor;
            title.renderObject.color = titleColor;
            
            // One shared colour keeps the whole prompt row fading together.
            actionLeft.Color = actionMiddle.Color = actionRight.Color = actionIcon0.renderObject.color = actionIcon1.renderObject.color = textColor;

            //Checks the input related to advancing to the next screen
            if (primaryPlayer != null) {

                //Checks to see if gamer is still signed in
                if (GameData.XBOX && !GameData.LoggedInGamer(primaryPlayer.playerIndex)) {
                    // The claim is dropped in full, so CheckInput takes the next press again.
                    this.primaryPlayer = null;
                    GameInput.PrimaryInput = null;
                    primarySelected = false;

                } else {

                    if (primarySelected) {
                        if (!FileManager.loading) {
                            nextScreen();
                        }
                    } else {
                        GameInput.PrimaryInput = primaryPlayer;
                        // When GameData.XBOX is not set, the primary index is always
                        // PlayerIndex.One, whichever device was pressed.
                        GameInput.PrimaryIndex = GameData.XBOX ? primaryPlayer.playerIndex : PlayerIndex.One;
                        FileManager.playerIndex = GameInput.PrimaryIndex;
                        GameData.engine.InitializeLoad();
                        primarySelected = true;
                    }
                }

            } else {
                //Checks the input of all available players
                CheckInput(GameInput.PlayerGamePad1);
                CheckInput(GameInput.PlayerGamePad2);
                CheckInput(GameInput.PlayerGamePad3);
                CheckInput(GameInput.PlayerGamePad4);
                if (!GameData.XBOX) {
                    CheckInput(GameInput.PlayerKeyboard);
                }


            }
            // time is advanced after the colours are chosen, so each frame's colours use the time
            // from before this step.
            time += GameData.elapsedTime;
            base.update();



        }

        public override void onClear() {
            base.onClear();

            // Disposes the Level content loaded for this screen, matching _disposeOnClear.
            AssetLoader.Unload(this.ContentType);
        }

        private void nextScreen() {
            GameData.ui.ShowScreen(UI.MenuScreen.Start);
        }

        /// <summary>
        /// Claims the device pressing A or Start, but only while neither GameInput.PrimaryInput nor
        /// primaryPlayer is set. With GameData.XBOX set, a player who is not signed in is asked to
        /// sign in. update then drops the claim on any pass where that player is still not signed
        /// in.
        /// </summary>
        private void CheckInput(PlayerInput input) {
            if (GameInput.PrimaryInput != null || primaryPlayer != null) {
                return;
            }
            if (input.A.pressed || input.Start.pressed) {
                this.primaryPlayer = input;

                //Signs in player if unsigned in
                if (GameData.XBOX) {
                    if (!GameData.LoggedInGamer(input.playerIndex)) {
                        GameData.SignInPlayer(input.playerIndex);
                    }
                }


            }
        }



    }
}
