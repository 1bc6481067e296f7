/*
 * A focusable left/right selector: a row of on/off pips on a slab background, between two arrows,
 * holding a value from 0 to MaxValue. Setting MaxValue rebuilds the render objects. The arrows and
 * slab end caps are made once, and the fill tiles and pips are made fresh each time. The virtual
 * PlaceElements then lays them out. Setting CurrentValue clamps the value and refreshes the
 * sprites. While the element is enabled and focused, Left and Right presses step the value through
 * HandleDecrease and HandleIncrease, guarded by CanDecrease and CanIncrease, which subclasses can
 * tighten.
 */
using Microsoft.Xna.Framework;

using DaldeRio.engineCore.core;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.ui;

namespace BrabeVik.ui.elements
{
    public class IncrementElement : FocusElement
    {
        #region Members
        private RenderObject _bgLeft;
        private RenderObject _bgRight;
        private RenderObject[] _bgFill;

        private RenderObject[] _elements;

        protected RenderObject _arrowLeft;
        protected RenderObject _arrowRight;

        private uint _currentValue;
        private uint _maxValue;

        private uint _elementWidth;

        #endregion

        #region Properties

        /// <summary>
        /// This is where the slab and pips start, relative to the element. BuildElements sets X to
        /// just right of the left arrow, and subclasses may change it in PlaceElements.
        /// </summary>
        protected Point _elementOffset = new Point(0, 0);

        public uint CurrentValue {
            get { return _currentValue; }
            set {
                // Values above the maximum are clamped: with MaxValue 5, setting 9 stores 5.
                // MaxValue must be set first, because UpdateElements walks the pip array.
                if (value > _maxValue)
                {
                    value = _maxValue;
                }

                _currentValue = value;

                UpdateElements();
            }
        }

        public uint MaxValue {
            get { return _maxValue; }
            set {
                // Changing the maximum discards the old fill and pip objects and builds new ones.
                // It does not clamp the current value.
                _maxValue = value;
                BuildElements();
            }
        }

        protected bool _useBG = true;

        #endregion

        #region Constructor

        public IncrementElement(float xVal, float yVal, int maxValue = -1) : base(xVal, yVal, Rectangle.Empty)
        {
            // -1 leaves everything unbuilt, so a subclass can set MaxValue itself once its own
            // fields are ready.
            if (maxValue != -1)
            {
                MaxValue = (uint) maxValue;
            }
        }

        #endregion

        #region Element Building
        private void BuildElements()
        {
            // We don't want to build arrows if there already are some.

            if (_arrowLeft == null)
            {
                _arrowLeft = new RenderObject(this);
                _arrowLeft.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "LeftArrow_Active", ContentType));
            }

