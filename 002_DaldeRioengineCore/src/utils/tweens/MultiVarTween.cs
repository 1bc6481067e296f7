/*
 * Animates several float properties of one object together, looking them up by name through
 * reflection. tween records each valid property's start value and its distance to the target, then
 * starts the base tween. Each update writes start plus distance times the base class's _t into
 * every property. All properties share one duration, so they begin and finish together.
 */
using System.Collections.Generic;
using System.Reflection;



namespace DaldeRio.engineCore.utils.tweens
{
    /// <summary>
    /// Modified from the Tween class for
    /// multiple float variables
    /// Usage:
    ///  newTween(new MultiVarTween(onComplete, TWEEN_TYPE),
    ///     objectToCall,
    ///     new List<String>{
    ///         "X",
    ///         "Y"
    ///     },
    ///     new List<float>{
    ///         400,
    ///         577
    ///     },
    ///     1);
    /// Notes:
    /// Duration is shared with all the variables, so they will
    /// change at the same time.
    /// </summary>
    public class MultiVarTween : Tween
    {
        /// @private
        private object _object;
        /// <summary>
        /// _start, _range and pInfo are filled in the same step, so index i refers to the same
        /// property in all three lists.
        /// </summary>
        private System.Type _type;
        private List<PropertyInfo> pInfo;
        private List<float> _start = new List<float>();
        private List<float> _range = new List<float>();
        private List<string> _property;


        /// <summary>
        /// Tweens numeric public properties of an Object. Shorthand for rapidly setting the object's properties.
        /// </summary>
        /// <param name="complete">Optional completion callback.</param>
        /// <param name="type">Tween type.</param>
        public MultiVarTween(completeDelegate complete = null, uint type = 0)
            : base(0, type, complete)
        {

        }

        /// <summary>
        /// Tweens an Object's numeric properties.
        /// </summary>
        /// <param name="o">The object to tween.</param>
        /// <param name="p">An objet map of numeric properties and the values they should tween to.</param>
        /// <param name="to">A list of destination values for the properties to tween to.</param>
        /// <param name="duration">Duration of the tween.</param>
        /// <param name="ease">Optional easer function.</param>
        public void tween(object o, List<string> p, List<float> to, float duration, easeDelegate ease = null)
        {
            // Name and target lists of different lengths abort before any state changes, so the
            // tween is not started.
            if (p.Count != to.Count)
            {
                return;
            }

            _object = o;
            _type = o.GetType();
            _ease = ease;

            int i;
            int n = p.Count;
            pInfo = new List<PropertyInfo>();
            _start.Clear();
            _range.Clear();

            for (i = 0; i < n; i++)
            {
                // Get the PropertyInfo Object:
                PropertyInfo incomingInfo = _type.GetProperty(p[i]);

                // Ensure the property exists, is both readable and writeable, and is a numeric type:
                if (incomingInfo != null && incomingInfo.CanWrite && incomingInfo.CanRead && incomingInfo.PropertyType == typeof(float))
                {
                    // Names that don't resolve to a public, readable and writable float property
                    // are skipped without error, and their target values are dropped with them.
                    float startValue = (float)incomingInfo.GetValue(o, null);
                    _start.Add(startValue);
                    // E.g. X at 100 tweened to 400 gives a range of 300.
                    _range.Add(to[i] - startValue);
                    _target = duration;


                    pInfo.Add(incomingInfo);
                }
            }

            // Stop if no public numeric properties were found.
            if (pInfo.Count == 0)
            {
                // With nothing to animate, start is not called.
                return;
            }

            start();
        }

        public override void update()
        {
            base.update();

            // With _t at 0.5, the example X becomes 100 + 300 * 0.5 = 250. The loop runs backward,
            // but each property is set on its own, so the order has no effect.
            int i = pInfo.Count;
            while ( (i--) > 0 )
                pInfo[i].SetValue(_object, _start[i] + _range[i] * _t, null);
        }
    }
}
