// Stand-in for Android's android.app.Activity: the host starts it and drives its life as Android would.
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Views;

[assembly: InternalsVisibleTo("AndroidHost")]

namespace Android.App
{
    public class Activity : Context
    {
        private readonly Thread m_uiThread = Thread.CurrentThread;

        private readonly ConcurrentQueue<Action> m_uiQueue = new ConcurrentQueue<Action>();

        private readonly Window m_window = new Window();

        public Window Window
        {
            get { return m_window; }
        }

        public bool IsFinishing { get; private set; }

        /// <summary>The view the activity shows; the host shows it once the activity has resumed.</summary>
        internal View ContentView { get; private set; }

        /// <summary>Intents started by the activity with their request codes (-1 for no result), taken by the host.</summary>
        internal ConcurrentQueue<Tuple<Intent, int>> Started { get; } = new ConcurrentQueue<Tuple<Intent, int>>();

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public void SetContentView(View view)
        {
            ContentView = view;
        }

        /// <summary>
        /// Runs the action at once on the UI thread, else queues it for the UI thread's next turn.
        /// </summary>
        public void RunOnUiThread(Action action)
        {
            if (Thread.CurrentThread == m_uiThread) {
                action();
            }
            else {
                m_uiQueue.Enqueue(action);
            }
        }

        public void Finish()
        {
            IsFinishing = true;
        }

        public override void StartActivity(Intent intent)
        {
            Started.Enqueue(Tuple.Create(intent, -1));
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Started.Enqueue(Tuple.Create(intent, requestCode));
        }

        internal void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        internal void PerformResume()
        {
            OnResume();
        }

        internal void PerformPause()
        {
            OnPause();
        }

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>Runs the actions other threads queued for the UI thread.</summary>
        internal void RunQueued()
        {
            while (m_uiQueue.TryDequeue(out var action)) {
                action();
            }
        }
    }
}
