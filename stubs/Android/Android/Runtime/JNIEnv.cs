// Stand-in for Xamarin.Android's Android.Runtime.JNIEnv: the JNI calls, run against the in-process Java VM.
using System;
using Java.Interop;

namespace Android.Runtime
{
    public static class JNIEnv
    {
        public static IntPtr FindClass(string classname)
        {
            return JavaVM.NewRef(JavaVM.FindClass(classname));
        }

        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz)
        {
            JavaVM.JavaClass cls = ((JavaVM.JavaObject)JavaVM.Target(obj)).Class;
            string name = ((JavaVM.JavaClass)JavaVM.Target(clazz)).Name;
            // Matches only the object's own class or its listed interfaces; JNI's IsInstanceOf
            // also accepts superclasses and inherited interfaces.
            return cls.Name == name || Array.IndexOf(cls.Interfaces, name) >= 0;
        }

        public static string GetClassNameFromInstance(IntPtr obj)
        {
            return ((JavaVM.JavaObject)JavaVM.Target(obj)).Class.Name.Replace('/', '.');
        }

        public static IntPtr GetObjectClass(IntPtr obj)
        {
            return JavaVM.NewRef(((JavaVM.JavaObject)JavaVM.Target(obj)).Class);
        }

        public static IntPtr NewGlobalRef(IntPtr obj)
        {
            return JavaVM.NewRef(JavaVM.Target(obj));
        }

        public static void DeleteGlobalRef(IntPtr obj)
        {
            // Global and local handles are released the same way here; JNI keeps the two kinds of
            // reference apart.
            JavaVM.DeleteRef(obj);
        }

        public static void DeleteLocalRef(IntPtr obj)
        {
            JavaVM.DeleteRef(obj);
        }

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature)
        {
            return JavaVM.GetMethodID(kls, name, signature);
        }

        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms)
        {
            return (bool)JavaVM.Call(jobject, jmethod, parms);
        }

        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms)
        {
            return (int)JavaVM.Call(jobject, jmethod, parms);
        }

        /// <summary>Gives the new local reference the method returned, or a null handle.</summary>
        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms)
        {
            return (IntPtr)(JavaVM.Call(jobject, jmethod, parms) ?? IntPtr.Zero);
        }

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms)
        {
            JavaVM.Call(jobject, jmethod, parms);
        }

        /// <summary>A new local reference to a Java string, or a null handle for null.</summary>
        public static IntPtr NewString(string text)
        {
            return text == null ? IntPtr.Zero : JavaVM.NewString(text);
        }

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            if (value == IntPtr.Zero)
                return null;
            string text = ((JavaVM.JavaObject)JavaVM.Target(value)).Text;
            if (transfer == JniHandleOwnership.TransferLocalRef)
                DeleteLocalRef(value);
            return text;
        }

        /// <summary>A new local reference to the object's Java object, or a null handle for null.</summary>
        public static IntPtr ToLocalJniHandle(IJavaObject value)
        {
            return value == null ? IntPtr.Zero : JavaVM.NewRef(JavaVM.Target(value.Handle));
        }
    }
}
