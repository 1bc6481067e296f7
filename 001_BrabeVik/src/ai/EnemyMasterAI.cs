/*
 * Coordinates a group of EnemyElementAI pieces around the master's own entity. Update runs the
 * base behavior, then repositions every element whose Slave flag is set. The Element hooks are
 * empty here, ready for subclasses to override.
 */
using Microsoft.Xna.Framework;
using BrabeVik.objects;

namespace BrabeVik.ai
{
    public class EnemyMasterAI : EnemyAI
    {
        protected EnemyElementAI[] _elements;

        public float MasterX { get { return _entity.X; } protected set { } }
        public float MasterY { get { return _entity.Y; } protected set { } }

        public EnemyMasterAI(Color color, Color[] colorRange, EntityBase entity = null) : base(color, colorRange, entity, null)
        {
        }

        public virtual void ElementInitialize(EnemyAI element)
        {

        }

        public virtual void ElementDamage(EnemyAI element)
        {

        }

        public virtual void ElementDestroy(EnemyAI element)
        {

        }

        public virtual void ElementPathComplete(EnemyAI element)
        {

        }

        public override void Update()
        {
            base.Update();

            // _elements must be assigned, with no null entries, before the first Update, or this
            // loop throws.
            foreach(EnemyElementAI element in _elements)
            {
                if (element.Slave) element.UpdateSlave();
            }
        }
    }
}
