// Stand-in for Android's android.util.DisplayMetrics; the host sets it from its screen options.
namespace Android.Util
{
    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }

        public float Xdpi { get; set; }

        public float Ydpi { get; set; }
    }
}
