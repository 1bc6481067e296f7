/*
 * An entity that plays a positional sound from the moment it is added to the world until it is
 * removed. On each update it moves the sound to its own position. The sound ID must be set before
 * the entity is added, because the sound is started only in added.
 */
using System;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.utils;
using Microsoft.Xna.Framework;

namespace DaldeRio.engineCore.objects
{
    public class SoundEmitter : Entity
    {
        private PositionalSound _emitSound;
        private string _soundID;

        public string soundID
        {
            get { return _soundID; }
            set { 
                // Setting the ID does not restart a sound that is already playing. The new ID
                // takes effect the next time loadSound runs.
                _soundID = value;
                Console.WriteLine("SOUNDID SET : " + value);
            }
        } 

        public SoundEmitter(float newX, float newY)
            : base(newX, newY)
        {
            Console.WriteLine("NEW EMITTER : " + newX + ", " + newY);
        }

        public override void added()
        {
            this.loadSound();
            base.added();
        }
        public override void removed()
        {
            // Stops the sound before dropping the reference, so removal never leaves a sound
            // running that no emitter tracks.
            if (_emitSound != null)
            {
                SoundManager.stopSound(_emitSound);
            }
            _emitSound = null;
            base.removed();
        }

        public void setSize(float newW, float newH)
        {
        }

        private void loadSound()
        {
            // Any earlier sound is stopped first, so an emitter never has more than one sound
            // running at a time.
            if (_emitSound != null)
            {
                SoundManager.stopSound(_emitSound);
            }
            // The starting position is truncated to whole pixels. Later updates pass the exact
            // float position.
            _emitSound = SoundManager.playSound(_soundID, (int)this.X, (int)this.Y);
        }

        public override void update()
        {
            if (_emitSound != null)
            {
                _emitSound.SetPosition(X, Y);
            }
            base.update();
        }
    }
}
