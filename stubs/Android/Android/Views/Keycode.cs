// Stand-in for Xamarin.Android's Android.Views.Keycode.
namespace Android.Views
{
    public enum Keycode
    {
        Back = 4,
        Menu = 82,
    }
}
