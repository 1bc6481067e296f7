/*
 * Advances a NumTween by one step per update call rather than by elapsed time, so _target is a
 * count of updates.
 */
using Microsoft.Xna.Framework;

namespace DaldeRio.engineCore.utils.tweens 
{
    public class FrameTween : NumTween 
    {
        public FrameTween(Tween.completeDelegate complete = null, uint type = 0) : base(complete, type) 
        {

        }

        public override void update()
        {
            _time++;
            _t = _time / _target;
            // Easing is applied only strictly between 0 and 1, which leaves both ends exact.
            if (_ease != null && _t > 0 && _t < 1) _t = _ease(_t);
            // On the _target-th update, _t is forced to 1, so value lands exactly on _start plus
            // _range when finish is called.
            if (_time >= _target)
            {
                _t = 1;
                _finish = true;
                finish();
            }
            value = _start + (_range * _t);
        }
    }
}
