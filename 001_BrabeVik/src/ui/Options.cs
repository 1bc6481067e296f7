/*
 * BasicMenu is a base menu screen on the menu background. It builds a title, a subtitle and Back,
 * Accept and Start prompts, and places them against the UI frame edges each time the screen is
 * shown. NewBasicButton creates buttons, places each in the focus group grid and keeps it in
 * _btns. Options uses these to show Music and Sound volume steppers in rows 0 and 1 and buttons in
 * rows 2 and 3. It loads the volumes from SoundManager on show, writes them back every update and
 * saves on clear.
 */
namespace BrabeVik.ui
{
    using Microsoft.Xna.Framework;
    using DaldeRio.engineCore.@file;
    using DaldeRio.engineCore.input;
    using DaldeRio.engineCore.sound;
    using DaldeRio.engineCore.ui;
    using BrabeVik.ui.elements;
    using System;

    public class BasicMenu : MenuScreen
    {
        protected TextObject _menuTitle;
        protected TextObject _menuSubtitle;

        protected InputElement _backPrompt;
        protected InputElement _startPrompt;
        protected InputElement _acceptPrompt;

        public BasicMenu(uint fyDim)
            : base(fyDim, "ui/menu_background")
        {
            // Both constructors only create the elements. Positions are set in onShow, and each
            // subclass adds the elements it wants to its own lists, as Options does with the
            // title, Back and Accept.
            BuildElements();
        }

        public BasicMenu(uint fyDim, uint fxDim)
            : base(fyDim, fxDim, "ui/menu_background")
        {
            BuildElements();
        }

        /// <summary>
        /// Instantiates basic UI Elements
        /// </summary>
        private void BuildElements()
        {
            _menuTitle = new TextObject("Title", "font/Menu_30pt");
            _menuSubtitle = new TextObject("- Subtitle", "font/Menu_24pt");

            _backPrompt = new InputElement(GameInput.Key.B, focusGroup, "Back");
            _acceptPrompt = new InputElement(GameInput.Key.A, focusGroup, "Accept");
            _startPrompt = new InputElement(GameInput.Key.Start, focusGroup, "Start");
        }

        /// <summary>
        /// Called when menu screen is displayed
        /// </summary>
        /// <param name="args"></param>
        public override void onShow(object args = null)
        {
            base.onShow(args);

            _menuTitle.X = DaldeRio.engineCore.GameData.UIFRAME.Left + 10;
            _menuTitle.Y = DaldeRio.engineCore.GameData.UIFRAME.Top + 10;

            _menuSubtitle.X = _menuTitle.X + _menuTitle.Width + 10;
            // The subtitle sits 10 pixels right of the title, with its bottom 2 pixels above the
            // title's bottom.
            _menuSubtitle.Y = _menuTitle.Y + _menuTitle.Height - _menuSubtitle.Height - 2;

            _backPrompt.update();
            _backPrompt.X = DaldeRio.engineCore.GameData.UIFRAME.Left + 10;
            _backPrompt.Y = DaldeRio.engineCore.GameData.UIFRAME.Bottom - _backPrompt.Height - 10;

            _acceptPrompt.update();
            // Accept and Start share the bottom-right corner, 10 pixels in from the right. Start
            // is placed 15 pixels above the bottom instead of 10.
            _acceptPrompt.X = DaldeRio.engineCore.GameData.UIFRAME.Right - _acceptPrompt.Width - 10;
            _acceptPrompt.Y = DaldeRio.engineCore.GameData.UIFRAME.Bottom - _acceptPrompt.Height - 10;

            _startPrompt.update();
            _startPrompt.X = DaldeRio.engineCore.GameData.UIFRAME.Right - _startPrompt.Width - 10;
            _startPrompt.Y = DaldeRio.engineCore.GameData.UIFRAME.Bottom - _startPrompt.Height - 15;
        }

