// Stand-in for Xamarin.Android's Android.Graphics.Format (pixel formats).
namespace Android.Graphics
{
    public enum Format
    {
        Rgb565 = 4,
    }
}
