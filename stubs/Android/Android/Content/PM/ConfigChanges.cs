// Stand-in for Xamarin.Android's Android.Content.PM.ConfigChanges.
using System;

namespace Android.Content.PM
{
    /// <summary>
    /// Only two flags are declared; Xamarin.Android's enum has many more, such as ScreenSize.
    /// </summary>
    [Flags]
    public enum ConfigChanges
    {
        KeyboardHidden = 0x20,
        Orientation = 0x80,
    }
}
