/*
 * Shows a full-screen video as a menu screen and, when the video stops or the player presses Start
 * or A, switches to a configured next screen. onShow builds a CutsceneBase from Path and adds it
 * to the UI. From then on, this screen's update drives that cutscene each frame and polls its
 * Playing flag. Advance ends the video, removes it from the UI, shows NextScreen and fires the
 * achievement whose id was passed to onShow as an int.
 */
using System;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.cutscenes;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.file;
using DaldeRio.engineCore.achievements;
using DaldeRio.engineCore.input;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DaldeRio.engineCore.ui
{
    public class CutsceneScreen : MenuScreen
    {
        private string _path = "";
        private CutsceneBase _cutscene;
        /// <summary>
        /// The first time Font is set, it creates the skip text object with empty text at 0,0, and
        /// onShow later centres it. Set Font before Text or TextColor.
        /// </summary>
        public string Font
        {
            get { return (_skipText == null) ? "" : _skipText.Font; }
            set
            {
                if (_skipText == null)
                {
                    _skipText = NewTextObject("", value, 0, 0);
                    return;
                }
                _skipText.Font = value;
            }
        }
        public string Text
        {
            get { return (_skipText == null) ? "" : _skipText.Text; }
            set { if (_skipText != null) { _skipText.Text = value; } }
        }
        /// <summary>
        /// Reads _skipText without a null check, so it throws until Font has been set.
        /// </summary>
        public Color TextColor
        {
            get { return _skipText.Color; }
            set { _skipText.Color = value; }
        }
        public bool AllowSkip
        {
            get { return _allowSkip; }
            set { _allowSkip = value; }
        }
        private TextObject _skipText;
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }
        private Enum _nextScreen;
        public Enum NextScreen
        {
            get { return _nextScreen; }
            set { _nextScreen = value; }
        }
        private object _nextArgs;
        public object NextArgs
        {
            get { return _nextArgs; }
            set { _nextArgs = value; }
        }
        private bool _allowSkip = true;
        private bool _allowAdvance = true;
        public bool AllowAdvance
        {
            get { return _allowAdvance; }
            set { _allowAdvance = value; }
        }
        /// <summary>
        /// -1 means no achievement. onShow replaces it when its args is an int.
        /// </summary>
        private int achievementPassed = -1;
        public CutsceneScreen(Enum next, string path = "", bool allowSkip = true, bool allowAdvance = true)
            : base(0)
        {
            focusGroup.CurrentControlMode = FocusGroup.ControlMode.ANY;
            _disableBack = true;
            _nextScreen = next;
            // An empty path falls back to the blank cutscene, so onShow always has a video path to
            // load.
            _path = ((path == "") ? "cutscenes/blank" : path);
            _allowSkip = allowSkip;
            _allowAdvance = allowAdvance;
        }
        public override void onShow(object args = null)
        {
            if (_skipText != null)
            {
                _skipText.X = GameData.UIFRAME.Width * 0.5f - _skipText.Width * 0.5f;
                _skipText.Y = GameData.UIFRAME.Bottom - 120;
            }
            // CutsceneBase's constructor starts the video, registers itself as
            // EngineCore.CurrentCutscene and pauses the engine. The next two lines undo both, so
            // the game keeps running and this screen, not the engine, drives the video.
            _cutscene = new CutsceneBase(_path,false,false,true);
            _cutscene.layer = 0.5f;
            EngineCore.CurrentCutscene = null;
            GameData.engine.paused = false;
            GameData.ui.add(_cutscene);
            if (args is int)
            {
                achievementPassed = (int)args;
            }

            base.onShow(args);
        }
        public override void update()
        {
            base.update();
            if(_cutscene != null)
                _cutscene.update();

            // A video that fails to load never sets Playing, so with AllowAdvance the screen moves
            // on at the first update.
            if (_cutscene == null || !_cutscene.Playing)
            {
                if (_allowAdvance)
                {
                    Advance();
                    return;
                }
            }

            if (_allowSkip)
            {
                if (focusGroup.InputPressed(GameInput.Key.Start) || focusGroup.InputPressed(GameInput.Key.A))
                {
                    Advance();
                }
            }
        }

        protected void Advance()
        {
            // Without a next screen, neither the end of the video nor a skip press changes
            // screens.
            if (_nextScreen == null) { return; }
            if (_cutscene != null)
            {
                _cutscene.VideoEnd();
            }
            GameData.ui.remove(_cutscene);
            
            GameData.ui.ShowScreen(_nextScreen);
            if (achievementPassed != -1) { AchievementManager.TriggerAchievement((uint)achievementPassed); }
        }
    }
}
