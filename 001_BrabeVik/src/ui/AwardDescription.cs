/*
 * A popup showing one achievement's name and description on a background panel centered in
 * UIFRAME. The constructor builds and places the panel and text objects. onShow must receive the
 * achievement id as a boxed uint, or unboxing throws. After setting the text, onShow re-centers
 * both lines and stacks them, because new text changes their width and height.
 */
using DaldeRio.engineCore;
using DaldeRio.engineCore.achievements;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.ui;

namespace BrabeVik.ui {
    public class AwardDescription : BasicMenu {

        private DecoEntity descriptionBg;
        private TextObject titleText, descriptionText;

        private uint id;

        public AwardDescription()
            : base(0) {

                _bgAlpha = 65;

                descriptionBg = NewDeco(0, 0, "ui/UI_PrimaryXML", "AwardPopup", 0.2f);
                // Sized before the centering lines below, which read halfWidth and halfHeight.
                descriptionBg.setHitboxTo(descriptionBg.renderObject.renderRect);
                descriptionBg.X = GameData.UIFRAME.Center.X - descriptionBg.halfWidth;
                descriptionBg.Y = GameData.UIFRAME.Center.Y - descriptionBg.halfHeight;

                titleText = NewTextObject("", "font/Menu_30pt", 0f, 0f, 0.1f);
                titleText.MaxLines = 2;
                titleText.Align = TextObject.Alignment.Center;
                titleText.TextboxWidth = 500f;
                titleText.X = descriptionBg.X + descriptionBg.halfWidth - titleText.HalfWidth;
                titleText.Y = descriptionBg.Y + 160f;

                descriptionText = NewTextObject("", "font/Menu_14pt", 0f, 0f, 0.1f);
                descriptionText.MaxLines = 3;
                descriptionText.Align = TextObject.Alignment.Center;
                descriptionText.Color = new Microsoft.Xna.Framework.Color(64, 41, 21);
                descriptionText.TextboxWidth = 400f;
                descriptionText.X = descriptionBg.X + descriptionBg.halfWidth - descriptionText.HalfWidth;
                descriptionText.Y = titleText.Y + titleText.Height + 25;

                // The inherited back prompt is added here but positioned only in onShow.
                entities.Add(_backPrompt);
        }

        /// <summary>
        /// Looks the achievement up again on every access, so onShow performs two lookups.
        /// </summary>
        protected Achievement Data { get { return AchievementManager.GetAchievement(id);  } }
        public override void onShow(object args = null) {
            base.onShow(args);
            id = (uint)args;

            titleText.Text = Data.Name;
            titleText.X = descriptionBg.X + descriptionBg.halfWidth - titleText.HalfWidth;
            descriptionText.Text = Data.Description;
            descriptionText.X = descriptionBg.X + descriptionBg.halfWidth - descriptionText.HalfWidth;
            // The description sits 25 below the title's current height, so a two-line title pushes
            // it down.
            descriptionText.Y = titleText.Y + titleText.Height + 25f;
            _backPrompt.X = GameData.UIFRAME.Center.X - _backPrompt.halfWidth;
            // The back prompt is centered horizontally, with its bottom edge 20 above the panel's
            // bottom.
            _backPrompt.Y = descriptionBg.Y + descriptionBg.Height - _backPrompt.Height - 20f;
        }
    }
}
