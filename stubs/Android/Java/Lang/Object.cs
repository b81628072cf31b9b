// Stand-in for Xamarin.Android's Java.Lang.Object (the managed peer of a Java object), run in process.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Object()
        {
        }

        public IntPtr Handle { get; protected set; }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
