// Stand-in for Android's android.view.KeyEvent: handed to OnKeyDown, which reads only its key code argument.
namespace Android.Views
{
    public class KeyEvent
    {
    }
}
