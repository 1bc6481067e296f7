using System.Linq;
using DaldeRio.engineCore;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.objects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.utils;

namespace BrabeVik.ui {
    /// <summary>
    /// Menu that cycles through promo entries for other games, showing an image, title and
    /// description with wraparound arrow navigation.
    /// </summary>
    public class More : BasicMenu {

        //This object draws that game's image
        private DecoEntity _gameImage;
        //This background for the about game text
        private DecoEntity _descriptionBg;
        //This displays the about text
        private TextObject _gameTitle,_gameDescription;
        //These are the arrow buttons
        private DecoEntity _leftArrow;
        private DecoEntity _rightArrow;
        //Displays the current game shown
        private int _currentGame;
        //This array holds the game data
        private object[] _gameData;

        //Anonymous data classes to hold the data
        private object
        _data_3dz = new {
            title = "Three Dead Zed",
            description = @"Breaking out of a testing facility, Three Dead Zed lets you take control of an experimental zombie that can transform into three unique and distinct forms. With quick reflexes, a little problem solving, and some rescued kittens, players make a violent exit that won't be forgotten by their captors. Three Dead Zed is an action puzzle/platformer that features beautifully hand drawn characters and environments.",
            img = "Ad_3DZ",
        },
        _data_ad = new {
            title="Astro Drop",
            description=@"Astro Drop is a fast-paced ""fall and dodge"" game focused on speed and reflexes for Apple and Android devices. Featuring intuitive game controls, guide the most forgetful and impatient astronaut as he returns back to earth for some ""stupid"" reason. Sometimes there are things in life that just can't wait! You must race to your destination as fast as you can avoiding perilous obstacles in the process.",
            img = "Ad_AstroDrop",
        }
        ;

        public More():base(0) {
            //Setting up the menu title and back prompt
            this._menuTitle.Text="More from Hollow Pine Studio";
            this.textObjects.Add(_menuTitle);
            this.entities.Add(_backPrompt);

            //Setting up the main game draw
            _gameImage = this.NewDeco(0, 0, "ui/UI_PrimaryXML", "Ad_3DZ");
            _gameImage.X = GameData.UIFRAME.Center.X;
            _gameImage.Y = GameData.UIFRAME.Top + 65 ;

            //Setting up the title and description
            _descriptionBg = this.NewDeco(0, 0, "ui/UI_PrimaryXML", "MoreSlab" );
            _descriptionBg.X = GameData.UIFRAME.Center.X;
            // Bottom-anchored 50 px above the frame bottom, measured with the unscaled height, so
            // the 1.15 scale extends it downward.
            _descriptionBg.Y = GameData.UIFRAME.Bottom - _descriptionBg.renderObject.renderRect.Height - 50;
            _descriptionBg.renderObject.scale.Y = 1.15f;
            _descriptionBg.layer = 0.2f;

            _gameTitle = this.NewTextObject("Title", "font/Menu_24pt", 0f, 0f);
            _gameTitle.TextboxWidth = 600;
            _gameTitle.MaxLines = 1;
            _gameTitle.Align = TextObject.Alignment.Center;
            // Centres a 600 px box: X = centre - 300.
            _gameTitle.X = GameData.UIFRAME.Center.X - _gameTitle.HalfWidth;
            _gameTitle.Y = _descriptionBg.Y + 10;
            _gameTitle.Layer = 0.1f;

            _gameDescription = this.NewTextObject("", "font/Menu_15pt", 0f, 0f);
            _gameDescription.TextboxWidth = 680;
            _gameDescription.Color = new Color(64,41,21);
            _gameDescription.X = GameData.UIFRAME.Center.X - _gameDescription.HalfWidth;
            _gameDescription.Y = _gameTitle.Y + _gameTitle.Height + 0;
            _gameDescription.Layer = 0.1f;
            
            //Setting up the arrows
            _leftArrow = this.NewDeco(0, 0, "ui/UI_PrimaryXML", "LeftArrow_Active");
            // Left arrow sits 15 px inside the slab's left edge; X is treated as the slab's
            // centre.
            _leftArrow.X = (_descriptionBg.X-_descriptionBg.renderObject.renderRect.Width*0.5f)+15;
            // Vertical centre of the slab uses its 1.15 Y scale, so the arrows stay centred on the
            // stretched slab rather than its unscaled height.
            _leftArrow.Y = (_descriptionBg.renderObject.renderRect.Y+_descriptionBg.renderObject.renderRect.Height*1.15f*0.5f)-_leftArrow.renderObject.renderRect.Height*0.5f;
            _leftArrow.layer = 0.1f;

            _rightArrow = this.NewDeco(0, 0, "ui/UI_PrimaryXML", "RightArrow_Active");
            // Mirror of the left arrow: right edge minus arrow width minus the same 15 px inset.
            _rightArrow.X = (_descriptionBg.X + _descriptionBg.renderObject.renderRect.Width * 0.5f) - _rightArrow.renderObject.renderRect.Width-15;
            _rightArrow.Y = (_descriptionBg.renderObject.renderRect.Y + _descriptionBg.renderObject.renderRect.Height * 1.15f * 0.5f) - _rightArrow.renderObject.renderRect.Height * 0.5f;
            _rightArrow.layer = 0.1f;


            // SetGameData must run before ShowGameData, which indexes _gameData with _currentGame
            // (0 here).
            SetGameData();
            ShowGameData();

        }

        public override void update() {
            base.update();

            //Does nothing if there are no other games to show
            if (_gameData.Length > 1) {
                //Makes the arrows visible
                _leftArrow.Visible = true;
                _rightArrow.Visible = true;

                //Displays the previous game if left is pressed
                if (this.focusGroup.InputPressed(GameInput.Key.Left)) {

                    //Deals with wrapping
                    if (_currentGame == 0) {
                        // Left from the first entry wraps to the last; with two entries, 0 goes to
                        // 1.
                        _currentGame = _gameData.Length-1;
                    } else {
                        _currentGame--;
                    }

                    ShowGameData();

                }
                //Displays the next game if right is pressed
                if (this.focusGroup.InputPressed(GameInput.Key.Right)) {

                    //Deals with wrapping
                    if (_currentGame == _gameData.Length - 1) {
                        _currentGame = 0;
                    } else {
                        _currentGame++;
                    }

                    ShowGameData();

                }
            } else {
                //Hide the arrows if we only have 1 game
                _leftArrow.Visible = false;
                _rightArrow.Visible = false;
            }


        }

        //Function that sets the title, description, image
        private void ShowGameData() {

            // Each entry is an anonymous type, so fields are read by reflection; every entry must
            // define string properties named exactly title, description and img or this throws.
            _gameTitle.Text = (string)_gameData[_currentGame].GetType().GetProperty("title").GetValue(_gameData[_currentGame],null);
            _gameDescription.Text = (string)_gameData[_currentGame].GetType().GetProperty("description").GetValue(_gameData[_currentGame],null);
            _gameImage.renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML",(string)_gameData[_currentGame].GetType().GetProperty("img").GetValue(_gameData[_currentGame],null),_gameImage.ContentType));

        }
        //Function that sets the game data array
        private void SetGameData() {

            //Conditionally add data to the array depending on what system we're playing on
            if (!GameData.XBOX) {
                _gameData = new object[] {
            _data_3dz,
            _data_ad
        };
            } else {
                _gameData = new object[] {
            _data_3dz,
        };
            }
        }

    }
}
