/*
 * Runs one enemy piece that belongs to an EnemyMasterAI; the constructor requires that master and
 * throws if it is null. While Slave is false, Update moves the entity along its own path. While
 * Slave is true, Update does nothing, and the master's Update calls UpdateSlave to pin the entity
 * to the master's position plus OffsetX and OffsetY. Initialize, Damage, Destroy and PathComplete
 * each run the base behavior first, then report this element to the master.
 */
using System;
using Microsoft.Xna.Framework;
using BrabeVik.objects;

namespace BrabeVik.ai
{
    public class EnemyElementAI : EnemyAI
    {
        protected EnemyMasterAI _master;
        protected float _offsetX, _offsetY;
        protected bool _slave;

        public float OffsetX { get { return _offsetX; } protected set { _offsetX = value; } }
        public float OffsetY { get { return _offsetY; } protected set { _offsetY = value; } }
        /// <summary>
        /// The master checks this property; Update and UpdateSlave read its field _slave, and the
        /// offsets' fields _offsetX and _offsetY.
        /// </summary>
        public bool Slave { get { return _slave; } set { _slave = value; } }


        public EnemyElementAI(EnemyMasterAI master, Color colorState, Color[] colorRange, EntityBase entity = null) : base(colorState, colorRange, entity, null)
        {
            if (master == null) throw new Exception("Error: Element Master cannot be null");
            _master = master;
        }

        public override void Update()
        {
            if (_entity == null) return;
            if (_path != null && !_slave)
            {
                _path.Update(_entity, Velocity);
            }
        }

        public void UpdateSlave()
        {
            // Example: a master at (100, 50) with offsets (-20, 0) puts the entity at (80, 50) on
            // this call.
            _entity.X = _master.MasterX + _offsetX;
            _entity.Y = _master.MasterY + _offsetY;
        }

        protected override void Initialize()
        {
            base.Initialize();
            if (_master != null) _master.ElementInitialize(this);
        }

        protected override void Damage()
        {
            base.Damage();
            if (_master != null) _master.ElementDamage(this);
        }

        protected override void Destroy()
        {
            base.Destroy();
            if (_master != null) _master.ElementDestroy(this);
        }

        public override void PathComplete(object sender, EventArgs e)
        {
            base.PathComplete(sender, e);
            if (_master != null) _master.ElementPathComplete(this);
        }
    }
}
