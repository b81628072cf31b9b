// Stand-in for Xamarin.Android's Android.App.Result (an activity's result codes).
namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }
}
