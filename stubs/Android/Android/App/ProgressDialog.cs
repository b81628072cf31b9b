// Stand-in for Android's android.app.ProgressDialog: the host's screen is its console, so it prints itself.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.App
{
    public class ProgressDialog : IDisposable
    {
        private string m_title;

        /// <summary>The buttons' texts; the host has no way to press them, so their handlers are not kept.</summary>
        private readonly List<string> m_buttons = new List<string>();

        public ProgressDialog(Context context)
        {
        }

        public void SetTitle(string title)
        {
            m_title = title;
        }

        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler)
        {
            m_buttons.Add(text);
        }

        public void Show()
        {
            var text = "dialog: " + m_title;
            foreach (var button in m_buttons) {
                text += " [" + button + "]";
            }
            Console.WriteLine(text);
        }

        public void Dismiss()
        {
            Console.WriteLine("dialog dismissed: " + m_title);
        }

        public void Dispose()
        {
            m_buttons.Clear();
        }
    }
}
