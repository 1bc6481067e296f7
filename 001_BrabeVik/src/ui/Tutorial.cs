/*
 * A two-page controls tutorial. The constructor lays out the popup, the control diagrams, the page
 * arrows and the Next, Back and Begin prompts relative to the UI frame, then groups them into
 * per-page arrays. update turns pages on Left or B and on Right or A. On the last page, A or Start
 * clears the new-game flag, switches the engine to game mode and saves. ShowPage hides every other
 * page's items and shows the chosen page's items by setting a Visible member through reflection.
 */
#region

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.file;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.utils;
using BrabeVik.ui.elements;

#endregion

namespace BrabeVik.ui
{
    public class Tutorial : MenuScreen
    {
        private DecoEntity tutorialPopup;
        private DecoEntity tutorialBumpers;
        private DecoEntity tutorialButtons;
        private DecoEntity tutorialKeys;
        private DecoEntity tutorialController;

        private DecoEntity LeftArrow;
        private DecoEntity RightArrow;

        private InputElement BackPrompt;
        private InputElement NextPrompt;
        private InputElement StartPrompt;

        //
        // Contains Sets of SE/DO's for updating.
        //
        private object[][] Pages = new object[2][];

        /// <summary>
        /// CurrentPage is unsigned, so update checks that it is above 0 before subtracting; 0 - 1
        /// would wrap to uint.MaxValue.
        /// </summary>
        private uint CurrentPage;
        /// <summary>
        /// The index of the final page, Pages.Length - 1, which is 1 here.
        /// </summary>
        private uint LastPage;

        public Tutorial()
            : base(0)
        {
            _disableBack = true;
            _useSnapshot = true;

            focusGroup.CurrentControlMode = FocusGroup.ControlMode.SPECIFIED;

            #region Backgrounds

            // Each element is created at 0,0 and positioned afterwards, because its placement uses
            // its own render rectangle.
            tutorialPopup = NewDeco(0, 0, "ui/UI_PrimaryXML", "TutorialPopup", -1);
            // Centers the popup in the UI frame: X is the frame's center minus half the popup
            // width, and Y is worked out the same way.
            tutorialPopup.X = GameData.UIFRAME.Center.X - tutorialPopup.renderObject.renderRect.Width*0.5f;
            tutorialPopup.Y = GameData.UIFRAME.Center.Y - tutorialPopup.renderObject.renderRect.Height*0.5f;
            tutorialPopup.layer = 0.2f;

            tutorialBumpers = NewDeco(0, 0, "ui/UI_PrimaryXML", "Tutorial_Bumpers", -1);
            tutorialBumpers.X = GameData.UIFRAME.Center.X - tutorialBumpers.renderObject.renderRect.Width*0.5f;
            tutorialBumpers.Y = tutorialPopup.Y + 75;
            tutorialBumpers.layer = 0.1f;

            tutorialButtons = NewDeco(0, 0, "ui/UI_PrimaryXML", "Tutorial_Buttons", -1);
            tutorialButtons.X = GameData.UIFRAME.Center.X - tutorialButtons.renderObject.renderRect.Width*0.5f;
            tutorialButtons.Y = tutorialBumpers.Y + tutorialBumpers.renderObject.renderRect.Height + 25;
            tutorialButtons.layer = 0.1f;

            tutorialKeys = NewDeco(0, 0, "ui/UI_PrimaryXML", "Tutorial_Keys", -1);
            tutorialKeys.X = GameData.UIFRAME.Center.X - tutorialKeys.renderObject.renderRect.Width*0.5f;
            // The keys diagram sits below the bumpers by its own height plus 75 px, not by the
            // bumpers' height as the buttons diagram does.
            tutorialKeys.Y = tutorialBumpers.Y + tutorialKeys.renderObject.renderRect.Height + 75;
            tutorialKeys.layer = 0.1f;

            if (GameData.XBOX)
            {
                tutorialController = NewDeco(0, 0, "ui/UI_PrimaryXML", "Tutorial_Controller", -1);
                // The Xbox controller diagram is shifted 60 px left of center, while the PC
                // version is centered.
                tutorialController.X = GameData.UIFRAME.Center.X - tutorialController.renderObject.renderRect.Width*0.5f -
                                       60;
            }
            else
            {
                tutorialController = NewDeco(0, 0, "ui/UI_PrimaryXML", "Tutorial_Controller_PC", -1);
                tutorialController.X = GameData.UIFRAME.Center.X - tutorialController.renderObject.renderRect.Width*0.5f;
            }
            
            tutorialController.Y = tutorialPopup.Y + 100;
            tutorialController.layer = 0.1f;

            #endregion

            #region Interfaces & Buttons
            // GENERIC
            LeftArrow = NewDeco(0, 0, "ui/UI_PrimaryXML", "LeftArrow_Active", -1);
            // Both arrows sit 15 px above the popup's bottom edge, at 235 px and 635 px in from
            // its left edge.
            LeftArrow.X = tutorialPopup.X + 235;
            LeftArrow.Y = tutorialPopup.Y + tutorialPopup.renderObject.renderRect.Height - LeftArrow.renderObject.renderRect.Height - 15;
            LeftArrow.layer = 0.1f;

            RightArrow = NewDeco(0, 0, "ui/UI_PrimaryXML", "RightArrow_Active", -1);
            RightArrow.X = tutorialPopup.X + 635;
            RightArrow.Y = tutorialPopup.Y + tutorialPopup.renderObject.renderRect.Height - RightArrow.renderObject.renderRect.Height - 15;
            RightArrow.layer = 0.1f;

            NextPrompt = new InputElement(GameInput.Key.A, focusGroup, "Next", 0, 0);
            // Next puts its label on the left and sits 5 px left of the right arrow, vertically
            // centered on it; Back sits 5 px right of the left arrow.
            NextPrompt.Position = InputElement.LabelPosition.Left;
            NextPrompt.X = RightArrow.X - NextPrompt.Width - 5;
            NextPrompt.Y = RightArrow.Y + RightArrow.renderObject.renderRect.Height*0.5f - NextPrompt.halfHeight;
            NextPrompt.layer = 0.1f;

            entities.Add(NextPrompt);


            BackPrompt = new InputElement(GameInput.Key.B, focusGroup, "Back", 0, 0);
            BackPrompt.X = LeftArrow.X + LeftArrow.renderObject.renderRect.Width + 5;
            BackPrompt.Y = LeftArrow.Y + LeftArrow.renderObject.renderRect.Height*0.5f - BackPrompt.halfHeight;
            BackPrompt.layer = 0.1f;

            entities.Add(BackPrompt);


            StartPrompt = new InputElement(GameInput.Key.Start, focusGroup, "Begin", 0, 0);
            // Begin's right edge lines up at popup X + 665, level with the right arrow.
            StartPrompt.X = tutorialPopup.X + 665 - StartPrompt.Width;
            StartPrompt.Y = RightArrow.Y + RightArrow.renderObject.renderRect.Height*0.5f - StartPrompt.halfHeight;
            StartPrompt.layer = 0.1f;

            entities.Add(StartPrompt);


            #endregion

            #region Page Population

            // Each page lists only one of the buttons and keys diagrams, so ShowPage never touches
            // the other one, and it must start hidden here.
            tutorialButtons.Visible = false;
            tutorialKeys.Visible = false;
            
            if (GameData.XBOX)
            {
                // Page 0 shows the bumpers with either the Xbox button diagram or the PC key
                // diagram, plus the way forward; page 1 shows the controller diagram with the ways
                // back and on.
                Pages[0] = new object[] {tutorialBumpers, tutorialButtons, RightArrow, NextPrompt};
            }
            else
            {
                Pages[0] = new object[] { tutorialBumpers, tutorialKeys, RightArrow, NextPrompt };
            }

            Pages[1] = new object[] {tutorialController, LeftArrow, BackPrompt, StartPrompt};

            LastPage = (uint) Pages.Length - 1;

            #endregion
        }

