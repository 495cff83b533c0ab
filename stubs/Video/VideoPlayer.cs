// Stand-in for XNA's VideoPlayer: DesktopGL's own VideoPlayer throws NotImplementedException
// from its constructor. This one plays nothing: its State stays Stopped, it has no texture and
// holds nothing to release.
// It is declared in the game's namespace so VideoMessageBox binds to it before the
// Microsoft.Xna.Framework.Media type.
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace DalvaVo
{
    public class VideoPlayer : IDisposable
    {
        public MediaState State { get { return MediaState.Stopped; } }

        public void Play(Video video) { }

        public void Stop() { }

        public Texture2D GetTexture() { return null; }

        public void Dispose() { }
    }
}
