// Stand-in for Android's android.net.Uri.
namespace Android.Net
{
    public class Uri
    {
        private readonly string m_text;

        private Uri(string text)
        {
            m_text = text;
        }

        /// <summary>
        /// Keeps the text unparsed; Android's Uri also exposes parts such as getScheme and getPath.
        /// </summary>
        public static Uri Parse(string text)
        {
            return new Uri(text);
        }

        public override string ToString()
        {
            return m_text;
        }
    }
}
