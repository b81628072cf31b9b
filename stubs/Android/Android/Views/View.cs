// Stand-in for Android's android.view.View: the host hands it touches and keys.
using Android.Content;
using Android.Content.Res;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; private set; }

        public Resources Resources
        {
            get { return Context.Resources; }
        }

        public bool FocusableInTouchMode { get; set; }

        public bool IsFocused { get; private set; }

        /// <summary>
        /// Always succeeds; Android's requestFocus returns false when the view cannot take focus.
        /// </summary>
        public bool RequestFocus()
        {
            IsFocused = true;
            return true;
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            return false;
        }

        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            return false;
        }
    }
}
