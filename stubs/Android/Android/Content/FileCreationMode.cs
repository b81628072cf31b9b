// Stand-in for Xamarin.Android's Android.Content.FileCreationMode.
namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0,
    }
}
