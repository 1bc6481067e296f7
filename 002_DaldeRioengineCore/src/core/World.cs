/*
 * A list of entities that the engine updates and renders while the world is active. add, remove
 * and recycle are deferred: they are applied by updateLists (run by preUpdate at the start of
 * each frame), which sets each entity's world and calls its added/removed. Entities are also kept
 * by collision type in entities. create takes an entity of a type from the recycled pool, or
 * makes one, and recycle returns it to the pool once it is removed.
 */
using System;
using System.Collections.Generic;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.utils.tweens;

namespace DaldeRio.engineCore.core
{
    public class World
    {
        public bool active = true;

        /// <summary>
        /// The entities in the world by collision type.
        /// </summary>
        public Dictionary<string, List<Entity>> entities = new Dictionary<string, List<Entity>>();

        protected List<Entity> _members = new List<Entity>();
        protected List<Entity> _add = new List<Entity>();
        protected List<Entity> _remove = new List<Entity>();
        protected HashSet<Entity> _recycle = new HashSet<Entity>();
        protected Dictionary<Type, Stack<Entity>> _recycled = new Dictionary<Type, Stack<Entity>>();
        protected List<Tween> _tweens = new List<Tween>();

        public uint count { get { return (uint)_members.Count; } }

        /// <summary>
        /// Called when the world becomes active.
        /// </summary>
        public virtual void begin() { }

        /// <summary>
        /// Called when the world stops being active.
        /// </summary>
        public virtual void end() { }

        /// <summary>
        /// Applies the adds and removes made since the last frame.
        /// </summary>
        public virtual void preUpdate()
        {
            FP.world = this;
            updateLists();
        }

        /// <summary>
        /// Updates the world's tweens and its active entities.
        /// </summary>
        public virtual void update()
        {
            FP.world = this;
            foreach (Tween t in _tweens.ToArray())
            {
                if (t.active) t.update();
            }
            foreach (Entity e in _members.ToArray())
            {
                if (e.world == this && e.active && e.updateInWorldUpdate) e.update();
            }
        }

        /// <summary>
        /// Renders the visible entities.
        /// </summary>
        public virtual void render()
        {
            foreach (Entity e in _members.ToArray())
            {
                if (e.Visible) e.render();
            }
        }

        public void add(Entity e)
        {
            if (e == null) return;
            _remove.Remove(e);
            _recycle.Remove(e);
            if (e.world != this && !_add.Contains(e)) _add.Add(e);
        }

        public void remove(Entity e)
        {
            if (e == null) return;
            if (_add.Remove(e)) return;
            if (e.world == this && !_remove.Contains(e)) _remove.Add(e);
        }

        public void removeAll()
        {
            _add.Clear();
            foreach (Entity e in _members) remove(e);
        }

        /// <summary>
        /// Removes the entity and keeps it for create to hand out again.
        /// </summary>
        public void recycle(Entity e)
        {
            if (e == null) return;
            if (_add.Remove(e) || e.world != this)
            {
                pool(e);
                return;
            }
            remove(e);
            _recycle.Add(e);
        }

        /// <summary>
        /// An entity of the type, from the recycled pool or new (by its parameterless constructor).
        /// </summary>
        public Entity create(Type type, bool addToWorld = true)
        {
            Stack<Entity> pooled;
            Entity e = _recycled.TryGetValue(type, out pooled) && pooled.Count > 0 ? pooled.Pop() : (Entity)Activator.CreateInstance(type);
            if (addToWorld) add(e);
            return e;
        }

        public void updateLists()
        {
            if (_remove.Count > 0)
            {
                Entity[] removing = _remove.ToArray();
                _remove.Clear();
                foreach (Entity e in removing)
                {
                    _members.Remove(e);
                    List<Entity> typed;
                    if (entities.TryGetValue(e.type ?? "", out typed)) typed.Remove(e);
                    e.removed();
                    e.world = null;
                    if (_recycle.Remove(e)) pool(e);
                }
            }
            if (_add.Count > 0)
            {
                Entity[] adding = _add.ToArray();
                _add.Clear();
                foreach (Entity e in adding)
                {
                    if (e.world != null && e.world != this)
                    {
                        e.world.remove(e);
                        e.world.updateLists();
                    }
                    _members.Add(e);
                    typeList(e.type).Add(e);
                    e.world = this;
                    e.added();
                }
            }
        }

        /// <summary>
        /// Moves an entity of this world from one type list to another.
        /// </summary>
        internal void retype(Entity e, string from, string to)
        {
            if (!_members.Contains(e)) return;
            List<Entity> typed;
            if (entities.TryGetValue(from ?? "", out typed)) typed.Remove(e);
            typeList(to).Add(e);
        }

        private List<Entity> typeList(string type)
        {
            List<Entity> typed;
            if (!entities.TryGetValue(type ?? "", out typed))
            {
                typed = new List<Entity>();
                entities[type ?? ""] = typed;
            }
            return typed;
        }

        private void pool(Entity e)
        {
            Stack<Entity> pooled;
            if (!_recycled.TryGetValue(e.GetType(), out pooled))
            {
                pooled = new Stack<Entity>();
                _recycled[e.GetType()] = pooled;
            }
            if (!pooled.Contains(e)) pooled.Push(e);
        }

        /// <summary>
        /// The entity of the type nearest to the point, or null. useHitboxes measures to the
        /// hitbox's edge, else to the entity's position.
        /// </summary>
        public Entity nearestToPoint(string type, float x, float y, bool useHitboxes = false)
        {
            List<Entity> typed;
            if (type == null || !entities.TryGetValue(type, out typed)) return null;
            Entity nearest = null;
            float nearDist = float.MaxValue;
            foreach (Entity e in typed)
            {
                float dist = useHitboxes ? FP.distanceRectPoint(x, y, e.left, e.top, e.Width, e.Height) : FP.distance(e.X, e.Y, x, y);
                if (dist < nearDist)
                {
                    nearDist = dist;
                    nearest = e;
                }
            }
            return nearest;
        }

        /// <summary>
        /// Removes every entity at once and empties the recycled pool and the tweens.
        /// </summary>
        public void CLEARALL()
        {
            removeAll();
            updateLists();
            _recycled.Clear();
            clearTweens();
        }

        internal void addTween(Tween t)
        {
            t._world = this;
            _tweens.Add(t);
        }

        internal void removeTween(Tween t)
        {
            t._world = null;
            _tweens.Remove(t);
        }

        public void clearTweens()
        {
            foreach (Tween t in _tweens) t._world = null;
            _tweens.Clear();
        }
    }
}
