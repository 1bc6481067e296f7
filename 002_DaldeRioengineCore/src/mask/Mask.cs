/*
 * Base of the collision masks. A mask belongs to one parent Entity; collide() looks up the
 * handler that the mask registered in _check for the other mask's type (or the other mask's
 * handler for this type) and falls back to collideMask, which tests the two parents' bounds.
 */
using System;
using System.Collections.Generic;
using DaldeRio.engineCore.objects;

namespace DaldeRio.engineCore.mask
{
    public class Mask
    {
        public delegate bool collideDelegate<T>(T other) where T : Mask;

        public Entity parent;
        /// <summary>
        /// The list this mask belongs to, if any; it is told when the mask changes.
        /// </summary>
        public Masklist list;

        /// <summary>
        /// Collision handlers of this mask, keyed by the type of the other mask.
        /// </summary>
        protected Dictionary<Type, Delegate> _check = new Dictionary<Type, Delegate>();

        public Mask()
        {
            collideDelegate<Mask> d = collideMask;
            _check.Add(typeof(Mask), d);
        }

        public bool collide(Mask other)
        {
            Delegate d;
            if (_check.TryGetValue(other.GetType(), out d)) return (bool)d.DynamicInvoke(other);
            if (other._check.TryGetValue(GetType(), out d)) return (bool)d.DynamicInvoke(this);
            return collideMask(other);
        }

        protected virtual bool collideMask(Mask other)
        {
            return collideArea(other.parent.X, other.parent.Y, other.parent.X + other.parent.Width, other.parent.Y + other.parent.Height);
        }

        /// <summary>
        /// Whether this mask covers any of the area (world coordinates); by default the parent's
        /// bounds do.
        /// </summary>
        protected virtual bool collideArea(float left, float top, float right, float bottom)
        {
            return parent.X + parent.Width > left && parent.Y + parent.Height > top && parent.X < right && parent.Y < bottom;
        }

        /// <summary>
        /// A hitbox's own box, tested through collideArea.
        /// </summary>
        protected bool collideHitboxArea(Hitbox other)
        {
            float l = other.parent.X + other._x, t = other.parent.Y + other._y;
            return collideArea(l, t, l + other._width, t + other._height);
        }

        internal void assignTo(Entity e)
        {
            parent = e;
            update();
        }

        /// <summary>
        /// Updates the parent's bounds for this mask.
        /// </summary>
        protected virtual void update() { }
    }

    /// <summary>
    /// Masks that act as one; the parent's bounds cover all of them.
    /// </summary>
    public class Masklist : Mask
    {
        public List<Mask> masks = new List<Mask>();

        protected override bool collideMask(Mask other)
        {
            foreach (Mask m in masks)
                if (m.collide(other)) return true;
            return false;
        }

        public new void update()
        {
            foreach (Mask m in masks) m.parent = parent;
        }
    }
}
