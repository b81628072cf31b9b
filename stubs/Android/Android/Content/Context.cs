// Stand-in for Android's android.content.Context: the host attaches the package, its data folder and resources.
using System.IO;
using Android.Content.Res;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        private string m_dataDir;

        public string PackageName { get; private set; }

        public Resources Resources { get; private set; }

        /// <summary>
        /// Preferences are kept as one file per name in the data folder, so they outlive the process.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return new SharedPreferences(Path.Combine(m_dataDir, name + ".xml"));
        }

        public abstract void StartActivity(Intent intent);

        internal void Attach(string packageName, string dataDir, Resources resources)
        {
            PackageName = packageName;
            m_dataDir = dataDir;
            Resources = resources;
        }
    }
}
