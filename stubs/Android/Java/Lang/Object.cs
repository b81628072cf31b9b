// Stand-in for Xamarin.Android's Java.Lang.Object (the managed peer of a Java object), run in process.
using System;
using System.Reflection;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    public class Object : IJavaObject, IDisposable
    {
        static readonly IntPtr object_class = JNIEnv.FindClass("java/lang/Object");

        /// <summary>A managed object Java can call: its Java object is an instance of its type's callable wrapper.</summary>
        public Object()
        {
            Handle = JavaVM.NewPeer(this);
        }

        /// <summary>The peer of an object made on the Java side; it keeps its own global reference.</summary>
        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            Handle = JNIEnv.NewGlobalRef(handle);
            if (transfer == JniHandleOwnership.TransferLocalRef)
                JNIEnv.DeleteLocalRef(handle);
            JavaVM.SetPeer(Handle, this);
        }

        public IntPtr Handle { get; protected set; }

        protected virtual IntPtr ThresholdClass {
            get { return object_class; }
        }

        protected virtual Type ThresholdType {
            get { return typeof(Object); }
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            return GetObject<T>(handle, transfer);
        }

        /// <summary>
        /// The object's existing peer, or else a new one: the type registered for its Java class,
        /// or for an interface the invoker its [Register] names.
        /// </summary>
        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            if (handle == IntPtr.Zero)
                return null;
            var peer = (T)(object)JavaVM.GetPeer(handle);
            if (peer != null) {
                if (transfer == JniHandleOwnership.TransferLocalRef)
                    JNIEnv.DeleteLocalRef(handle);
                return peer;
            }
            Type type = TypeManager.GetJavaToManagedType(JNIEnv.GetClassNameFromInstance(handle).Replace('.', '/'));
            if (type == null || !typeof(T).IsAssignableFrom(type))
                type = typeof(T).IsInterface ? typeof(T).Assembly.GetType(typeof(T).GetCustomAttribute<RegisterAttribute>().Connector, true) : typeof(T);
            return (T)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DoNotWrapExceptions,
                    null, new object[] { handle, transfer }, null);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>Lets go of the Java object: it has no peer after this.</summary>
        protected virtual void Dispose(bool disposing)
        {
            if (Handle == IntPtr.Zero)
                return;
            JavaVM.SetPeer(Handle, null);
            JNIEnv.DeleteGlobalRef(Handle);
            Handle = IntPtr.Zero;
        }
    }
}
