// Plays the ads SDK's part (Java) against an app's purchase listeners (managed) through the in-process Java bridge.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Com.Google.Android.Gms.Ads.Purchase;
using Java.Interop;

namespace AdsExample
{
    /// <summary>
    /// Plays one purchase round in a fixed order. First the in-app listener resolves the requested
    /// purchase. Then the store listener validates the product id, and only if it accepts it does
    /// it receive the result object.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// JNI-style slash-separated package prefix. It is joined with a class name to form type
        /// names and descriptors such as "(L" + Purchase + "InAppPurchase;)V".
        /// </summary>
        const string Purchase = "com/google/android/gms/ads/purchase/";
        /// <summary>
        /// Matches Android's Activity.RESULT_OK. The store listener finishes a purchase only on
        /// this code.
        /// </summary>
        const int ResultOk = -1;
        /// <summary>
        /// Both listeners compare ids against this value. It equals productId in Main, so the run
        /// takes the accepting path everywhere.
        /// </summary>
        const string SoldProduct = "hint_pack";

        public static void Main()
        {
            // The app registers its listeners; the SDK keeps references to their Java objects.
            IntPtr storeListener = JNIEnv.ToLocalJniHandle(new StoreListener());
            // Both listener handles are local references made from the managed listener objects.
            // They are passed as the target of every later call.
            IntPtr inAppListener = JNIEnv.ToLocalJniHandle(new InAppListener());

            // The SDK's own objects, made on the Java side.
            string productId = "hint_pack";
            // Each map key is a Java method name plus its JNI signature. Each body logs through
            // Java and returns what the Java method would: a new string handle, a number, a bool
            // or null for void.
            IntPtr purchase = JavaVM.NewObject("com/example/sdk/Purchase", new[] { Purchase + "InAppPurchase" }, new Dictionary<string, Func<JValue[], object>> {
                ["getProductId()Ljava/lang/String;"] = args => Java("InAppPurchase.getProductId() returns " + productId, JNIEnv.NewString(productId)),
                ["recordPlayBillingResolution(I)V"] = args => Java("InAppPurchase.recordPlayBillingResolution(" + args[0].I + ")", null),
                ["recordResolution(I)V"] = args => Java("InAppPurchase.recordResolution(" + args[0].I + ")", null),
            });
            var data = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + productId));
            // getResultCode answers ResultOk and isVerified answers true, so
            // OnInAppPurchaseFinished reaches its FinishPurchase branch.
            IntPtr result = JavaVM.NewObject("com/example/sdk/PurchaseResult", new[] { Purchase + "InAppPurchaseResult" }, new Dictionary<string, Func<JValue[], object>> {
                ["getProductId()Ljava/lang/String;"] = args => Java("InAppPurchaseResult.getProductId() returns " + productId, JNIEnv.NewString(productId)),
                ["getResultCode()I"] = args => Java("InAppPurchaseResult.getResultCode() returns " + ResultOk, ResultOk),
                ["isVerified()Z"] = args => Java("InAppPurchaseResult.isVerified() returns true", true),
                ["getPurchaseData()Landroid/content/Intent;"] = args => Java("InAppPurchaseResult.getPurchaseData() returns " + data, JNIEnv.ToLocalJniHandle(data)),
                ["finishPurchase()V"] = args => Java("InAppPurchaseResult.finishPurchase()", null),
            });

            Java("calls InAppPurchaseListener.onInAppPurchaseRequested(purchase)", null);
            // The method ID is looked up on the listener's own runtime class at each call, through
            // Method.
            JNIEnv.CallVoidMethod(inAppListener, Method(inAppListener, "onInAppPurchaseRequested", "(L" + Purchase + "InAppPurchase;)V"), new JValue(purchase));

            Java("calls PlayStorePurchaseListener.isValidPurchase(" + productId + ")", null);
            // The product id goes over as a Java string handle created just for this call and
            // released right after it.
            IntPtr sku = JNIEnv.NewString(productId);
            bool valid = JNIEnv.CallBooleanMethod(storeListener, Method(storeListener, "isValidPurchase", "(Ljava/lang/String;)Z"), new JValue(sku));
            JNIEnv.DeleteLocalRef(sku);
            Java("isValidPurchase returned " + valid.ToString().ToLowerInvariant(), null);

            // The result reaches the app only if the store listener accepted the product. With
            // "hint_pack" on both sides, valid is true.
            if (valid) {
                Java("calls PlayStorePurchaseListener.onInAppPurchaseFinished(result)", null);
                JNIEnv.CallVoidMethod(storeListener, Method(storeListener, "onInAppPurchaseFinished", "(L" + Purchase + "InAppPurchaseResult;)V"), new JValue(result));
            }
        }

        /// <summary>
        /// Returns its second argument so that a method body can log a line and give its return
        /// value in one expression.
        /// </summary>
        static object Java(string line, object value)
        {
            Console.WriteLine("Java: " + line);
            return value;
        }

        static void App(string line)
        {
            // The two leading spaces make "  C#: " as wide as "Java: ", so both sides' lines
            // align.
            Console.WriteLine("  C#: " + line);
        }

        static IntPtr Method(IntPtr obj, string name, string signature)
        {
            // The class handle is needed only for the lookup, so it is released before the method
            // ID is returned.
            IntPtr cls = JNIEnv.GetObjectClass(obj);
            IntPtr method = JNIEnv.GetMethodID(cls, name, signature);
            JNIEnv.DeleteLocalRef(cls);
            return method;
        }

        /// <summary>The app's listener for the Play Store purchase flow: it sells one product.</summary>
        class StoreListener : Java.Lang.Object, IPlayStorePurchaseListener
        {
            public bool IsValidPurchase(string p0)
            {
                App("IsValidPurchase(" + p0 + ") answers " + (p0 == SoldProduct));
                // Ordinal string equality: only exactly "hint_pack" is valid, and a null id gives
                // false.
                return p0 == SoldProduct;
            }

            public void OnInAppPurchaseFinished(IInAppPurchaseResult p0)
            {
                App("OnInAppPurchaseFinished(" + p0.GetType().Name + ")");
                string productId = p0.ProductId;
                int resultCode = p0.ResultCode;
                bool verified = p0.IsVerified;
                Intent purchaseData = p0.PurchaseData;
                App("read product " + productId + ", result code " + resultCode + ", verified " + verified + ", purchase data " + purchaseData);
                // Finishes only a purchase that is both verified and RESULT_OK. Any other code or
                // an unverified result is read and logged but left unfinished.
                if (verified && resultCode == ResultOk) {
                    App("calls FinishPurchase()");
                    p0.FinishPurchase();
                }
            }
        }

        /// <summary>The app's listener for purchases it handles itself: resolution 0 when it sells the product, 1 when not.</summary>
        class InAppListener : Java.Lang.Object, IInAppPurchaseListener
        {
            public void OnInAppPurchaseRequested(IInAppPurchase p0)
            {
                App("OnInAppPurchaseRequested(" + p0.GetType().Name + ")");
                string productId = p0.ProductId;
                // "hint_pack" gives resolution 0. Any other id, including null, gives 1.
                int resolution = productId == SoldProduct ? 0 : 1;
                App("read product " + productId + ", calls RecordResolution(" + resolution + ")");
                p0.RecordResolution(resolution);
            }
        }
    }
}
