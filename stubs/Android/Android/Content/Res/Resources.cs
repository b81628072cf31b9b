// Stand-in for Android's android.content.res.Resources: strings come from the app's Resources/values/strings.xml.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Util;

namespace Android.Content.Res
{
    public class Resources
    {
        private readonly Assembly m_app;

        public Resources(Assembly app, DisplayMetrics displayMetrics)
        {
            m_app = app;
            DisplayMetrics = displayMetrics;
        }

        public DisplayMetrics DisplayMetrics { get; private set; }

        /// <summary>
        /// The id's name is the constant of that value in the app's generated Resource.String, and
        /// the text is the string of that name in the app's values folder.
        /// </summary>
        public string GetString(int id)
        {
            var names = m_app.GetTypes().Where(t => t.Name == "String" && t.DeclaringType != null && t.DeclaringType.Name == "Resource");
            var field = names.SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(f => f.IsLiteral && f.FieldType == typeof(int) && (int)f.GetRawConstantValue() == id);
            if (field != null) {
                var file = Path.Combine(Path.GetDirectoryName(m_app.Location), "Resources", "values", "strings.xml");
                var text = XElement.Load(file).Elements("string").FirstOrDefault(e => (string)e.Attribute("name") == field.Name);
                if (text != null) {
                    return text.Value;
                }
            }
            throw new KeyNotFoundException("String resource ID #0x" + id.ToString("x"));
        }
    }
}
