// Stand-in for Android's preferences store: one XML file per name, as Android keeps them, with int, bool and string kept as such.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Android.Content
{
    internal class SharedPreferences : ISharedPreferences
    {
        private readonly string m_file;

        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public SharedPreferences(string file)
        {
            m_file = file;
            if (File.Exists(file)) {
                foreach (var e in XElement.Load(file).Elements()) {
                    var name = (string)e.Attribute("name");
                    switch (e.Name.LocalName) {
                        case "int":
                            m_values[name] = (int)e.Attribute("value");
                            break;
                        case "boolean":
                            m_values[name] = (bool)e.Attribute("value");
                            break;
                        // Any other element, such as Android's long or float entries, is read as
                        // its text. That text is empty, because Android keeps those values in a
                        // value attribute.
                        default:
                            m_values[name] = e.Value;
                            break;
                    }
                }
            }
        }

        public IDictionary<string, object> All
        {
            get { return new Dictionary<string, object>(m_values); }
        }

        public bool GetBoolean(string key, bool defValue)
        {
            return m_values.TryGetValue(key, out var value) ? (bool)value : defValue;
        }

        public ISharedPreferencesEditor Edit()
        {
            return new Editor(this);
        }

        private void Write()
        {
            var map = new XElement("map", m_values.Select(v =>
                v.Value is int ? new XElement("int", new XAttribute("name", v.Key), new XAttribute("value", v.Value))
                : v.Value is bool ? new XElement("boolean", new XAttribute("name", v.Key), new XAttribute("value", (bool)v.Value ? "true" : "false"))
                : new XElement("string", new XAttribute("name", v.Key), v.Value)));
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_file)));
            var temp = m_file + ".tmp";
            map.Save(temp);
            File.Move(temp, m_file, true);
        }

        /// <summary>
        /// Changes wait until Commit; a removal is kept as a null value, so the last change to a key wins.
        /// </summary>
        private class Editor : ISharedPreferencesEditor
        {
            private readonly SharedPreferences m_prefs;

            private readonly Dictionary<string, object> m_changes = new Dictionary<string, object>();

            public Editor(SharedPreferences prefs)
            {
                m_prefs = prefs;
            }

            public ISharedPreferencesEditor PutInt(string key, int value)
            {
                m_changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value)
            {
                m_changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                m_changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor Remove(string key)
            {
                m_changes[key] = null;
                return this;
            }

            public bool Commit()
            {
                foreach (var change in m_changes) {
                    if (change.Value == null) {
                        m_prefs.m_values.Remove(change.Key);
                    }
                    else {
                        m_prefs.m_values[change.Key] = change.Value;
                    }
                }
                m_changes.Clear();
                m_prefs.Write();
                // Always returns true, and a failed write throws instead; Android's commit returns
                // false when the write fails.
                return true;
            }
        }
    }
}
