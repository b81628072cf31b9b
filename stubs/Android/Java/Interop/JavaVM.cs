// Stand-in for the Java VM behind Xamarin's bridge: Java classes, objects and references, all in process.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using Android.Runtime;

namespace Java.Interop
{
    public static class JavaVM
    {
        internal class JavaClass
        {
            public string Name;
            public string[] Interfaces = new string[0];

            /// <summary>Bodies keyed by name and signature; each takes this object's reference and the arguments.</summary>
            public readonly Dictionary<string, Func<IntPtr, JValue[], object>> Methods = new Dictionary<string, Func<IntPtr, JValue[], object>>();
        }

        internal class JavaObject
        {
            public JavaClass Class;
            public string Text;
            public Java.Lang.Object Peer;
        }

        /// <summary>Every live reference, local or global, and the class or object it refers to.</summary>
        static readonly ConcurrentDictionary<IntPtr, object> refs = new ConcurrentDictionary<IntPtr, object>();
        static readonly ConcurrentDictionary<string, JavaClass> classes = new ConcurrentDictionary<string, JavaClass>();
        static readonly ConcurrentDictionary<Type, JavaClass> wrappers = new ConcurrentDictionary<Type, JavaClass>();
        static readonly List<string> method_ids = new List<string>();
        static long last_ref;

        /// <summary>
        /// Java's part: makes an object of a class that implements the given Java interfaces, with
        /// bodies keyed by name and signature (e.g. "getResultCode()I") that return a bool, an int,
        /// a new local reference, or null for void. Gives a local reference to it.
        /// </summary>
        public static IntPtr NewObject(string className, string[] interfaces, IDictionary<string, Func<JValue[], object>> methods)
        {
            var cls = new JavaClass { Name = className, Interfaces = interfaces };
            foreach (KeyValuePair<string, Func<JValue[], object>> method in methods) {
                Func<JValue[], object> body = method.Value;
                cls.Methods.Add(method.Key, (self, args) => body(args));
            }
            return NewRef(new JavaObject { Class = cls });
        }

        internal static IntPtr NewRef(object target)
        {
            var handle = (IntPtr)System.Threading.Interlocked.Increment(ref last_ref);
            refs[handle] = target;
            return handle;
        }

        internal static object Target(IntPtr handle)
        {
            return refs[handle];
        }

        internal static void DeleteRef(IntPtr handle)
        {
            refs.TryRemove(handle, out object target);
        }

        internal static JavaClass FindClass(string name)
        {
            return classes.GetOrAdd(name, n => new JavaClass { Name = n });
        }

        internal static IntPtr NewString(string text)
        {
            return NewRef(new JavaObject { Class = FindClass("java/lang/String"), Text = text });
        }

        /// <summary>The Java object of a managed peer made in managed code: an instance of its type's callable wrapper.</summary>
        internal static IntPtr NewPeer(Java.Lang.Object peer)
        {
            return NewRef(new JavaObject { Class = wrappers.GetOrAdd(peer.GetType(), Wrapper), Peer = peer });
        }

        internal static Java.Lang.Object GetPeer(IntPtr handle)
        {
            return ((JavaObject)refs[handle]).Peer;
        }

        internal static void SetPeer(IntPtr handle, Java.Lang.Object peer)
        {
            ((JavaObject)refs[handle]).Peer = peer;
        }

        internal static IntPtr GetMethodID(IntPtr cls, string name, string signature)
        {
            string key = name + signature;
            if (!((JavaClass)refs[cls]).Methods.ContainsKey(key))
                throw new MissingMethodException(((JavaClass)refs[cls]).Name, key);
            lock (method_ids) {
                if (!method_ids.Contains(key))
                    method_ids.Add(key);
                return (IntPtr)(method_ids.IndexOf(key) + 1);
            }
        }

        /// <summary>Runs the method of the object's own class, as a virtual call does.</summary>
        internal static object Call(IntPtr obj, IntPtr method, JValue[] args)
        {
            string key;
            lock (method_ids)
                key = method_ids[(int)method - 1];
            return ((JavaObject)refs[obj]).Class.Methods[key](obj, args);
        }

        /// <summary>
        /// The callable wrapper class of a managed type: it implements the type's registered
        /// interfaces, and each of their registered methods runs the delegate its connector gives.
        /// </summary>
        static JavaClass Wrapper(Type type)
        {
            var register = type.GetCustomAttribute<RegisterAttribute>(false);
            var cls = new JavaClass { Name = register != null ? register.Name : type.FullName.Replace('.', '/') };
            var interfaces = new List<string>();
            foreach (Type iface in type.GetInterfaces()) {
                var ifaceRegister = iface.GetCustomAttribute<RegisterAttribute>();
                if (ifaceRegister == null)
                    continue;
                interfaces.Add(ifaceRegister.Name);
                foreach (MethodInfo method in iface.GetMethods()) {
                    var methodRegister = method.GetCustomAttribute<RegisterAttribute>();
                    if (methodRegister != null)
                        cls.Methods[methodRegister.Name + methodRegister.Signature] = Connect(methodRegister.Connector);
                }
            }
            cls.Interfaces = interfaces.ToArray();
            return cls;
        }

        /// <summary>
        /// Resolves "handler:type, assembly" to the handler's delegate, which Java calls with no
        /// JNIEnv (there is none in process), the object's reference and the arguments.
        /// </summary>
        static Func<IntPtr, JValue[], object> Connect(string connector)
        {
            int colon = connector.IndexOf(':');
            Type type = Type.GetType(connector.Substring(colon + 1), true);
            var native = (Delegate)type.GetMethod(connector.Substring(0, colon), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
            ParameterInfo[] parameters = native.Method.GetParameters();
            return (self, args) => {
                var values = new object[parameters.Length];
                values[0] = IntPtr.Zero;
                values[1] = self;
                for (int i = 2; i < values.Length; i++)
                    values[i] = parameters[i].ParameterType == typeof(int) ? (object)args[i - 2].I : args[i - 2].L;
                return native.Method.Invoke(native.Target, BindingFlags.DoNotWrapExceptions, null, values, null);
            };
        }
    }
}
