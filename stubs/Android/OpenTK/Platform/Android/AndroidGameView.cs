// Stand-in for Xamarin's OpenTK.Platform.Android.AndroidGameView: the host shows it and drives its frames.
using System;
using Android.Content;
using Android.Views;

namespace OpenTK.Platform.Android
{
    public class AndroidGameView : View
    {
        private bool m_hasContext;

        private bool m_running;

        private bool m_paused;

        public AndroidGameView(Context context)
            : base(context)
        {
        }

        public AndroidGraphicsMode GraphicsMode { get; set; }

        public bool AutoSetContextOnRenderFrame { get; set; }

        protected virtual void OnLoad(EventArgs e)
        {
        }

        /// <summary>
        /// Makes the surface's context from GraphicsMode. The host draws nothing itself, so any
        /// mode is granted.
        /// </summary>
        protected virtual void CreateFrameBuffer()
        {
            if (GraphicsMode == null) {
                throw new InvalidOperationException("No graphics mode");
            }
            m_hasContext = true;
        }

        protected virtual void OnRenderFrame(FrameEventArgs e)
        {
        }

        protected virtual void OnContextLost(EventArgs e)
        {
        }

        /// <summary>Starts the render loop: from now on the host renders frames while not paused.</summary>
        public void Run()
        {
            m_running = true;
        }

        public void SwapBuffers()
        {
            if (!m_hasContext) {
                throw new InvalidOperationException("No context to swap");
            }
        }

        public virtual void Pause()
        {
            m_paused = true;
        }

        public virtual void Resume()
        {
            m_paused = false;
        }

        /// <summary>
        /// The surface appears: its frame buffer is made, then the view loads with the context ready.
        /// </summary>
        internal void Show()
        {
            CreateFrameBuffer();
            OnLoad(EventArgs.Empty);
        }

        /// <summary>Renders one frame if the loop runs and the view is not paused.</summary>
        internal bool RenderFrame(double elapsed)
        {
            if (!m_running || m_paused) {
                return false;
            }
            OnRenderFrame(new FrameEventArgs(elapsed));
            return true;
        }
    }
}
