// Stand-in for Xamarin.Android's Android.Runtime.GeneratedEnumAttribute (marks a parameter bound from a Java int).
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}
