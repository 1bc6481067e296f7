/*
 * Base of the tweens. tween(...) in a subclass sets _target and calls start(), which hands the
 * tween to the current world (FP.world); the world updates it each frame until it finishes.
 * _time counts elapsed time (GameData.elapsedTime) toward _target, _t is the eased progress
 * from 0 to 1, and at the end finish() calls the complete callback and, by type, stops,
 * starts over or leaves the world.
 */
using DaldeRio.engineCore.core;

namespace DaldeRio.engineCore.utils.tweens
{
    public class Tween
    {
        public delegate void completeDelegate();
        public delegate float easeDelegate(float t);

        /// <summary>Stops at the end and stays with its world.</summary>
        public const uint PERSIST = 0;
        /// <summary>Starts over at the end.</summary>
        public const uint LOOPING = 1;
        /// <summary>Leaves its world at the end.</summary>
        public const uint ONESHOT = 2;

        public bool active;
        public completeDelegate complete;

        protected uint _type;
        protected easeDelegate _ease;
        protected float _t;
        protected float _time;
        protected float _target;
        protected bool _finish;
        internal World _world;

        public Tween(float duration, uint type = PERSIST, completeDelegate complete = null, easeDelegate ease = null)
        {
            _target = duration;
            _type = type;
            this.complete = complete;
            _ease = ease;
        }

        /// <summary>
        /// Progress of the tween, from 0 to 1 (eased).
        /// </summary>
        public float percent { get { return _t; } }

        public virtual void update()
        {
            _time += (float)GameData.elapsedTime;
            _t = _target > 0 ? _time / _target : 1;
            if (_ease != null && _t > 0 && _t < 1) _t = _ease(_t);
            if (_time >= _target)
            {
                _t = 1;
                _finish = true;
                finish();
            }
        }

        public void start()
        {
            _time = 0;
            _t = 0;
            _finish = false;
            active = true;
            if (_world == null && FP.world != null) FP.world.addTween(this);
        }

        public void finish()
        {
            _finish = false;
            switch (_type)
            {
                case LOOPING:
                    _time = 0;
                    break;
                case ONESHOT:
                    active = false;
                    if (_world != null) _world.removeTween(this);
                    break;
                default:
                    active = false;
                    break;
            }
            if (complete != null) complete();
        }
    }
}
