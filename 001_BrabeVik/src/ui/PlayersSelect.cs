/*
 * Runs the join screen where up to four inputs sign in before a level. Each update polls the
 * keyboard and four gamepads, and PlayerStatus lets an input that has not joined join with A and a
 * joined one leave with B. The screen then mirrors PlayerStatus.Players into the four slot
 * displays. Once at least one player has joined, Start opens the briefing for the current level.
 * With nobody joined, only the back prompt shows, and Back returns to the start screen.
 */
using Microsoft.Xna.Framework;
using DaldeRio.engineCore;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.ui;
using BrabeVik.objects;
using BrabeVik.ui.elements;

namespace BrabeVik.ui
{
    public class PlayersSelect : BasicMenu
    {
        private ControllerSetupElement[] slots;

        private TextObject actionLeft, actionMiddle, actionRight;
        private DecoEntity actionIcon0, actionIcon1;

        public PlayersSelect() : base(0)
        {
            slots = new ControllerSetupElement[4];

            _menuTitle.Text = "";
            _disableBack = true;
            focusGroup.CurrentControlMode = FocusGroup.ControlMode.ANY;
            entities.Add(_backPrompt);

            for(int i = 0; i < 4; i++)
            {
                slots[i] = new ControllerSetupElement((uint)(i + 1), true);
                // Slots sit side by side, each one slot width further right, starting 50 units
                // inside the UI frame's left edge.
                slots[i].X = GameData.UIFRAME.Left + 50 + (slots[i].renderObject.renderRect.Width * i);
                slots[i].Y = GameData.UIFRAME.Top + 100;
                entities.Add(slots[i]);
            }

            actionLeft = NewTextObject("Press", "font/Menu_20pt");
            actionMiddle = NewTextObject((GameData.XBOX)?(""):("or"), "font/Menu_20pt");
            actionRight = NewTextObject("to begin", "font/Menu_20pt");
            actionIcon0 = NewDeco(0, 0, "ui/UI_PrimaryXML", "StartButtonGraphic");
            actionIcon1 = NewDeco(0, 0, "ui/UI_PrimaryXML", "EnterButton");
            actionLeft.Y = actionMiddle.Y = actionRight.Y = GameData.UIFRAME.Bottom - 25 - actionLeft.Height/2;
            actionIcon0.Y = GameData.UIFRAME.Bottom - 25 - (actionIcon0.renderObject.renderRect.Height / 2);
            actionIcon1.Y = GameData.UIFRAME.Bottom - 25 - (actionIcon1.renderObject.renderRect.Height / 2);

            actionMiddle.Visible = actionIcon1.Visible = false;
        }

        public override void onShow(object args = null)
        {
            // A boxed true resets the whole game first; any other non-null args must still be a
            // bool, or the unboxing cast throws.
            if (args != null && (bool)args)
            {
                GameData.engine.ResetGame();
            }
            // Every showing starts with no players joined.
            PlayerStatus.ClearPlayers();
            float padding = 5;
            float width;
            if (GameData.XBOX)
            {
                // Items are laid out left to right with 5 units of padding, and the row is
                // centered: widths 60, 40 and 80 give a 190-wide row that starts 95 left of
                // center.
                width = actionLeft.Width + (padding) + actionIcon0.renderObject.renderRect.Width + (padding) + actionRight.Width;
                actionLeft.X = GameData.UIFRAME.Center.X - (float)(width / 2.0);
                actionIcon0.X = actionLeft.X + actionLeft.Width + padding;
                actionRight.X = actionIcon0.X + actionIcon0.renderObject.renderRect.Width + padding;
            }
            else
            {
                width = actionLeft.Width + (padding) + actionIcon0.renderObject.renderRect.Width + (padding) + actionMiddle.Width + (padding) + actionIcon1.renderObject.renderRect.Width + (padding) + actionRight.Width;
                actionLeft.X = GameData.UIFRAME.Center.X - (float)(width / 2.0);
                actionIcon0.X = actionLeft.X + actionLeft.Width + padding;
                actionMiddle.X = actionIcon0.X + actionIcon0.renderObject.renderRect.Width + padding;
                actionIcon1.X = actionMiddle.X + actionMiddle.Width + padding;
                actionRight.X = actionIcon1.X + actionIcon1.renderObject.renderRect.Width + padding;
            }
            base.onShow(args);
        }

        public override void update()
        {
            CheckInput(GameInput.PlayerKeyboard);
            CheckInput(GameInput.PlayerGamePad1);
            CheckInput(GameInput.PlayerGamePad2);
            CheckInput(GameInput.PlayerGamePad3);
            CheckInput(GameInput.PlayerGamePad4);

            for (int i = 0; i < 4; i++)
            {
                slots[i].Player = PlayerStatus.Players[i];
            }

            if (PlayerStatus.TotalPlayers != 0 && 
                focusGroup.InputPressed(GameInput.Key.Start))
            {
                // The briefing's focus group is bound to the primary player's input before the
                // screen is shown.
                GameData.ui.RetrieveScreen(UI.MenuScreen.Briefing).focusGroup.SpecifiedController = PlayerStatus.PrimaryPlayer.Input;
                GameData.ui.ShowScreen(UI.MenuScreen.Briefing, GameData.GetLevelData(GameData.CurrentLevel));
            }
            // This reads the visibility set on the previous update, so Back works only if no
            // player was joined at that point.
            if(_backPrompt.Visible && GameInput.anyPlayerPressed(GameInput.Key.Back))
            {
                GameData.ui.ShowScreen(UI.MenuScreen.Start);
            }

            actionLeft.Visible = actionIcon0.Visible = actionRight.Visible = (PlayerStatus.TotalPlayers != 0);
            if(!GameData.XBOX) actionMiddle.Visible = actionIcon1.Visible = actionLeft.Visible;
            _backPrompt.Visible = (PlayerStatus.TotalPlayers == 0);

            base.update();
        }

        /// <summary>
        /// Joined inputs are checked only for B and the others only for A, so one call cannot both
        /// join and remove the same input.
        /// </summary>
        private void CheckInput(PlayerInput input)
        {
            PlayerActor player = PlayerStatus.GetPlayerByInput(input);
            if (player != null)
            {
                if (input.B.pressed)
                {
                    PlayerStatus.RemovePlayer(player);
                    return;
                }
            }
            else
            {
                if(input.A.pressed)
                {
                    PlayerStatus.RegisterPlayer(input);
                }
            }
        }
    }
}
