/*
 * Plays XACT sound effects, narration and background music through static state shared by the
 * whole game. Initialize loads the audio engine and the sfx and music banks; if any step fails,
 * audioAvailable goes false and later calls return early or yield null. The narration banks are
 * loaded apart from them, so that without those only narrations stay silent. Effects are kept in a
 * list, and stopped ones are queued for removal in Update, which also moves the listener point
 * with the camera. Volume setters clamp to 0..1, apply the value to the XACT categories and store
 * it in the game data.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using DaldeRio.engineCore;
using System.Collections.Generic;
using DaldeRio.engineCore.core;
using DaldeRio.editor;




namespace DaldeRio.engineCore.sound
{
    /// <summary>
    /// Handles XACT sounds and music.
    /// </summary>
    public class SoundManager
    {
        public const int MAX_SOUNDS = 1;
        public const float MAX_DISTANCE = 2048;

        public static AudioListener listener;
        private static AudioEngine _audioEngine; //Main audio engine
        private static WaveBank sfxWaveBank, //Wave bank for sfx
                                narrWaveBank, //Wave bank for narrations
                                musicWaveBank; //Wave bank for music
        private static SoundBank sfxBank, //Soundbank for sfx
                                narrBank, //Soundbank for narrations
                                musicBank; //Soundbank for music

        /// <summary>
        /// stopSound only queues into _toDelete, and removal from _sounds waits for Update, so
        /// stopAll never shrinks the list it is walking.
        /// </summary>
        private static List<PositionalSound> _sounds = null; //list of sounds currently being played
        private static List<PositionalSound> _toDelete = null; //list of sounds that should be deleted
        private static Cue _bgm; //Currently played bgm
        private static string _currentBGM = ""; //currently played bgm, for comparison checks

        /// <summary>
        /// backupMUSICVOL holds the music volume from before fadeOutBGM, and the faded flag stops a
        /// second fade from overwriting it.
        /// </summary>
        private static float _sfxVol = 0.85f, _bgmVol = 0.85f, backupMUSICVOL = 0.0f;
        private static bool faded = false;
        private static bool audioAvailable = false;

        //The listener's hears, as a Vector2 for distance calc
        public static Vector2 listenerPoint = new Vector2(0, 0);
        protected static float distCalc = 0f;
        protected static Vector2 distVec = new Vector2();

        private static AudioCategory SFX;
        private static AudioCategory MUSIC;

        public static float sfxVol
        {
            get
            {
                return _sfxVol;
            }
            set
            {
                // The value is clamped first, so 1.3 becomes 1 and -0.2 becomes 0; the XACT call
                // is wrapped so that a failure still lets the value be saved.
                _sfxVol = MathHelper.Clamp(value, 0f, 1f);

                //Audio was found
                try
                {
                    if (audioAvailable)
                        SFX.SetVolume(_sfxVol);
                }
                catch (Exception)
                {
                    //never mind
                }


                // The key matches SaveData's SoundVolume field name, and the value is stored even
                // when audio is unavailable.
                GameData.SetData(GameData.SOUND_VOLUME, _sfxVol);
            }
        }

        public static float bgmVol
        {
            get { return _bgmVol; }
            set
            {
                _bgmVol = MathHelper.Clamp(value, 0f, 1f);

                //Audio was found
                try
                {
                    if (audioAvailable)
                        MUSIC.SetVolume(_bgmVol);
                }
                catch (Exception)
                {
                    //never mind
                }

                // Stored under SaveData's MusicVolume field name, as with sfxVol.
                GameData.SetData(GameData.MUSIC_VOLUME, _bgmVol);
            }
        }

        /// <summary>
        /// Currently playing bgm
        /// </summary>
        public static string currentBGM
        {
            get { return _currentBGM; }
            protected set { _currentBGM = value; }
        }

        /// <summary>
        /// Initialize the sound manager
        /// </summary>
        public static void Initialize()
        {
            _sounds = new List<PositionalSound>();
            _toDelete = new List<PositionalSound>();
            listener = new AudioListener();
            // Set before loading, so a failure in the try block can switch it back off.
            audioAvailable = true;

            //Try to get the audio bank
            //If not found, than audio won't be played
            try
            {
                _audioEngine = new AudioEngine(@"Content\xact\sounds.xgs");
                sfxWaveBank = new WaveBank(_audioEngine, @"Content\xact\sfx.xwb");
                sfxBank = new SoundBank(_audioEngine, @"Content\xact\sfx.xsb");
                musicWaveBank = new WaveBank(_audioEngine, @"Content\xact\music.xwb");
                musicBank = new SoundBank(_audioEngine, @"Content\xact\music.xsb");
                try
                {
                    narrWaveBank = new WaveBank(_audioEngine, @"Content\xact\narration.xwb");
                    narrBank = new SoundBank(_audioEngine, @"Content\xact\narration.xsb");
                }
                catch
                {
                    narrBank = null;
                }

                // The sfx volume acts on the "Default" category and the music volume on the
                // "Music" category.
                SFX = _audioEngine.GetCategory("Default");
                MUSIC = _audioEngine.GetCategory("Music");
            }
            catch
            {
                audioAvailable = false;
            }
        }

        /// <summary>
        /// Somewhat useless, but get a sound by id
        /// </summary>
        /// <param name="id">The id of the sound</param>
        public static PositionalSound getSound(int id)
        {
            if (!audioAvailable) return null;
            // id is an index into the tracked effects, whose positions shift as Update removes
            // sounds.
            return _sounds[id];
        }

        /// <summary>
        /// Play a positional sound
        /// </summary>
        /// <param name="name">Name of the sound in the cue bank</param>
        /// <param name="x">X position of the sound</param>
        /// <param name="y">Y position of the sound</param>
        public static PositionalSound playSound(string name, int x, int y)
        {
            // E.g. with the listener at (640, 360), a sound at (2700, 360) is 2060 away, beyond
            // MAX_DISTANCE of 2048, so nothing plays and null is returned.
            if(isInSoundDistance(x, y) && audioAvailable)
            {
                _sounds.Add(new PositionalSound(name, x, y, sfxBank, true));
                _sounds[_sounds.Count - 1].Play();

                return _sounds[_sounds.Count - 1];
            }

            return null;
        }

        /// <summary>
        /// Play a sound at the origin
        /// </summary>
        /// <param name="name">Name of the sound in the cue bank</param>
        public static PositionalSound playSound(string name)
        {
            if (!audioAvailable)
                return null;

            // Sounds at the origin skip the distance check and are tracked like positional ones.
            _sounds.Add(new PositionalSound(name, 0, 0, sfxBank));
            _sounds[_sounds.Count - 1].Play();

            return _sounds[_sounds.Count - 1];
        }

        /// <summary>
        /// Play a narration cue
        /// </summary>
        /// <param name="name">Name of the cue in the narration bank</param>
        public static Cue playNarration(string name)
        {
            if (!audioAvailable)
                return null;

            Cue cue;
            try
            {
                // A failed lookup is caught and treated as no cue, so callers must handle a null
                // return.
                cue = narrBank.GetCue(name);
            }
            catch
            {
                cue = null;
            }

            //Have the cue in place
            if (cue != null)
            {
                // The volume is given in decibels from the sfx volume: at 0.85 that is (1 - 0.85)
                // * -96 = -14.4.
                cue.SetVariable("Volume", getDecibelFromPercentage(sfxVol));
                cue.Play();
            }

            // The cue is not added to _sounds, so stopAll and Update leave it alone.
            return cue;
        }

        /// <summary>
        /// Stop all sounds
        /// </summary>
        public static void stopAll()
        {
            if (!audioAvailable)
                return;

            //Stop all the sounds
            for (int i = _sounds.Count; (i--) > 0; )
            {
                // The loop runs backward and rechecks the bound; stopSound only queues, so the
                // list keeps its length during the loop.
                if(i < _sounds.Count && _sounds[i] != null)
                    stopSound(_sounds[i]);
            }
        }

        /// <summary>
        /// Stop a sound
        /// </summary>
        /// <param name="sound">The sound to stop</param>
        public static void stopSound(PositionalSound sound)
        {
            if (!audioAvailable)
                return;

            if (sound == null) return;

            //Stop the sound
            sound.Stop();
            // The sound leaves _sounds at the next Update; one stopped twice before then is queued
            // twice.
            _toDelete.Add(sound);
        }

        /// <summary>
        /// Stop a sound, but based off the distance of the listener from it
        /// </summary>
        /// <param name="sound">The sound to check</param>
        /// <returns>True if the sound was stopped</returns>
        public static bool distKillSound(PositionalSound sound)
        {
            if (!audioAvailable)
                return false;

            bool retVal = false;

            //We need to remove the sound
            if(!isInSoundDistance(sound.X, sound.Y))
            {
                //Remove it
                stopSound(sound);
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Checks if the sound is close enough to be heard
        /// </summary>
        /// <param name="X">X dist</param>
        /// <param name="Y">Y dist</param>
        /// <returns>Returns if the sound can be hear by the listener at its position</returns>
        public static bool isInSoundDistance(float X, float Y)
        {
            distVec.X = X;
            distVec.Y = Y;
            distCalc = Vector2.Distance(distVec, listenerPoint);

            // The test is strictly less than, so a sound exactly 2048 away counts as out of range.
            return (distCalc < MAX_DISTANCE);
        }

        /// <summary>
        /// Play new bgm or resume the current one.
        /// </summary>
        public static void playBGM(string name = "")
        {
            //Audio unavailable
            if (!audioAvailable)
                return;

            //Use the current one, if no name given
            if (name == "")
            {
                // With no name given and nothing played before, there is nothing to resume.
                if (_currentBGM == "")
                    return;

                name = _currentBGM;
            }

            //Play the selected bgm
            if (name != _currentBGM || (_bgm != null && !_bgm.IsPlaying))
            {
                // A new cue is fetched only when the name changes or the current cue has stopped;
                // asking for the track already playing does nothing.
                _currentBGM = name;

                //Stop the current BGM
                stopBGM();

                //Use the inputed one
                try
                {
                    _bgm = musicBank.GetCue(_currentBGM);
                }
                catch
                {
                    System.Console.WriteLine("BGM CUE NOT FOUND: " + _currentBGM);
                    _bgm = null;
                }

                //set volume and play it, if exists
                bgmVol = _bgmVol;
                // Reassigning bgmVol just before this reapplies the music category volume and
                // stores it again before the new cue starts.
                if (_bgm != null) _bgm.Play();

            }

        }

        public static void fadeOutBGM()
        {
            //already faded
            if (!audioAvailable || faded)
                return;

            //new one
            faded = true;
            backupMUSICVOL = bgmVol;
            // E.g. a volume of 0.8 drops to 0.6 and fadeInBGM restores 0.8; the stored music
            // volume is also 0.6 while faded.
            bgmVol *= 0.75f;
            System.Console.WriteLine("FADE OUT CURRENT BGM");
        }

        public static void fadeInBGM()
        {
            //not faded
            if (!audioAvailable || !faded)
                return;

            faded = false;
            bgmVol = backupMUSICVOL;
            System.Console.WriteLine("FADE IN CURRENT BGM");
        }

        /// <summary>
        /// Stop currently played bgm.
        /// </summary>
        public static void stopBGM()
        {
            if (!audioAvailable)
                return;

            // The cue stops at once, but _bgm and _currentBGM are kept, so playBGM() with no name
            // restarts the same track.
            if (_bgm != null)
                _bgm.Stop(AudioStopOptions.Immediate);
        }

        /// <summary>
        /// Update the sound manager
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            //No sound manager
            if (_audioEngine == null || !audioAvailable)
                return;

            //Sets the listeners position to the middle of the point
            listenerPoint.X = DaldeRio.engineCore.core.FP.camera.X + GameData.halfBufferWidth;
            // With the camera at (0, 0) the listener sits at (640, 360), the point playSound and
            // distKillSound measure distances from.
            listenerPoint.Y = DaldeRio.engineCore.core.FP.camera.Y + GameData.halfBufferHeight;

            //Update the engine
            _audioEngine.Update();

            // Walking backward lets RemoveAt drop null entries without skipping the entry after
            // them.
            int i = _sounds.Count;
            while ( (i--) > 0 )
            {
                if (_sounds[i] != null)
                {
                    _sounds[i].Update(gameTime);
                }
                else
                {
                    _sounds.RemoveAt(i);
                }
            }

            // Queued sounds are stopped again and taken out of _sounds, then the queue is emptied.
            i = _toDelete.Count;
            while ( (i--) > 0 )
            {
                if (_toDelete[i] != null)
                {
                    _toDelete[i].Stop();
                    _sounds.Remove(_toDelete[i]);
                }
            }

            
            //Clear the list of sounds to delete
            _toDelete.Clear();
        }

        /// <summary>
        /// Change the 'percetage' of the m_ceiling to its relative
        /// millaudio level (m Bel).
        /// </summary>
        /// <param name="currVal">The percentage as a float, 0 to 1</param>
        public static float getDecibelFromPercentage(float currVal)
        {
            // A linear mapping: 1 gives 0 dB, 0.5 gives -48 and 0 gives -96.
            return (1f - currVal) * -96f; 
        }

        /// <summary>
        /// Converts the sfx volume, reduced by the given amount, to its decibel level
        /// </summary>
        /// <param name="currVal">The volume percentage [0, 1]</param>
        public static float getConvert(float currVal)
        {
            // The absolute value of currVal is subtracted from the sfx volume first, e.g. 0.85 -
            // 0.25 = 0.6, which gives -38.4.
            return getDecibelFromPercentage(_sfxVol - Math.Abs(currVal));
        }
    }
}
