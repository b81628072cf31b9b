// Stand-in for Xamarin.Android's Android.Content.PM.ScreenOrientation.
namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        SensorLandscape = 6,
    }
}
