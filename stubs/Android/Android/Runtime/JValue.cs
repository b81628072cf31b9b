// Stand-in for Xamarin.Android's Android.Runtime.JValue: one argument of a call across the Java bridge.
using System;

namespace Android.Runtime
{
    public struct JValue
    {
        public JValue(int value)
        {
            I = value;
            L = IntPtr.Zero;
        }

        public JValue(IntPtr value)
        {
            I = 0;
            L = value;
        }

        /// <summary>Passes the object's own handle; no reference is made.</summary>
        public JValue(IJavaObject value)
            : this(value == null ? IntPtr.Zero : value.Handle)
        {
        }

        public int I { get; }

        /// <summary>An object reference.</summary>
        public IntPtr L { get; }
    }
}
