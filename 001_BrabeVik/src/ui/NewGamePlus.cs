/*
 * Shows a centred popup announcing that New Game Plus is unlocked, with a message and a Continue
 * prompt; pressing Start or Back while it is up returns to the Start menu screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DaldeRio.engineCore;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.objects;
using BrabeVik.objects;
using BrabeVik.ui.elements;

namespace BrabeVik.ui
{
    public class NewGamePlus : BasicMenu
    {
        DecoEntity bg;
        TextObject congrats;
        TextObject desc;

        InputElement aContinue;

        public NewGamePlus()
            : base(0)
        {
            _useBg = false;
            _disableBack = true;
            bg = NewDeco(0, 0, "ui/UI_PrimaryXML", "AwardPopup",.2f);
            // Centres the popup in GameData.UIFRAME by subtracting half its rendered size from the
            // frame's centre; the text and prompt are placed relative to it.
            bg.X = GameData.UIFRAME.Center.X - bg.renderObject.renderRect.Width * .5f;
            bg.Y = GameData.UIFRAME.Center.Y - bg.renderObject.renderRect.Height * .5f;
            congrats = NewTextObject("Congratulations!", "font/Menu_30pt");
            congrats.X = GameData.UIFRAME.Center.X - congrats.HalfWidth;
            congrats.Y = bg.Y + 160;

            desc = NewTextObject("You have unlocked New Game Plus!\nSelect Continue to try a new challenge!", "font/Menu_20pt");
            desc.Color = new Color(64, 41, 21);
            desc.TextboxWidth = 500;
            desc.Align = TextObject.Alignment.Center;
            desc.X = GameData.UIFRAME.Center.X - desc.HalfWidth;
            // The description sits 15 units under the title, and the prompt 25 units above the
            // popup's bottom edge.
            desc.Y = congrats.Y + congrats.Height + 15;

            aContinue = new InputElement(GameInput.Key.Start, focusGroup, "Continue", 0, 0);
            aContinue.X = GameData.UIFRAME.Center.X - aContinue.halfWidth;
            aContinue.Y = bg.Y + bg.renderObject.renderRect.Height - aContinue.Height - 25;
            entities.Add(aContinue);

            focusGroup.CurrentControlMode = FocusGroup.ControlMode.PRIMARY_ONLY;
        }

        public override void update()
        {
            base.update();

            // Back is handled here as well as Start, so both keys leave this screen the same way.
            if (focusGroup.InputPressed(GameInput.Key.Start) || focusGroup.InputPressed(GameInput.Key.Back))
            {
                GameData.ui.ShowScreen(UI.MenuScreen.Start);
            }
        }
    }
}