        public override void onShow(object args = null)
        {
            base.onShow(args);

            // Every showing restarts at page 0, whatever page was open last time.
            ShowPage(0);
        }

        public override void update()
        {
            base.update();
            if (focusGroup.InputPressed(GameInput.Key.Left) || focusGroup.InputPressed(GameInput.Key.B))
            {
                // The return skips the remaining checks, so one press turns at most one page and
                // triggers nothing else in the same update.
                if (CurrentPage > 0)
                {
                    ShowPage(CurrentPage - 1);
                    return;
                }
            }
            if (focusGroup.InputPressed(GameInput.Key.Right) || focusGroup.InputPressed(GameInput.Key.A))
            {
                if (CurrentPage < LastPage)
                {
                    ShowPage(CurrentPage + 1);
                    return;
                }
            }
            // A reaches here only when no page advance happened, so on the last page it
            // begins the game instead of advancing.
            if (focusGroup.InputPressed(GameInput.Key.A) || focusGroup.InputPressed(GameInput.Key.Start))
            {
                if (CurrentPage == LastPage)
                {
                    // NEW_GAME is set to false before FileManager.Save, so the saved data no
                    // longer marks a new game.
                    GameData.SetData(GameData.NEW_GAME, false);
                    EngineCore.DoMode(EngineCore.EngineMode.Game);
                    FileManager.Save();
                }
            }
        }

        /// <summary>
        /// page must be below Pages.Length, or the indexing throws. Each item is toggled through a
        /// public field named Visible if its type has one, and otherwise through a property of that
        /// name; an item with neither is left unchanged. Hiding runs before showing, so an item
        /// listed on two pages would end up visible.
        /// </summary>
        private void ShowPage(uint page)
        {
            // Hide other pages...
            for (var i = 0; i < Pages.Length; i++)
            {
                if (i != page)
                {
                    for (var j = 0; j < Pages[i].Length; j++)
                    {
                        if (Pages[i][j].GetType().GetField("Visible") != null)
                        {
                            Pages[i][j].GetType().GetField("Visible").SetValue(Pages[i][j], false);
                        }
                        else if (Pages[i][j].GetType().GetProperty("Visible") != null)
                        {
                            Pages[i][j].GetType().GetProperty("Visible").SetValue(Pages[i][j], false, null);
                        }

                    }
                }
            }

            // Show this page...
            for (var j = 0; j < Pages[page].Length; j++)
                    {
                        if (Pages[page][j].GetType().GetField("Visible") != null)
                        {
                            Pages[page][j].GetType().GetField("Visible").SetValue(Pages[page][j], true);
                        }
                        else if (Pages[page][j].GetType().GetProperty("Visible") != null)
                        {
                            Pages[page][j].GetType().GetProperty("Visible").SetValue(Pages[page][j], true, null);
                        }



                    }
                

            CurrentPage = page;

            return;
        }
    }
}
