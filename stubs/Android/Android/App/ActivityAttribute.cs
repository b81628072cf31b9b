// Stand-in for Xamarin.Android's Android.App.ActivityAttribute, which declares an activity for the manifest.
using System;
using Android.Content.PM;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool HardwareAccelerated { get; set; }

        /// <summary>The activity Android starts from the launcher.</summary>
        public bool MainLauncher { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }

        public string Theme { get; set; }

        public LaunchMode LaunchMode { get; set; }
    }
}
