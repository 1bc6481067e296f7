/*
 * Shows a popup naming an unlocked achievement, centered at the bottom of the UI frame. Show takes
 * the achievement id, looks up its name and truncates it to the single 135-wide line used by the
 * name text. render draws both texts in the popup's current color before the base render.
 */
using Microsoft.Xna.Framework;
using DaldeRio.engineCore;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.utils;

namespace BrabeVik.ui.elements
{
    public class AwardNotification : EngineNotification
    {
        private TextObject _unlocked;
        private TextObject _awardName;

        public AwardNotification() : base(0, 0, "ui/UI_PrimaryXML", "AwardNotification")
        {
            setHitboxTo(renderObject.renderRect);
        
            _unlocked = new TextObject("Award Unlocked", "font/Menu_12pt", this, 20, 25, 0.4f);
        
            _awardName = new TextObject("", "font/Menu_10pt", this, 20, 45, 0.4f);
            _awardName.TextboxWidth = 135;
            _awardName.Align = TextObject.Alignment.Center;
            _awardName.MaxLines = 1;
        }

        public override void Show(object args = null)
        {
            base.Show(args);
            X = GameData.UIFRAME.Center.X - halfWidth;
            Y = GameData.UIFRAME.Bottom - Height;

            // args must be a boxed uint, or the unboxing cast throws.
            _awardName.Text = Utils.TruncateLine(DaldeRio.engineCore.achievements.AchievementManager.GetAchievement((uint)args).Name, _awardName.Font, 135);
        }

        public override void render()
        {
            if (!Visible) return;

            // Copying the color each frame keeps the text in step with any change to the popup's
            // color.
            _unlocked.Color = renderObject.color;
            _unlocked.Render();
            _awardName.Color = renderObject.color;
            _awardName.Render();

            base.render();
        }
    }
}
