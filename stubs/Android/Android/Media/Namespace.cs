// Stand-in for Xamarin.Android's Android.Media namespace: the game only names it in a using, so it holds no members.
namespace Android.Media
{
    internal static class Namespace
    {
    }
}
