/*
 * Lays out ten award tiles in two rows of five and slides every tile sideways until the page
 * holding the focused tile starts at targetX. The constructor places the tiles and registers each
 * in the focus group by row and column. update finds the first tile of the focused page and eases
 * all tiles toward it, turning focus navigation off until the slide ends. handleAward opens the
 * description screen for the focused tile.
 */
using System;
using DaldeRio.engineCore;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.utils;
using Microsoft.Xna.Framework;

namespace BrabeVik.ui
{
    public class Awards : BasicMenu
    {
        private DecoEntity _leftArrow, _rightArrow;
        private static readonly uint targetX = (uint)(GameData.UIFRAME.Left + 25);
        private static readonly uint easeX = 5;
        /// <summary>
        /// Static so the static Shift method, passed to Array.ForEach, can read the step computed
        /// in update.
        /// </summary>
        private static float shiftX;
        private ui.elements.AwardElement[] _awards = new ui.elements.AwardElement[10];
        private ui.elements.AwardElement _targetElement;
        private int _targetDistance;
        private int _targetOffset;
        private Action<ui.elements.AwardElement> shift = new Action<ui.elements.AwardElement>(Shift);

        public Awards()
            : base(2, 5)
        {
            _backPath = UI.MenuScreen.Start;

            focusGroup.LoopFocus = false;

            _menuTitle.Text = "Awards";

            textObjects.Add(_menuTitle);
            entities.Add(_backPrompt);

            // rows is ceil(10 / 5) = 2. page = i / 2 puts two rows on each page, offset by
            // SAFEFRAME.Width, so with ten awards every tile is on page 0 and columns run 0..4.
            uint rows = (uint)Math.Ceiling((float)_awards.Length / 5);
            for (uint a = 0; a < _awards.Length; )
            {
                for (int i = 0; i < rows; i++)
                {
                    int page = i / 2;
                    for (int j = 0; j < 5; j++)
                    {
                        _awards[a] = new ui.elements.AwardElement(a);
                        _awards[a].X = page * GameData.SAFEFRAME.Width + targetX + j * 225;
                        _awards[a].Y = (i % 2 == 0 ? GameData.UIFRAME.Top + 125 : GameData.UIFRAME.Top + 350);
                        _awards[a].name = "Award";
                        int row = i % 2;
                        uint index = (uint)page * 5 + (uint)j;
                        focusGroup.AddElementToIndex(_awards[a], (uint)row, index);
                        buttons.Add(_awards[a]);
                        a++;
                    }
                }
            }
        }

        public void handleAward()
        {
            GameData.ui.ShowScreen(UI.MenuScreen.AwardDescription, (focusGroup.CurrentFocus as ui.elements.AwardElement).ID);
        }


        public override void update()
        {
            base.update();
            // Column index divided by 5 gives the focused page. Row 0, column page*5 is that
            // page's leftmost tile and serves as the alignment anchor.
            _targetOffset = focusGroup.GetIndex(focusGroup.CurrentFocus)[1] / 5;
            _targetElement = (ui.elements.AwardElement)focusGroup.GetElement(0, (uint)(_targetOffset * 5));
            if (_targetElement.X != targetX)
            {
                focusGroup.Enabled = false;
                _targetDistance = (int)targetX - (int)_targetElement.X;
                // Moves a fifth of the remaining distance per frame, or all of it once under 5. A
                // distance of 7 shifts by 1 three times (integer division), then by the last 4.
                shiftX = (Math.Abs(_targetDistance) < easeX ? _targetDistance : _targetDistance / easeX);
                Array.ForEach(_awards, shift);
                return;
            }
            focusGroup.Enabled = true;
        }

        private static void Shift(ui.elements.AwardElement e)
        {
            // Flooring keeps X whole, so the anchor ends up exactly at targetX and the slide
            // stops.
            e.X += shiftX;
            e.X = (float)Math.Floor(e.X);
        }
    }
}