            if (_arrowRight == null)
            {
                _arrowRight = new RenderObject(this);
                _arrowRight.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "RightArrow_Active", ContentType));
            }

            // The slab starts 5 past the left arrow's width.
            _elementOffset.X = _arrowLeft.renderRect.Width + 5;

            // Create Backgrounds

            if (_bgLeft == null)
            {
                _bgLeft = new RenderObject(this);
                _bgLeft.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "IncrementSlabLeft", ContentType));
                _bgLeft.layerOffset = 0.01f;
            }

            if (_bgRight == null)
            {
                _bgRight = new RenderObject(this);
                _bgRight.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "IncrementSlabRight", ContentType));
                _bgRight.layerOffset = 0.01f;
            }

            // The slab width counts both end caps here, and the loop below adds each fill tile.
            _elementWidth = (uint)(_bgRight.renderRect.Width + _bgLeft.renderRect.Width);

            // The count is unsigned, so MaxValue must be at least 2. For example, 5 gives 11 fill
            // tiles, while 1 or 0 would wrap below zero.
            _bgFill = new RenderObject[(_maxValue * 3) - 4];
            for (int i = 0; i < _bgFill.Length; i++)
            {
                _bgFill[i] = new RenderObject(this);
                _bgFill[i].useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "IncrementSlabFill", ContentType));
                _bgFill[i].layerOffset = 0.01f;

                _elementWidth += (uint) _bgFill[i].renderRect.Width;
            }

            // Create Elements
            _elements = new RenderObject[_maxValue];
            // One pip is made per unit of MaxValue.
            for (int i = 0; i < _maxValue; i++)
            {
                _elements[i] = new RenderObject(this);
            }

            // Layout comes before sprite selection. PlaceElements may be a subclass override that
            // sets its own offsets.
            PlaceElements();
            UpdateElements();
        }

        protected virtual void PlaceElements()
        {
            _bgLeft.X = _elementOffset.X;
            _bgLeft.Y = _elementOffset.Y;

            for (int i = 0; i < _bgFill.Length; i++)
            {
                // Fill tiles sit edge to edge after the left cap. With a 20-wide cap and 10-wide
                // tiles, tile i starts at offset + 20 + 10i.
                _bgFill[i].X = _bgLeft.X + _bgLeft.renderRect.Width + (_bgFill[i].renderRect.Width*i);
                _bgFill[i].Y = _elementOffset.Y;
            }

            // The right cap follows the last fill tile, so at least one tile must exist.
            _bgRight.X = _bgFill[_bgFill.Length - 1].X + _bgFill[_bgFill.Length - 1].renderRect.Width;
            _bgRight.Y = _elementOffset.Y;

            // Setup Element Positions
            for (int i = 0; i < _elements.Length; i++)
            {
                // Pips are 30 apart, starting 10 in from the offset, whatever the width of the
                // slab tiles.
                _elements[i].X = _elementOffset.X + 10 + (30 * i);
                _elements[i].Y = _elementOffset.Y + 10;
            }

            // The right arrow goes 5 past the full slab width. The left arrow's X is not set here.
            _arrowRight.X = _elementOffset.X + _elementWidth + 5;
            _arrowLeft.Y = _arrowRight.Y = _elementOffset.Y + 5;
        }

        protected void UpdateElements()
        {
            for (int i = 0; i < _elements.Length; i++)
            {
                // Pips with an index below the value show as on, so value 3 lights pips 0, 1 and
                // 2.
                if (i < _currentValue)
                {
                    _elements[i].useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "IncrementElement_On", ContentType));
                }
                else
                {
                    _elements[i].useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "IncrementElement_Off", ContentType));
                }
            }

            // The arrow sprites show whether a step is possible, using the same virtual checks
            // that guard input.
            if (CanDecrease())
            {
                _arrowLeft.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "LeftArrow_Active", ContentType));
            }
            else
            {
                _arrowLeft.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "LeftArrow_Inactive", ContentType));
            }

            if (CanIncrease())
            {
                _arrowRight.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "RightArrow_Active", ContentType));
            }
            else
            {
                _arrowRight.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "RightArrow_Inactive", ContentType));
            }
        }
        #endregion

        #region Element Control
        protected virtual bool CanDecrease()
        {
            return _currentValue != 0;
        }
        protected virtual bool CanIncrease()
        {
            return _currentValue != _maxValue;
        }

        protected virtual void HandleDecrease()
        {
            if (CanDecrease())
            {
                // This changes the field directly, without the clamping setter. The CanDecrease
                // guard keeps the unsigned value from wrapping below zero.
                _currentValue--;
                UpdateElements();
            }
        }

        protected virtual void HandleIncrease()
        {
            if (CanIncrease())
            {
                _currentValue++;
                UpdateElements();
            }
        }
        #endregion

        #region Update/Render
        public override void update()
        {
            base.update();

            // A disabled element still runs base.update() but ignores input.
            if (!Enabled)
            {
                return;
            }

            if (Focus)
            {
                // Both keys can act in one update; the decrease is applied first.
                if (Group.InputPressed(GameInput.Key.Left))
                {
                    HandleDecrease();
                }
                if (Group.InputPressed(GameInput.Key.Right))
                {
                    HandleIncrease();
                }
            }
        }

        public override void render()
        {
            base.render();

            // The arrows are drawn only while the element has focus.
            if (Focus)
            {
                _arrowLeft.render();
                _arrowRight.render();
            }

            // The slab background is optional. Subclasses that draw their own backing turn it off.
            if (_useBG)
            {
                _bgLeft.render();
                _bgRight.render();

                foreach (var element in _bgFill)
                {
                    element.render();   
                }
            }
            
            foreach (var element in _elements)
            {
                element.render();
            }
        }
        #endregion

        public override void added()
        {
            // Sprites are refreshed when the element is added, in case the value changed while it
            // was off screen. This needs MaxValue to have been set.
            UpdateElements();
            base.added();
        }
    }
}
