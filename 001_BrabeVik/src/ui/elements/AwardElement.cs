/*
 * A button for one achievement, built from the locked-award sprite with a centred label under it.
 * The achievement is looked up by id from AchievementManager on every access to Data. When the
 * button is added, a secret award not yet achieved shows "??????" and is disabled, and any other
 * award shows its name and is enabled. An achieved award switches to the "Award" sprite.
 */
using DaldeRio.engineCore.achievements;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.ui;

namespace BrabeVik.ui.elements
{
    public class AwardElement : Button
    {
        private uint _id;
        private TextObject _label;
        public uint ID
        {
            get {return _id;}
        }

        public AwardElement(uint id) : base(0,0,"ui/UI_PrimaryXML","LockedAward",true)
        { 
            _id = id;
            layer = 0.2f;

            // The label starts with the real name even for secret awards; added() replaces it
            // before the button is shown.
            _label = new TextObject(Data.Name,"font/Menu_14pt",this,0,0);
            _label.Align = TextObject.Alignment.Center;
            _label.TextboxWidth = 160f;
            // The label's left edge is set so that its centre lines up with the button's centre.
            _label.X = halfWidth - _label.HalfWidth;
            _label.Y = 135;

            _label.Layer = 0.1f;

            SFX_DOWN = "FX_Menu_buttonConfirm";
        }

        protected Achievement Data
        {
            get { return AchievementManager.GetAchievement(_id); }
        }

        public override void added()
        {
            base.added();


            // && binds tighter than ||, so this reads as "not secret, or achieved".
            if (Data.Secret && Data.Achieved || !Data.Secret)
            {
                _label.Text = Data.Name;
            }
            else
            {
                _label.Text = "??????";
            }

            if (Data.Secret && Data.Achieved || !Data.Secret)
            {
                Enabled = true;
            }
            else
            {
                Enabled = false;
            }

            // The sprite changes only toward "Award". Nothing here resets it to the locked sprite.
            if (Data.Achieved)
            {
                _key = "Award";
                setSpriteSheet();
            }
        }

        public override void render()
        {
            base.render();
            // The label is drawn after the button.
            _label.Render();
        }

    }
}