        /// <summary>
        /// Instantiates a BasicButton
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="label"></param>
        /// <param name="enumId"></param>
        /// <param name="yIndex"></param>
        /// <param name="xIndex"></param>
        /// <param name="padding"></param>
        protected elements.BasicButton NewBasicButton(float x, float y, string label, Enum enumId, uint yIndex, uint xIndex = 0, uint padding = 0, float layer= -1)
        {
            // _fg must be created before any button is added, otherwise an ArgumentException is
            // thrown.
            if (_fg == null)
            {
                throw new ArgumentException("Instatiate the FocusGroup first!");
            }

            elements.BasicButton currentBtn = new elements.BasicButton(x, y, label, padding, "ui/UI_GenericButtonsXML");
            // The button takes the enum member's name, for example Button.Credits gives "Credits".
            currentBtn.name = enumId.ToString();
            currentBtn.ContentType = this.ContentType;
            currentBtn.renderObject.layerOffset = .5f;
            // A layer of -1 means the button keeps its default layer.
            if (layer != -1)
            {
                currentBtn.layer = layer;
            }
            // The button goes into focus-group row yIndex and column xIndex and is also kept in
            // _btns.
            _fg.AddElementToIndex(currentBtn, yIndex, xIndex);
            _btns.Add(currentBtn);

            return currentBtn;
        }
    }

    public class Options : BasicMenu
    {
        private IncrementElement _soundVolume;
        private IncrementElement _musicVolume;

        public Options()
            : base(4)
        {
            _menuTitle.Text = "Options";
            textObjects.Add(_menuTitle);

            entities.Add(_backPrompt);
            entities.Add(_acceptPrompt);

            focusGroup.CurrentControlMode = FocusGroup.ControlMode.SPECIFIED;

            float startX = 350;
            float startY = 225;
            float YOffset = 75;

            //Audio Options
            NewTextObject("Music", "font/Menu_24pt", startX, startY);
            NewTextObject("Sound", "font/Menu_24pt", startX, startY + YOffset);
            // Each stepper sits 150 pixels right of its label and 10 pixels higher. Music goes in
            // row 0 and Sound in row 1, below.
            _musicVolume = new IncrementElement(startX + 150, startY - 10, 10);
            _soundVolume = new IncrementElement(startX + 150, startY + YOffset - 10, 10);

            ////Adding elements to focus group will allow the player to interact with them
            focusGroup.AddElementToIndex(_musicVolume, 0);
            focusGroup.AddElementToIndex(_soundVolume, 1);
            _entities.Add(_musicVolume);
            _entities.Add(_soundVolume);

            float btnX = 325;
            float btnY1 = 380;
            float btnY2 = 470;

            // The two buttons take rows 2 and 3, after the volume rows, with different padding
            // values of 40 and 168.
            NewBasicButton(btnX, btnY1, "Player Controller Setup", Button.ControllerSetup, 2, 0, 40);
            NewBasicButton(btnX, btnY2, "Credits", Button.Credits, 3, 0, 168);

            _acceptPrompt.Visible = false;
        }

        public override void onShow(object args = null)
        {
            base.onShow(args);
            // When given, args must be a UI.MenuScreen value, or the cast throws.
            if (args != null)
            {
                //Pass in previous MenuScreen to know where to send the player back
                _backPath = (UI.MenuScreen)args;
            }

            // Volumes are scaled from 0–1 to whole steps and truncated. A music volume of 0.75
            // shows as 7, and the next update writes back 0.7.
            _musicVolume.CurrentValue = (uint)(SoundManager.bgmVol * 10f);
            _soundVolume.CurrentValue = (uint)(SoundManager.sfxVol * 10f);
        }

        public override void update()
        {
            base.update();

            // update settings as they're changed
            SoundManager.bgmVol = (float)(_musicVolume.CurrentValue * .1);
            SoundManager.sfxVol = (float)(_soundVolume.CurrentValue * .1);
        }

        public void handleControllerSetup()
        {
            // The controller setup screen receives this screen's chosen controller before it is
            // shown.
            DaldeRio.engineCore.GameData.ui.RetrieveScreen(UI.MenuScreen.ControllerSetup).focusGroup.SpecifiedController = focusGroup.SpecifiedController;
            DaldeRio.engineCore.GameData.ui.ShowScreen(UI.MenuScreen.ControllerSetup, null, false);
        }

        public void handleCredits()
        {
            DaldeRio.engineCore.GameData.ui.ShowScreen(UI.MenuScreen.Credits, null, false);
        }

        /// <summary>
        /// Save settings upon exiting options
        /// </summary>
        public override void onClear()
        {
            // Saving runs before base.onClear, so the volumes written during update are stored.
            FileManager.Save();
            base.onClear();
        }

        /// <summary>
        /// Enumerated list of Controller Buttons used for handling button clicks
        /// </summary>
        private enum Button
        {
            ControllerSetup,
            Credits
        }
    }
}
