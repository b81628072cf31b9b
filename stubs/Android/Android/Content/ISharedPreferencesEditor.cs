// Stand-in for Android's android.content.SharedPreferences.Editor.
namespace Android.Content
{
    /// <summary>
    /// Lacks Apply, Clear, PutLong and PutFloat, which Android's SharedPreferences.Editor provides.
    /// </summary>
    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutInt(string key, int value);

        ISharedPreferencesEditor PutBoolean(string key, bool value);

        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor Remove(string key);

        bool Commit();
    }
}
