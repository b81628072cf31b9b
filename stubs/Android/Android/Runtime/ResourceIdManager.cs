// Stand-in for Xamarin.Android's Android.Runtime.ResourceIdManager.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// Android merges the ids of referenced resource libraries here; the app references none,
        /// so its generated ids stand as they are.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}
