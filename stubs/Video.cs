/*
 * Stand-in for Microsoft.Xna.Framework.Media.Video and VideoPlayer, which MonoGame DesktopGL
 * declares but throws NotImplementedException for; there is no video decoder here. The player
 * plays nothing and always reports Stopped, so a cutscene ends at once. Internal, so it takes
 * precedence inside the engine (CS0436) and hides nothing from the game project.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    internal sealed class Video
    {
        Video()
        {
        }
    }

    internal sealed class VideoPlayer : IDisposable
    {
        public float Volume { get; set; }
        public bool IsDisposed { get; private set; }
        public MediaState State { get { return MediaState.Stopped; } }

        public void Play(Video video)
        {
        }

        public void Stop()
        {
        }

        /// <summary>
        /// No frame is ever decoded.
        /// </summary>
        public Texture2D GetTexture()
        {
            return null;
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}
