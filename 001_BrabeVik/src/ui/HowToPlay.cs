/*
 * Shows a centred tutorial popup with five pages, a page number and Next, Back and Begin input
 * prompts. The constructor lays everything out relative to the popup and records which prompts
 * belong to each page. onShow opens a page through ShowPage, which hides the other pages' prompts
 * and shows the current page's prompts. update reads Left/B to go back and Right/A to go forward,
 * or A/Start on the last page. From the last page it either starts the game, clearing the new-game
 * flag and saving, or returns to the Pause screen.
 */
namespace BrabeVik.ui
{
    using DaldeRio.engineCore.ui;
    using DaldeRio.engineCore;
    using DaldeRio.engineCore.input;
    using DaldeRio.engineCore.core;
    using BrabeVik.ui.elements;
    using DaldeRio.engineCore.sound;
    using System;
    using DaldeRio.engineCore.objects;
    using Microsoft.Xna.Framework;
    using System.Reflection;
    using DaldeRio.engineCore.@file;

    public class HowToPlay : MenuScreen
    {
        public HowToPlay()
            : base(0)
        {
            _disableBack = true;
            _useSnapshot = true;
            focusGroup.CurrentControlMode = FocusGroup.ControlMode.SPECIFIED;

            tutorialPopup = NewDeco(0, 0, "ui/UI_TutorialXML", "TutorialPopup");
            // Centres the popup on the UI frame using half its render size; a frame centred at X
            // 640 with an 800-wide popup gives X 240.
            tutorialPopup.X = GameData.UIFRAME.Center.X - (tutorialPopup.renderObject.renderRect.Width * .5f);
            tutorialPopup.Y = GameData.UIFRAME.Center.Y - (tutorialPopup.renderObject.renderRect.Height * .5f);
            tutorialPopup.layer =.3f;
            tutorialPage = NewTextObject("1", "font/Menu_20pt",0,0 );
            // The page number is centred 15 pixels left of the frame centre and sits 22 pixels
            // above the popup's bottom edge. It starts hidden, and ShowPage only changes its text.
            tutorialPage.X = GameData.UIFRAME.Center.X - tutorialPage.halfWidth - 15;
            tutorialPage.Y = tutorialPopup.Y + tutorialPopup.renderObject.renderRect.Height - tutorialPage.Height - 22;
            tutorialPage.layer = .1f;
            tutorialPage.Visible = false;

            LeftArrow = NewDeco(0, 0, "ui/UI_PrimaryXML", "LeftArrow_Active");
            // The arrows sit at fixed offsets of 235 and 635 from the popup's left edge, 15 pixels
            // above its bottom. They are hidden and belong to no page list, so ShowPage never
            // shows them.
            LeftArrow.X = tutorialPopup.X + 235;
            LeftArrow.Y = tutorialPopup.Y + tutorialPopup.renderObject.renderRect.Height - LeftArrow.renderObject.renderRect.Height - 15;
            LeftArrow.layer = .1f;
            LeftArrow.Visible = false;

            RightArrow = NewDeco(0, 0, "ui/UI_PrimaryXML", "RightArrow_Active");
            RightArrow.X = tutorialPopup.X + 635;
            RightArrow.Y = tutorialPopup.Y + tutorialPopup.renderObject.renderRect.Height - RightArrow.renderObject.renderRect.Height - 15;
            RightArrow.layer = .1f;
            RightArrow.Visible = false;

            NextPrompt = new InputElement(GameInput.Key.A, focusGroup, "Next");
            NextPrompt.Position = InputElement.LabelPosition.Left;
            // With its label on the left, Next is right-aligned 5 pixels before the right arrow
            // and centred vertically on it.
            NextPrompt.X = RightArrow.X - NextPrompt.Width - 5;
            NextPrompt.Y = RightArrow.Y + RightArrow.renderObject.renderRect.Height * .5f - NextPrompt.halfHeight;
            NextPrompt.layer = .1f;
            NextPrompt.update();
            entities.Add(NextPrompt);

            BackPrompt = new InputElement(GameInput.Key.B, focusGroup, "Back");
            BackPrompt.X = LeftArrow.X + LeftArrow.renderObject.renderRect.Width + 5;
            BackPrompt.Y = LeftArrow.Y + LeftArrow.renderObject.renderRect.Height * .5f - BackPrompt.halfHeight;
            BackPrompt.layer = .1f;
            BackPrompt.update();
            entities.Add(BackPrompt);

            StartPrompt = new InputElement(GameInput.Key.Start, focusGroup, "Begin");
            // Begin's right edge is at popup X + 665, in the same row as Next; the page lists
            // never show both at once.
            StartPrompt.X = tutorialPopup.X + 665 - StartPrompt.Width;
            StartPrompt.Y = RightArrow.Y + RightArrow.renderObject.renderRect.Height * .5f - StartPrompt.halfHeight;
            StartPrompt.layer = .1f;
            StartPrompt.update();
            entities.Add(StartPrompt);

            // Every one of the five slots must be filled, because ShowPage walks all of them. A
            // prompt listed on several pages, such as Next on pages 0 to 3, stays visible when
            // moving between those pages: it is hidden as part of another page first and then
            // shown again.
            Pages[0] = new object[] { NextPrompt };
            Pages[1] = new object[] { NextPrompt, BackPrompt };
            Pages[2] = new object[] { NextPrompt, BackPrompt };
            Pages[3] = new object[] { NextPrompt, BackPrompt };
            Pages[4] = new object[] { BackPrompt, StartPrompt };

            // With five pages this is 4, the only page where A and Start begin instead of
            // advancing.
            LastPage = (uint)(Pages.Length - 1);
        }


