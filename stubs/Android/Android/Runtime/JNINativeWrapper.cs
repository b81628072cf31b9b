// Stand-in for Xamarin.Android's Android.Runtime.JNINativeWrapper, for the in-process Java VM.
using System;

namespace Android.Runtime
{
    public static class JNINativeWrapper
    {
        /// <summary>
        /// In process there is no native frame to guard, so the delegate Java calls is the handler
        /// itself and a managed exception reaches the Java caller as it is.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg)
        {
            return dlg;
        }
    }
}
