/*
 * Interpolates one float from a start value to an end value over a duration, driven by the base
 * Tween's progress.
 */
namespace DaldeRio.engineCore.utils.tweens
{
    public class NumTween : Tween
    {
        public float value;

        protected float _start;
        protected float _range;

        public NumTween(completeDelegate complete = null, uint type = 0)
            : base(0, type, complete)
        {
        }

        public void tween(float fromValue, float toValue, float duration, easeDelegate ease = null)
        {
            _start = value = fromValue;
            _range = toValue - value;
            _target = duration;
            _ease = ease;
            start();
        }

        public override void update()
        {
            base.update();
            // This runs after base.update so _t is this frame's progress: _t of 0.5 from 10 to 30
            // gives 20.
            value = _start + _range * _t;
        }
    }
}
