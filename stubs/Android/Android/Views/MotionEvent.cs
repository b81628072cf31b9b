// Stand-in for Android's android.view.MotionEvent (one pointer).
namespace Android.Views
{
    /// <summary>
    /// Holds one pointer only; Android's MotionEvent also gives per-pointer GetX(int) and
    /// GetY(int).
    /// </summary>
    public class MotionEvent
    {
        private readonly float m_x;

        private readonly float m_y;

        internal MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            m_x = x;
            m_y = y;
        }

        public MotionEventActions Action { get; private set; }

        public float GetX()
        {
            return m_x;
        }

        public float GetY()
        {
            return m_y;
        }
    }
}
