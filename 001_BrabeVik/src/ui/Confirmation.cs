/*
 * Shows a centered Yes/No popup over a snapshot of the screen, with Back disabled. onShow reads a
 * method, target, parameters and title from an anonymous object through reflection. handleYes
 * invokes the stored call, and handleNo returns to the previous screen. The stored call persists
 * until a later onShow supplies new arguments.
 */
using System.Reflection;
using DaldeRio.engineCore;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.ui;

namespace BrabeVik.ui
{
    public class Confirmation : MenuScreen
    {
        private TextObject _confirmationTitle;
        private DecoEntity _confirmationBg;
        /// <summary>
        /// The deferred call that handleYes runs. It is filled by onShow.
        /// </summary>
        private MethodInfo _method;
        private object _obj;
        private object[] _param;

        private enum Button
        {
            Yes,
            No
        }

        public Confirmation()
            : base(1,2)
        {
            focusGroup.CurrentControlMode = FocusGroup.ControlMode.PRIMARY_ONLY;
            _useSnapshot = true;
            _disableBack = true;
            _confirmationTitle = NewTextObject("", "font/Menu_45pt", 0f, 150f, 0);
            _confirmationBg = NewDeco(0f, 0f, "ui/UI_PrimaryXML", "ConfirmationPopup");
            // Centers the background inside UIFRAME by offsetting half of the frame's size minus
            // half of the sprite's size on each axis.
            _confirmationBg.X = DaldeRio.engineCore.GameData.UIFRAME.Left + DaldeRio.engineCore.GameData.UIFRAME.Width * 0.5f - _confirmationBg.renderObject.renderRect.Width * 0.5f;
            _confirmationBg.Y = DaldeRio.engineCore.GameData.UIFRAME.Top + DaldeRio.engineCore.GameData.UIFRAME.Height * 0.5f - _confirmationBg.renderObject.renderRect.Height * 0.5f;
            _confirmationBg.layer = 0.2f;

            // Both buttons sit 100 units above the popup's bottom edge. Yes is inset 30 from the
            // left and No 195 from the right.
            NewButton(_confirmationBg.X + 30f, _confirmationBg.Y + _confirmationBg.renderObject.renderRect.Height - 100, "ui/UI_PrimaryXML", "ConfirmYes", Button.Yes, 0u,0u, 0.1f);
            NewButton(_confirmationBg.X + _confirmationBg.renderObject.renderRect.Width - 195f, _confirmationBg.Y + _confirmationBg.renderObject.renderRect.Height - 100, "ui/UI_PrimaryXML", "ConfirmNo", Button.No, 0u, 1u, 0.1f);
        }

        /// <summary>
        /// Takes a confirmationDelegate (method, obj, param and title properties); the call is
        /// stored and run only when Yes is chosen.
        /// </summary>
        public override void onShow(object args = null)
        {
            base.onShow(args);
            // With null args, the call stored by an earlier showing is kept.
            if (args == null) return;
            _method = (MethodInfo)GetAnonymousProperty(args, "method");
            _obj = GetAnonymousProperty(args, "obj");
            _param = (object[])GetAnonymousProperty(args, "param");
            try
            {
                _confirmationTitle.Text = (string)GetAnonymousProperty(args, "title");
                _confirmationTitle.X = GameData.halfBufferWidth - _confirmationTitle.HalfWidth;

            }
            catch (System.Exception)
            {
                // If setting or centering the title throws, the title falls back to empty text.
                _confirmationTitle.Text = "";
            }
        }

        public override void onClear()
        {
            _confirmationTitle.Text = "";
            base.onClear();
        }

        /// <summary>
        /// Looks up a public instance property by name and returns its value, or null when the
        /// property is absent.
        /// </summary>
        protected object GetAnonymousProperty(object obj, string property)
        {
            if (obj.GetType().GetProperty(property) != null)
                return obj.GetType().GetProperty(property).GetValue(obj, null);
            return null;
        }

        public void handleYes()
        {
            // The popup is not closed here, so the invoked method must change screens itself if
            // needed.
            if(_method != null)
                _method.Invoke(_obj, _param);
        }

        public void handleNo()
        {
            GameData.ui.ShowLast();
        }
    }
}
