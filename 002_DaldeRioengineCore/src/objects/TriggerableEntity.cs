/*
 * Base for entities that something else switches: each trigger flips a boolean state that
 * subclasses can read or override.
 */
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.mask;

namespace DaldeRio.engineCore.objects
{
    public class TriggerableEntity: Entity
    {
        protected bool _outsideTrigger=false;
        public virtual bool outsideTrigger { get { return _outsideTrigger; } set { _outsideTrigger = value; } }
        protected bool _triggerValue=true;
        public virtual bool triggerValue { get { return _triggerValue; } set { _triggerValue = value; } }
        
        public TriggerableEntity(float xVal, float yVal) : base(xVal, yVal, null) { }

        //_triggerValue is set to true by default
        public virtual void triggered(Entity paramObj=null)
        {
            // Each call toggles the field directly, so two triggers in a row put it back where it
            // was; paramObj is not used here.
            _triggerValue = !_triggerValue;
        }
    }
}
