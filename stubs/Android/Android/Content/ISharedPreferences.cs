// Stand-in for Android's android.content.SharedPreferences.
using System.Collections.Generic;

namespace Android.Content
{
    /// <summary>
    /// Declares only All, GetBoolean and Edit; Android's SharedPreferences also has getInt,
    /// getString and contains.
    /// </summary>
    public interface ISharedPreferences
    {
        IDictionary<string, object> All { get; }

        bool GetBoolean(string key, bool defValue);

        ISharedPreferencesEditor Edit();
    }
}
