// Stand-in for Xamarin's OpenTK.Platform.Android.AndroidGraphicsMode (the EGL configuration asked for).
using OpenTK.Graphics;

namespace OpenTK.Platform.Android
{
    public class AndroidGraphicsMode
    {
        public AndroidGraphicsMode(ColorFormat color, int depth, int stencil, int samples, int buffers, bool stereo)
        {
            ColorFormat = color;
            Depth = depth;
            Stencil = stencil;
            Samples = samples;
            Buffers = buffers;
            Stereo = stereo;
        }

        public ColorFormat ColorFormat { get; private set; }

        public int Depth { get; private set; }

        public int Stencil { get; private set; }

        public int Samples { get; private set; }

        public int Buffers { get; private set; }

        public bool Stereo { get; private set; }
    }
}
