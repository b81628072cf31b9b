// Stand-in for Android's android.view.Window: it keeps the format and flags the activity asks for.
namespace Android.Views
{
    public class Window
    {
        private Android.Graphics.Format m_format;

        private WindowManagerFlags m_flags;

        public void SetFormat(Android.Graphics.Format format)
        {
            m_format = format;
        }

        public void AddFlags(WindowManagerFlags flags)
        {
            m_flags |= flags;
        }
    }
}
