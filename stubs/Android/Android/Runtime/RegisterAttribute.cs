// Stand-in for Xamarin.Android's Android.Runtime.RegisterAttribute: the Java name of a type or method.
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// On an interface, connector names its invoker type; on a method, "handler:type, assembly"
        /// names the static method that gives the delegate Java's calls run.
        /// </summary>
        public RegisterAttribute(string name, string signature, string connector)
        {
            Name = name;
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }

        public string Signature { get; }

        public string Connector { get; }

        public bool DoNotGenerateAcw { get; set; }
    }
}
