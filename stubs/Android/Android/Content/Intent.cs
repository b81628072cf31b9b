// Stand-in for Android's android.content.Intent, a Java object in the in-process Java bridge.
namespace Android.Content
{
    [Android.Runtime.Register("android/content/Intent", DoNotGenerateAcw = true)]
    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionChooser = "android.intent.action.CHOOSER";

        public Intent()
        {
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        /// <summary>The chooser's title, for an intent made by CreateChooser.</summary>
        public string Title { get; private set; }

        /// <summary>The intent a chooser offers to the user.</summary>
        public Intent Target { get; private set; }

        public static Intent CreateChooser(Intent target, string title)
        {
            return new Intent { Action = ActionChooser, Target = target, Title = title };
        }

        public override string ToString()
        {
            return Action + (Data != null ? " " + Data : string.Empty);
        }
    }
}
