// Tests of the ads binding (GooglePlayServicesAds) across the Java bridge: its connectors, invokers and type lookups.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Com.Google.Android.Gms.Ads.Purchase;
using Java.Interop;
using Xunit;
using Uri = Android.Net.Uri;

namespace DORRATRO.Tests
{
    /// <summary>
    /// Java objects here are built by JavaVM.NewObject from a class name, the Java interfaces it
    /// implements, and handlers keyed by method name plus JNI signature. Java-to-managed calls go
    /// through JNIEnv with ids from Method. Managed-to-Java calls go through the binding's
    /// interface wrappers, and each Java side effect is logged to javaCalls.
    /// </summary>
    public class ComTests
    {
        /// <summary>
        /// Package path in JNI slash form. Class names are appended to it, and inside method
        /// signatures it is wrapped as L...; in the JNI descriptor syntax.
        /// </summary>
        const string Purchase = "com/google/android/gms/ads/purchase/";

        /// <summary>
        /// Records, in order, the calls the fake Java objects received. A test can then check which
        /// Java methods the managed wrappers reached, and with which arguments.
        /// </summary>
        readonly List<string> javaCalls = new List<string>();

        [Fact]
        public void JavaCallsManagedPlayStoreListenerThroughItsConnector()
        {
            var listener = new StoreListener();
            IntPtr sku = JNIEnv.NewString("coins");

            // The method id is looked up on the listener's own Java class. The connector must turn
            // the Java string into the managed string and the managed bool back into a Java
            // boolean.
            bool valid = JNIEnv.CallBooleanMethod(listener.Handle, Method(listener.Handle, "isValidPurchase", "(Ljava/lang/String;)Z"), new JValue(sku));
            // The result is built with a null Intent, which this test never reads. Finished gets a
            // managed wrapper whose ResultCode of 5 comes from the getResultCode handler in
            // NewResult.
            JNIEnv.CallVoidMethod(listener.Handle, Method(listener.Handle, "onInAppPurchaseFinished", "(L" + Purchase + "InAppPurchaseResult;)V"), new JValue(NewResult(null)));

            Assert.True(valid);
            Assert.Equal("coins", listener.Asked);
            Assert.Equal(5, listener.Finished.ResultCode);
        }

        [Fact]
        public void JavaCallsManagedInAppPurchaseListenerThroughItsConnector()
        {
            var listener = new InAppListener();

            JNIEnv.CallVoidMethod(listener.Handle, Method(listener.Handle, "onInAppPurchaseRequested", "(L" + Purchase + "InAppPurchase;)V"), new JValue(NewPurchase()));

            Assert.Equal("coins", listener.Requested.ProductId);
        }

        [Fact]
        public void ManagedCodeCallsJavaPurchaseResultThroughItsInvoker()
        {
            var data = new Intent(Intent.ActionView, Uri.Parse("market://details?id=coins"));
            // TransferLocalRef hands the new local reference to the wrapper. GetObject gives an
            // IInAppPurchaseResult only because test/Result implements that interface.
            IInAppPurchaseResult result = Java.Lang.Object.GetObject<IInAppPurchaseResult>(NewResult(data), JniHandleOwnership.TransferLocalRef);

            result.FinishPurchase();

            // Each property calls its handler in NewResult: "coins", 5, true and the Intent passed
            // in.
            Assert.Equal(new object[] { "coins", 5, true, data }, new object[] { result.ProductId, result.ResultCode, result.IsVerified, result.PurchaseData });
            // Only finishPurchase is logged, because the getters' handlers return values without
            // calling Record.
            Assert.Equal(new[] { "finishPurchase" }, javaCalls);
        }

        [Fact]
        public void ManagedCodeCallsJavaPurchaseThroughItsInvoker()
        {
            IInAppPurchase purchase = Java.Lang.Object.GetObject<IInAppPurchase>(NewPurchase(), JniHandleOwnership.TransferLocalRef);

            purchase.RecordPlayBillingResolution(3);
            purchase.RecordResolution(1);

            Assert.Equal("coins", purchase.ProductId);
            // The int arguments reach the handlers as args[0].I, so the log holds both values in
            // call order.
            Assert.Equal(new[] { "recordPlayBillingResolution 3", "recordResolution 1" }, javaCalls);
        }