        public override void onShow(object args = null)
        {
            //initalize UI Screen
            base.onShow(args);

            // A passed argument must convert to 0 through 4; a larger number makes Pages[page]
            // throw.
            if (args == null)
                ShowPage(0);
            else
                ShowPage(Convert.ToUInt32(args));

            
        }
        public override void onClear()
        {
            base.onClear();
            if (tutSound != null)
            {
                SoundManager.stopSound(tutSound);
            }
            // Nulling the sound after stopping it keeps ContinueToGame or a later clear from
            // stopping it twice.
            tutSound = null;
        }

        public override void update()
        {
            base.update();
            // The order of the checks matters. Back is tested first, and A counts as Next on every
            // page before the last. Only on page 4 does A, or Start, fall through to the begin
            // branch. Start does nothing on earlier pages.
            if ((focusGroup.InputPressed(GameInput.Key.Left) || focusGroup.InputPressed(GameInput.Key.B)) && CurrentPage > 0)
            {
                PREVIOUSPAGE();
            }
            else if ((focusGroup.InputPressed(GameInput.Key.Right) || focusGroup.InputPressed(GameInput.Key.A)) && CurrentPage < LastPage)
            {
                NEXTPAGE();
            }
            else if ((focusGroup.InputPressed(GameInput.Key.A) || focusGroup.InputPressed(GameInput.Key.Start)) && (CurrentPage == LastPage))
            {
                if (BrabeVik.GameData.NewGame)
                {
                    ContinueToGame();
                }
                else
                {
                    GameData.ui.ShowScreen(UI.MenuScreen.Pause, null, false);
                }
            }
        }
        /// <summary>
        /// Both hooks are empty here, so in this class Next and Back presses leave CurrentPage
        /// unchanged. The page is set only when onShow calls ShowPage.
        /// </summary>
        protected virtual void NEXTPAGE()
        {

        }
        protected virtual void PREVIOUSPAGE()
        {
        }
        private void ContinueToGame()
        {
            if (tutSound != null)
            {
                SoundManager.stopSound(tutSound);

            }
            tutSound = null;
            // The new-game flag is cleared before FileManager.Save runs, so the saved data holds
            // false.
            DaldeRio.engineCore.GameData.SetData(DaldeRio.engineCore.GameData.NEW_GAME, false);
            DaldeRio.engineCore.EngineCore.DoMode(EngineCore.EngineMode.Game);
            FileManager.Save();
            focusGroup.CurrentControlMode = FocusGroup.ControlMode.SPECIFIED;

        }
        /// <summary>
        /// Reflection looks up a public field named Visible first, then a property. Objects with
        /// neither are left untouched. Other pages are hidden first, then the requested page is
        /// shown, so shared prompts end up visible.
        /// </summary>
        private void ShowPage(uint page)
        {
            for (int otherPage = 0; otherPage < Pages.Length; otherPage++)
            {
                if (otherPage != page)
                {
                    for (int i = 0; i < Pages[otherPage].Length; i++)
                    {
                        if (Pages[otherPage][i].GetType().GetField("Visible") != null)
                        {
                            Pages[otherPage][i].GetType().GetField("Visible").SetValue(Pages[otherPage][i], false);
                        }
                        else if (Pages[otherPage][i].GetType().GetProperty("Visible") != null)
                        {
                            Pages[otherPage][i].GetType().GetProperty("Visible").SetValue(Pages[otherPage][i], false, null);
                        }
                    }
                }
            }

            for (int i = 0; i < Pages[page].Length; i++)
            {
                if (Pages[page][i].GetType().GetField("Visible") != null)
                {
                    Pages[page][i].GetType().GetField("Visible").SetValue(Pages[page][i], true);
                }
                else if (Pages[page][i].GetType().GetProperty("Visible") != null)
                {
                    Pages[page][i].GetType().GetProperty("Visible").SetValue(Pages[page][i], true, null);
                }
            }
            CurrentPage = page;
            // The displayed number is 1-based: page 0 shows "1".
            tutorialPage.Text = (CurrentPage + 1).ToString();
        }
        private object[][] Pages = new object[5][];
        private DecoEntity tutorialPopup;
        private DecoEntity LeftArrow;
        private DecoEntity RightArrow;
        private InputElement BackPrompt;
        private InputElement NextPrompt;
        private InputElement StartPrompt;
        private TextObject tutorialPage;
        private DecoEntity[] TutorialImages = new DecoEntity[5];
        protected PositionalSound tutSound;
        private uint CurrentPage;
        private uint LastPage;
    }
}
