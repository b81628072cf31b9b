// Stand-in for Android's android.widget.Toast: the host's screen is its console, so it prints its text.
using System;
using Android.Content;

namespace Android.Widget
{
    public class Toast
    {
        private readonly string m_text;

        private Toast(string text)
        {
            m_text = text;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        public void Show()
        {
            Console.WriteLine("toast: " + m_text);
        }
    }
}
