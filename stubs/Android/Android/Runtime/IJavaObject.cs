// Stand-in for Xamarin.Android's Android.Runtime.IJavaObject: a managed object with a Java object behind it.
using System;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }
}
