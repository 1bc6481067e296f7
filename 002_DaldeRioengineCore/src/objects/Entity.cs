/*
 * The base game object that a World updates and renders. An entity has a position, a hitbox
 * (size and offset from its position), a collision type and an optional Mask, and draws through
 * its RenderObject. Its world sets world and calls added/removed when it is added or removed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.mask;
using DaldeRio.engineCore.utils;

namespace DaldeRio.engineCore.objects
{
    public class Entity
    {
        public World world;
        public RenderObject renderObject;

        public bool Visible = true;
        public bool active = true;
        public bool collidable = true;
        /// <summary>
        /// When false the world's update skips this entity; it is still rendered.
        /// </summary>
        public bool updateInWorldUpdate = true;

        public bool flipped;
        public bool flippedVertical;
        public string name;
        public AssetLoader.ContentType ContentType = AssetLoader.ContentType.Default;

        protected float _x;
        protected float _y;
        internal float _layer;
        protected string _type = "";
        protected Mask _mask;
        protected uint _width;
        protected uint _height;

        /// <summary>
        /// Offset of the hitbox's top-left corner from the entity's position.
        /// </summary>
        public int hitboxX;
        public int hitboxY;

        public Entity(float x = 0, float y = 0, Mask mask = null)
        {
            _x = x;
            _y = y;
            renderObject = new RenderObject(this);
            if (mask != null) this.mask = mask;
        }

        public virtual float X { get { return _x; } set { _x = value; } }
        public virtual float Y { get { return _y; } set { _y = value; } }
        public virtual uint Width { get { return _width; } set { _width = value; } }
        public virtual uint Height { get { return _height; } set { _height = value; } }

        /// <summary>
        /// SpriteBatch depth of the entity's RenderObject.
        /// </summary>
        public float layer { get { return _layer; } set { _layer = value; } }

        /// <summary>
        /// Collision type; changing it while in a world moves the entity to the new type's list.
        /// </summary>
        public string type
        {
            get { return _type; }
            set
            {
                if (_type == value) return;
                if (world != null) world.retype(this, _type, value);
                _type = value;
            }
        }

        public Mask mask
        {
            get { return _mask; }
            set
            {
                _mask = value;
                if (value != null) value.assignTo(this);
            }
        }

        public Type getClass { get { return GetType(); } }

        public float halfWidth { get { return Width / 2f; } }
        public float halfHeight { get { return Height / 2f; } }
        public float left { get { return X + hitboxX; } }
        public float top { get { return Y + hitboxY; } }
        public float right { get { return left + Width; } }
        public float bottom { get { return top + Height; } }
        public float centerX { get { return left + halfWidth; } }
        public float centerY { get { return top + halfHeight; } }

        public virtual void update() { }

        public virtual void render()
        {
            renderObject.render();
        }

        /// <summary>
        /// Called by the world after the entity has been added to it.
        /// </summary>
        public virtual void added() { }

        /// <summary>
        /// Called by the world after the entity has been removed from it.
        /// </summary>
        public virtual void removed() { }

        public void setHitbox(int width = 0, int height = 0, int x = 0, int y = 0)
        {
            Width = (uint)width;
            Height = (uint)height;
            hitboxX = x;
            hitboxY = y;
        }

        /// <summary>
        /// Sets the hitbox to a rectangle given in world coordinates.
        /// </summary>
        public void setHitboxTo(Rectangle rect)
        {
            setHitbox(rect.Width, rect.Height, (int)(rect.X - X), (int)(rect.Y - Y));
        }

        /// <summary>
        /// Whether the point (px, py) is inside this entity's hitbox placed at (x, y).
        /// </summary>
        public bool collidePoint(float x, float y, float px, float py)
        {
            x += hitboxX;
            y += hitboxY;
            return px >= x && py >= y && px < x + Width && py < y + Height;
        }

        /// <summary>
        /// Whether this entity's hitbox placed at (x, y) overlaps the rectangle.
        /// </summary>
        public bool collideRect(float x, float y, Rectangle rect)
        {
            x += hitboxX;
            y += hitboxY;
            return x + Width > rect.Left && y + Height > rect.Top && x < rect.Right && y < rect.Bottom;
        }

        /// <summary>
        /// Whether this entity placed at (x, y) overlaps e, through their masks where they have
        /// them, else through their hitboxes.
        /// </summary>
        public bool collideWith(Entity e, float x, float y)
        {
            if (e == this || !collidable || !e.collidable) return false;

            float oldX = _x, oldY = _y;
            _x = x;
            _y = y;
            bool hit;
            if (_mask == null && e._mask == null)
            {
                hit = left < e.right && top < e.bottom && right > e.left && bottom > e.top;
            }
            else
            {
                Mask ownMask = _mask ?? new Hitbox((int)Width, (int)Height, hitboxX, hitboxY) { parent = this };
                Mask otherMask = e._mask ?? new Hitbox((int)e.Width, (int)e.Height, e.hitboxX, e.hitboxY) { parent = e };
                hit = ownMask.collide(otherMask);
            }
            _x = oldX;
            _y = oldY;
            return hit;
        }

        /// <summary>
        /// The first entity of one of the types that this entity overlaps when placed at (x, y).
        /// </summary>
        public Entity collideTypes(List<string> types, float x, float y)
        {
            if (world == null || types == null) return null;
            foreach (string t in types)
            {
                if (t == null || !world.entities.ContainsKey(t)) continue;
                foreach (Entity e in world.entities[t])
                {
                    if (collideWith(e, x, y)) return e;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds to the list every entity of the types that this entity overlaps when placed at (x, y).
        /// </summary>
        public void collideTypesInto(List<string> types, float x, float y, List<Entity> into)
        {
            if (world == null || types == null) return;
            foreach (string t in types)
            {
                if (t == null || !world.entities.ContainsKey(t)) continue;
                foreach (Entity e in world.entities[t])
                {
                    if (collideWith(e, x, y) && !into.Contains(e)) into.Add(e);
                }
            }
        }

        /// <summary>
        /// Moves by (x, y). Where the move would overlap an entity of the given types, the entity
        /// steps one pixel at a time and calls moveCollideX/moveCollideY with what it meets; a
        /// true answer stops the move on that axis, and one on the x axis the y part too, so a
        /// contact is reported once per move. sweep steps even when the end point is clear.
        /// </summary>
        public void moveBy(float x, float y, List<string> solidTypes = null, bool sweep = false)
        {
            if (solidTypes == null || solidTypes.Count == 0)
            {
                X += x;
                Y += y;
                return;
            }
            _moveStopped = false;
            X = moveAxis(X, x, solidTypes, sweep, true);
            if (!_moveStopped) Y = moveAxis(Y, y, solidTypes, sweep, false);
        }

        private bool _moveStopped;

        private float moveAxis(float from, float by, List<string> solidTypes, bool sweep, bool axisX)
        {
            if (by == 0) return from;
            if (!sweep && (axisX ? collideTypes(solidTypes, from + by, Y) : collideTypes(solidTypes, X, from + by)) == null)
                return from + by;

            int sign = Math.Sign(by);
            float remaining = Math.Abs(by);
            while (remaining > 0)
            {
                float step = Math.Min(1, remaining) * sign;
                Entity e = axisX ? collideTypes(solidTypes, from + step, Y) : collideTypes(solidTypes, X, from + step);
                if (e != null && (axisX ? moveCollideX(e) : moveCollideY(e))) { _moveStopped = true; return from; }
                from += step;
                remaining -= 1;
            }
            return from;
        }

        /// <summary>
        /// Called by moveBy when the horizontal move meets e; true stops the move.
        /// </summary>
        public virtual bool moveCollideX(Entity e)
        {
            return true;
        }

        /// <summary>
        /// Called by moveBy when the vertical move meets e; true stops the move.
        /// </summary>
        public virtual bool moveCollideY(Entity e)
        {
            return true;
        }

        /// <summary>
        /// Takes the entity out of its world and drops its graphic.
        /// </summary>
        public virtual void dispose()
        {
            if (world != null) world.remove(this);
            renderObject.useSpriteSheet(null);
        }
    }
}