        [Fact]
        public void HandleOfAnotherJavaClassFailsValidation()
        {
            // test/Purchase implements only InAppPurchase, so a result wrapper for it is refused.
            // DoNotTransfer leaves the reference with the test. The message shows both classes in
            // dotted Java names.
            var e = Assert.Throws<InvalidCastException>(() => Java.Lang.Object.GetObject<IInAppPurchaseResult>(NewPurchase(), JniHandleOwnership.DoNotTransfer));

            Assert.Contains("'test.Purchase' to type 'com.google.android.gms.ads.purchase.InAppPurchaseResult'", e.Message);
        }

        [Fact]
        public void TypeLookupGivesNullWithoutMappingOrWhenTheNameDoesNotResolve()
        {
            // Loading the binding registers its package lookups with the type manager.
            System.Reflection.Assembly.Load("GooglePlayServicesAds");

            // Both names are under the binding's package, so its lookups are consulted, yet each
            // still gives null.
            Assert.Null(TypeManager.GetJavaToManagedType("com/google/android/gms/ads/MobileAds"));
            Assert.Null(TypeManager.GetJavaToManagedType("com/google/android/gms/ads/AdRequest$Builder"));
        }

        IntPtr NewPurchase()
        {
            // Stands in for a Java InAppPurchase. The logging handlers return null because their
            // methods are void.
            return JavaVM.NewObject("test/Purchase", new[] { Purchase + "InAppPurchase" }, new Dictionary<string, Func<JValue[], object>> {
                ["getProductId()Ljava/lang/String;"] = args => JNIEnv.NewString("coins"),
                ["recordPlayBillingResolution(I)V"] = args => Record("recordPlayBillingResolution " + args[0].I),
                ["recordResolution(I)V"] = args => Record("recordResolution " + args[0].I),
            });
        }

        IntPtr NewResult(Intent data)
        {
            // Stands in for a Java InAppPurchaseResult with fixed answers. getPurchaseData hands
            // the given Intent back as a local JNI handle.
            return JavaVM.NewObject("test/Result", new[] { Purchase + "InAppPurchaseResult" }, new Dictionary<string, Func<JValue[], object>> {
                ["getProductId()Ljava/lang/String;"] = args => JNIEnv.NewString("coins"),
                ["getResultCode()I"] = args => 5,
                ["isVerified()Z"] = args => true,
                ["getPurchaseData()Landroid/content/Intent;"] = args => JNIEnv.ToLocalJniHandle(data),
                ["finishPurchase()V"] = args => Record("finishPurchase"),
            });
        }

        /// <summary>
        /// Returns null so it can serve as the handler of a void Java method.
        /// </summary>
        object Record(string call)
        {
            javaCalls.Add(call);
            return null;
        }

        /// <summary>
        /// The id is looked up on the object's runtime class, so it finds the methods of that
        /// object's own Java type.
        /// </summary>
        static IntPtr Method(IntPtr obj, string name, string signature)
        {
            return JNIEnv.GetMethodID(JNIEnv.GetObjectClass(obj), name, signature);
        }

        /// <summary>
        /// Deriving from Java.Lang.Object gives the listener a Java peer, whose Handle Java can
        /// call. The fields keep what Java passed in, and only "coins" is valid.
        /// </summary>
        class StoreListener : Java.Lang.Object, IPlayStorePurchaseListener
        {
            public string Asked;
            public IInAppPurchaseResult Finished;

            public bool IsValidPurchase(string p0)
            {
                Asked = p0;
                return p0 == "coins";
            }

            public void OnInAppPurchaseFinished(IInAppPurchaseResult p0)
            {
                Finished = p0;
            }
        }

        class InAppListener : Java.Lang.Object, IInAppPurchaseListener
        {
            public IInAppPurchase Requested;

            public void OnInAppPurchaseRequested(IInAppPurchase p0)
            {
                Requested = p0;
            }
        }
    }
}
