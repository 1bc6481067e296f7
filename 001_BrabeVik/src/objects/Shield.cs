/*
 * Fades the shield sprite: while PlayerStatus.ShieldsDown is set, its gray level and alpha drop to
 * 0 and a transition begins. While ShieldsCharged holds, the value then rises by one each update
 * back to 255.
 */
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.objects;

namespace BrabeVik.objects {
    public class Shield : Entity {

        private byte _currentValue = 255, _lastValue;
        private bool _shieldTransition;

        public Shield() {
            renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("effects/shield", "SHIELD"));
            renderObject.scale.X = 150;
        }

        public override void update() {
            base.update();

            _lastValue = _currentValue;
            
            if (PlayerStatus.ShieldsDown) {
                _currentValue = 0;
                _shieldTransition = true;
            }

            // From 0 it takes 255 updates to reach 255, and one more update clears the transition
            // flag.
            if (PlayerStatus.ShieldsCharged && _shieldTransition) {
                if (_currentValue < 255)
                    _currentValue++;
                else
                    _shieldTransition = false;
            }

            // The color is rebuilt only on frames where the value changed.
            if (_lastValue != _currentValue)
                renderObject.color = new Color(_currentValue, _currentValue, _currentValue, _currentValue);
        }
    }
}
