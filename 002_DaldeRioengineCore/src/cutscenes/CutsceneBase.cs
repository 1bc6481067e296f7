/*
 * Plays a video as a game entity. Construction loads the video and starts it at once, pausing the
 * engine and stopping other sound, shake and flash. update watches the player and calls VideoEnd
 * when playback stops; VideoEnd unpauses the engine, restarts background music and disposes the
 * player. Until then, render copies the current video frame into the entity's render object each
 * frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;

using DaldeRio.engineCore;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.utils;

namespace DaldeRio.engineCore.cutscenes
{
    public class CutsceneBase : Entity
    {
        private Video _video;
        private string _path = "";
        private VideoPlayer _videoPlayer;
        private float _volume = 1f;
        private bool _killMusic;
        private bool _playing = false;
        /// <summary>
	    /// Indicates the video is still playing.
	    /// </summary>
        public bool Playing { get { return _playing; } }
        protected bool _endLevel = false;

        private bool _showSkipWarning = true;

        public CutsceneBase(string cutscenePath, bool endLevel = false, bool killMusic = false, bool skipWarning = true)
        {
            _path = cutscenePath;
            _endLevel = endLevel;
            _killMusic = killMusic;
            _showSkipWarning = skipWarning;
            Initialize(_path);
            
        }

        public void Initialize(string path)
        {
            // Video volume is half the current music volume; for example, 0.8 gives 0.4.
            _volume = SoundManager.bgmVol * 0.5f;
            _video = AssetLoader.Load<Video>(path);
            // A path that fails to load is retried under the cutscenes folder.
            if (_video == null) 
            {
                _video = AssetLoader.Load<Video>("cutscenes/" + path);
            }
            _videoPlayer = new VideoPlayer();
            _videoPlayer.Volume = _volume;

            VideoStart();
        }

        /// <summary>
        /// Playing turns true only when a video loaded, so owners that wait on Playing go on at
        /// once when the video is missing.
        /// </summary>
        public void VideoStart()
        {
            EngineCore.CurrentCutscene = this;
            GameData.engine.paused = true;
            if (_killMusic) {
                SoundManager.stopBGM();
            }
            SoundManager.stopAll();
            Utils.quake.stop();
            Utils.flash.stop();
            // Start to play the video.
            if (_video != null)
            {
                _videoPlayer.Play(_video);
                _playing = true;
            }
        }

        public void VideoEnd()
        {   
            _playing = false;
            EngineCore.CurrentCutscene = null;
            GameData.engine.paused = false;
            
            SoundManager.playBGM("");

            // Stop and Dispose run only once. Repeat calls still reset the flags and the music.
            if (_videoPlayer.IsDisposed) { return; }
            _videoPlayer.Stop();
            _videoPlayer.Dispose();
        }

        public override void update()
        {
            base.update();
            // After VideoEnd, the disposed player makes update a no-op.
            if (_videoPlayer.IsDisposed) { return; }
            // If the video has finished or this player was destroyed then
            // kill the video playback.
            if (_videoPlayer.State == MediaState.Stopped)
            {
                VideoEnd();
            }
        }

        public override void render()
        {
            // This is due to a rare occasion of the game crashing on missing video file
            if (_video == null || _videoPlayer == null || _videoPlayer.IsDisposed) {return;}
            // Play the video onto the background
            renderObject.useStill(_videoPlayer.GetTexture());
            base.render();
        }
    }
}
