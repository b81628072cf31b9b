// Stand-in for Android's android.view.KeyEvent.
namespace Android.Views
{
    public class KeyEvent
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; private set; }

        public Keycode KeyCode { get; private set; }
    }
}
