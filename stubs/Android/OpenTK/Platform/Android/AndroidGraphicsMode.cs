// Stand-in for Xamarin's OpenTK.Platform.Android.AndroidGraphicsMode (the EGL configuration asked for).
// The host draws nothing, so the mode's values are not kept.
using OpenTK.Graphics;

namespace OpenTK.Platform.Android
{
    public class AndroidGraphicsMode
    {
        public AndroidGraphicsMode(ColorFormat color, int depth, int stencil, int samples, int buffers, bool stereo)
        {
        }
    }
}
