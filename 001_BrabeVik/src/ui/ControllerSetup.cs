/*
 * Lays out four controller slots side by side under the UI frame's top edge. Each time the screen
 * is shown, the slots are rebound to the current PlayerStatus players.
 */
using DaldeRio.engineCore;
using DaldeRio.engineCore.ui;
using BrabeVik.objects;
using BrabeVik.ui.elements;

namespace BrabeVik.ui
{
    public class ControllerSetup : BasicMenu
    {
        private ControllerSetupElement[] slots = new ControllerSetupElement[4];

        public ControllerSetup()
            : base(0)
        {
            // The back prompt is added to the entities list first, ahead of the four slots.
            entities.Add(_backPrompt);
            focusGroup.CurrentControlMode = FocusGroup.ControlMode.PRIMARY_ONLY;

            for (int i = 0; i < 4; i++)
            {
                slots[i] = new ControllerSetupElement((uint)(i + 1));
                // Each slot is offset by its own sprite width times its index, so the slots sit
                // edge to edge starting 50 units from the frame's left edge.
                slots[i].X = DaldeRio.engineCore.GameData.UIFRAME.Left + 50 + slots[i].renderObject.renderRect.Width * i;
                slots[i].Y = DaldeRio.engineCore.GameData.UIFRAME.Top + 100;
                entities.Add(slots[i]);
            }
        }
        public override void onShow(object args = null)
        {
            base.onShow(args);
            for (int i = 0; i < 4; i++)
            {
                // Rebinding on every showing keeps the slots matched to the current players.
                slots[i].Player = PlayerStatus.Players[i];
            }
        }
        public override void update()
        {
            base.update();
        }
    }
}
