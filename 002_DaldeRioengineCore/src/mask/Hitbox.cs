/*
 * Defines a rectangular collision box placed at a pixel offset from its parent and tested against
 * other masks with axis-aligned overlap checks. The constructor stores size and offset and
 * registers the two collision methods in the shared _check table, keyed by the other mask's type.
 * Changing any offset or size property either refreshes the owning list or, for a hitbox on its
 * own, copies its size onto the parent's bounds.
 */
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.core;

namespace DaldeRio.engineCore.mask
{
    public class Hitbox : Mask
    {
        /** @private */
        internal int _width;
        internal int _height;
        internal int _x;
        internal int _y;

        /**
		 * Constructor. Sets the pixel-size and offset of this hitbox.
		 * @param	width		Width of the hitbox.
		 * @param	height		Height of the hitbox.
		 * @param	x			X offset of the hitbox.
		 * @param	y			Y offset of the hitbox.
		 */
        public Hitbox(int width = 1, int height = 1, int x = 0, int y = 0)
        {
            this._width = width;
            this._height = height;
            this._x = x;
            this._y = y;

            Mask.collideDelegate<Mask> d1 = this.collideMask;
            Mask.collideDelegate<Hitbox> d2 = this.collideHitbox;

            // Entries are added only when the type is not yet present, so only the first
            // registration for each type is kept.
            if (!_check.ContainsKey(typeof(Mask)))
                _check.Add(typeof(Mask), d1);
            if (!_check.ContainsKey(typeof(Hitbox)))
                _check.Add(typeof(Hitbox), d2);
        }
        /**
		 * Collides against a Mask.
		 * @param	other		The other Mask to collide against.
		 * @return	Whether the Hitbox collided with the mask.
		 */
        protected override bool collideMask(Mask other) {
            // Treats the other mask as covering its parent's full bounds. The comparisons are
            // strict, so boxes that only touch do not collide: a 10-wide box at X 0 against a
            // parent at X 10 gives 10 > 10, which is false.
            return parent.X + _x + _width > other.parent.X
                && parent.Y + _y + _height > other.parent.Y
                && parent.X + _x < other.parent.X + other.parent.Width
                && parent.Y + _y < other.parent.Y + other.parent.Height;
        }

        /**
		 * Collides against a Hitbox.
		 * @param	other		The other Hitbox to collide against.
		 * @return	Whether the Hitbox collided with the Hitbox.
		 */
        protected virtual bool collideHitbox(Hitbox other) {
            // Same strict overlap test, but the other box is shifted by its own offset and sized
            // by its own width and height rather than by its parent's.
            return parent.X + _x + _width > other.parent.X + other._x
                && parent.Y + _y + _height > other.parent.Y + other._y
                && parent.X + _x < other.parent.X + other._x + other._width
                && parent.Y + _y < other.parent.Y + other._y + other._height;
        }

        // Hitbox information.
        /** X offset of the hitbox, in pixels. */
        public int x
        {
            get 
            {
                return _x;
            }
            set 
            {
                // Returning early on an unchanged value avoids needless list or parent updates.
                if (_x == value)
                    return;

                _x = value;
                if (list != null)
                    list.update();
                else if (parent != null)
                    update();
            }
        }
        /** Y offset of the hitbox, in pixels. */
        public int y
        {
            get
            {
                return _y;
            }
            set
            {
                if (_y == value)
                    return;

                _y = value;
                if (list != null)
                    list.update();
                else if (parent != null)
                    update();
            }
        }
        /** Width of the hitbox, in pixels. */
        public int width
        {
            get
            {
                return _width;
            }
            set
            {
                if (_width == value)
                    return;

                _width = value;
                if (list != null)
                    list.update();
                else if (parent != null)
                    update();
            }
        }
        /** Height of the hitbox, in pixels. */
        public int height
        {
            get
            {
                return _height;
            }
            set
            {
                if (_height == value)
                    return;

                _height = value;
                if (list != null)
                    list.update();
                else if (parent != null)
                    update();
            }
        }
        /** @private Updates the parent's bounds for this Mask. */
        protected override void update()
        {
            if (list != null)
                list.update();
            else if (parent != null)
            {
                // Only the size is copied. The offset is not applied to the parent's bounds.
                parent.Width = (uint)_width;
                parent.Height = (uint)_height;
            }
        }
    }
}
