// Stand-in for Xamarin.Android's Android.Content.PM.LaunchMode.
namespace Android.Content.PM
{
    public enum LaunchMode
    {
        SingleTask = 2,
    }
}
