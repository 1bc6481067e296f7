/*
 * An IncrementElement tied to one upgrade, held in a static field of PlayerStatus that is named by
 * a string and fetched by reflection on every access. The upgrade's level count becomes MaxValue.
 * UpdateData re-reads the current level, the increase cost and whether a refund is possible; it
 * runs at construction, when added, after each step, and every update while focused. A step needs
 * both the base bounds and the upgrade's own canIncrease or canDecrease. The slab background is
 * off. The name and cost always draw, the refund label and highlight draw only with focus, and a
 * disabled element draws nothing.
 */
using Microsoft.Xna.Framework;

using DaldeRio.engineCore.core;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.ui;

using BrabeVik.objects;

namespace BrabeVik.ui.elements
{
    public class UpgradeElement : IncrementElement
    {
        #region Members
        private TextObject  _decreaseAmount;
        private TextObject  _increaseAmount;
        private TextObject  _upgradeName;

        private int         _upgradeNum;
        private string      _upgradeId;
        private string      _upgradeReference;

        private int         _increaseCost;
        private int         _decreaseCost;

        private int         _levelsCurrent;

        private bool        _canIncrease;
        private bool        _canDecrease;

        private RenderObject _focusHighlight;
        #endregion

        #region Properties

        #endregion

        #region Constructor
        public UpgradeElement(float xVal, float yVal, string upgradeReference) : base(xVal, yVal)
        {
            _upgradeReference = upgradeReference;
            // _upgradeReference must be set before anything else, because every later GetUpgrade
            // call, including the overridden checks run from MaxValue, depends on it.
            _upgradeNum = GetUpgrade().levelsAmount;
            _upgradeId = GetUpgrade().name;

            // Setting MaxValue builds the elements at once, running the overridden PlaceElements
            // (offset 180, 20) and the overridden CanIncrease and CanDecrease.
            MaxValue = (uint)_upgradeNum;

            _decreaseAmount = new TextObject("", "font/Menu_20pt", X + 38, Y + 30);
            _increaseAmount = new TextObject("", "font/Menu_20pt", X + 125, Y + 30);
            // The name lines up 10 past the pip row's offset, so at X + 190.
            _upgradeName = new TextObject(_upgradeId, "font/Menu_17pt", X + _elementOffset.X + 10, Y + 3);

            _focusHighlight = new RenderObject(this);
            _focusHighlight.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "Upgrade_Highlight", ContentType));
            _focusHighlight.Y = 27;
            _focusHighlight.layerOffset = 0.001f;

            _useBG = false;

            // UpdateData needs the text objects created above.
            UpdateData();

            // After PlaceElements fixed the arrows at 40 and 75, these nudges move them to 49 and
            // 88.
            _arrowRight.X += 13;
            _arrowLeft.X += 9;
        }
        #endregion

        #region Methods
        protected override void PlaceElements()
        {
            _elementOffset.X = 180;
            _elementOffset.Y = 20;
            base.PlaceElements();

            // These fixed arrow positions replace the slab-relative ones set by
            // base.PlaceElements.
            _arrowLeft.X = 90 - 50;
            _arrowRight.X = 75 - 0;
        }

        public Upgrade<int> GetUpgrade()
        {
            // GetValue(null) reads a static field. If the name is not a public static field of
            // PlayerStatus, GetField returns null and this throws.
            return (Upgrade<int>) typeof (PlayerStatus).GetField(_upgradeReference).GetValue(null);
        }

        protected void Decrease()
        {
            GetUpgrade().decreaseLevel();
        }

        protected void Increase()
        {
            GetUpgrade().increaseLevel();
        }

        public override void added()
        {
            // The shown value comes from the upgrade's level, passed through the clamping setter.
            CurrentValue = (uint)GetUpgrade().levelsCurrent;
            UpdateData();

            base.added();
        }

        public void UpdateData()
        {
            _levelsCurrent = GetUpgrade().levelsCurrent;
            _increaseCost = GetUpgrade().increaseCost();
            _decreaseCost = GetUpgrade().decreaseCost();

            // -1 means no further step, so it shows "--". Costs below 10 get a leading zero, so 7
            // shows as "07".
            if (_increaseCost == -1)
            {
                _increaseAmount.Text = "--";
            }
            else if (_increaseCost < 10)
            {
                _increaseAmount.Text = "0" + _increaseCost;
            }
            else
            {
                _increaseAmount.Text = _increaseCost.ToString();
            }
            
            // When a refund is possible, the refund label shows in gold.
            if (_decreaseCost == -1)
            {
                _decreaseAmount.Text = "--";
                _decreaseAmount.Color = Color.White;
            }
            else
            {
                _decreaseAmount.Text = "Refund";
                _decreaseAmount.Color = new Color(255, 195, 11);
            }

            // The decrease text is right-aligned so that it ends at X + 38.
            _decreaseAmount.X = X + (38) - _decreaseAmount.Width;

            UpdateElements();
        }
        #endregion

        #region Element Control
        protected override bool CanIncrease()
        {
            return base.CanIncrease() && GetUpgrade().canIncrease();
        }
        protected override bool CanDecrease()
        {
            return base.CanDecrease() && GetUpgrade().canDecrease();
        }

        protected override void HandleDecrease()
        {
            // The base step checks the combined bounds. After the upgrade is changed, UpdateData
            // re-reads its level and costs.
            base.HandleDecrease();
            Decrease();
            UpdateData();
        }

        protected override void HandleIncrease()
        {
            base.HandleIncrease();
            Increase();
            UpdateData();
        }
        #endregion

        public override void update()
        {
            base.update();

            if (Focus)
            {
                // Refreshing every update while focused picks up level or cost changes made
                // elsewhere.
                UpdateData();
            }
        }

        public override void render()
        {
            // A disabled element draws nothing at all, not even its pips.
            if (!Enabled)
            {
                return;
            }

            base.render();

            _upgradeName.Render();
            _increaseAmount.Render();
            

            if (Focus)
            {
                _decreaseAmount.Render();
                _focusHighlight.render();
            }
        }
    }
}
