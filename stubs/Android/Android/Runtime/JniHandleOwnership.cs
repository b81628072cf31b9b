// Stand-in for Xamarin.Android's Android.Runtime.JniHandleOwnership: who frees a reference handed over.
namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        /// <summary>The reference stays the caller's.</summary>
        DoNotTransfer,

        /// <summary>The receiver frees the local reference once it is done with it.</summary>
        TransferLocalRef,
    }
}
