// Stand-in for Java's java.util.concurrent.atomic.AtomicBoolean.
using System.Threading;

namespace Java.Util.Concurrent.Atomic
{
    /// <summary>
    /// Offers only Set; Java's AtomicBoolean also has get and compareAndSet.
    /// </summary>
    public class AtomicBoolean : Java.Lang.Object
    {
        private int m_value;

        public AtomicBoolean(bool initialValue)
        {
            m_value = initialValue ? 1 : 0;
        }

        public void Set(bool newValue)
        {
            Volatile.Write(ref m_value, newValue ? 1 : 0);
        }
    }
}
