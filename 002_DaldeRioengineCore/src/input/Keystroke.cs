/*
 * The state of one key or button: check is whether it is held (set by GameInput each frame),
 * pressed whether it went down on the frame of the last check.
 */
namespace DaldeRio.engineCore.input
{
    public class Keystroke
    {
        private bool _check;

        public bool pressed { get; private set; }

        public bool check
        {
            get { return _check; }
            set
            {
                pressed = value && !_check;
                _check = value;
            }
        }
    }
}
