/*
 * Binds a Java listener interface whose only callback receives an in-app purchase object, in both
 * directions. Managed code calls a Java listener through the invoker, which checks the handle type
 * and caches a global class reference and the callback's method id. Java calls a managed listener
 * through a cached delegate, which wraps both the receiver and the purchase handle as managed
 * objects before forwarding. The purchase argument travels as an IInAppPurchase, so it uses the
 * binding in the purchase file.
 */
using System;
using Java.Interop;
using Android.Runtime;

namespace Com.Google.Android.Gms.Ads.Purchase {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.gms.ads.purchase']/interface[@name='InAppPurchaseListener']"
	[Register ("com/google/android/gms/ads/purchase/InAppPurchaseListener", "", "Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseListenerInvoker")]
	public partial interface IInAppPurchaseListener : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.gms.ads.purchase']/interface[@name='InAppPurchaseListener']/method[@name='onInAppPurchaseRequested' and count(parameter)=1 and parameter[1][@type='com.google.android.gms.ads.purchase.InAppPurchase']]"
		[Register ("onInAppPurchaseRequested", "(Lcom/google/android/gms/ads/purchase/InAppPurchase;)V", "GetOnInAppPurchaseRequested_Lcom_google_android_gms_ads_purchase_InAppPurchase_Handler:Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseListenerInvoker, GooglePlayServicesAds")]
		void OnInAppPurchaseRequested (Com.Google.Android.Gms.Ads.Purchase.IInAppPurchase p0);

	}

	[global::Android.Runtime.Register ("com/google/android/gms/ads/purchase/InAppPurchaseListener", DoNotGenerateAcw=true)]
	internal class IInAppPurchaseListenerInvoker : Java.Lang.Object, IInAppPurchaseListener {

		/// <summary>
		/// Loaded once for the type; only Validate uses it, to reject handles that are not
		/// instances of the listener interface.
		/// </summary>
		static readonly IntPtr java_class_ref = JNIEnv.FindClass ("com/google/android/gms/ads/purchase/InAppPurchaseListener");

		IntPtr class_ref;

		public static IInAppPurchaseListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IInAppPurchaseListener> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base-constructor argument, so a mismatched handle fails before the base
		/// object takes it over.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.google.android.gms.ads.purchase.InAppPurchaseListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Deletes the class reference at most once; zeroing it makes repeated Dispose calls
			// harmless.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// The class comes back as a local reference, which is kept as a global one for later
		/// method-id lookups and then released.
		/// </summary>
		public IInAppPurchaseListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		protected override IntPtr ThresholdClass {
			get { return this.class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (IInAppPurchaseListenerInvoker); }
		}

		static Delegate cb_onInAppPurchaseRequested_Lcom_google_android_gms_ads_purchase_InAppPurchase_;
#pragma warning disable 0169
		/// <summary>
		/// Creates the callback delegate on first request and caches it in the static field, so
		/// each request returns the same delegate.
		/// </summary>
		static Delegate GetOnInAppPurchaseRequested_Lcom_google_android_gms_ads_purchase_InAppPurchase_Handler ()
		{
			if (cb_onInAppPurchaseRequested_Lcom_google_android_gms_ads_purchase_InAppPurchase_ == null)
				cb_onInAppPurchaseRequested_Lcom_google_android_gms_ads_purchase_InAppPurchase_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnInAppPurchaseRequested_Lcom_google_android_gms_ads_purchase_InAppPurchase_);
			return cb_onInAppPurchaseRequested_Lcom_google_android_gms_ads_purchase_InAppPurchase_;
		}

		static void n_OnInAppPurchaseRequested_Lcom_google_android_gms_ads_purchase_InAppPurchase_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// The receiver reference is owned by the Java caller, hence DoNotTransfer.
			global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseListener __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The purchase handle is also borrowed from the caller's frame, so it is wrapped
			// without taking ownership.
			global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchase p0 = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchase> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnInAppPurchaseRequested (p0);
		}
#pragma warning restore 0169

		IntPtr id_onInAppPurchaseRequested_Lcom_google_android_gms_ads_purchase_InAppPurchase_;
		public unsafe void OnInAppPurchaseRequested (Com.Google.Android.Gms.Ads.Purchase.IInAppPurchase p0)
		{
			// Looked up once per instance with the full object signature and cached in the field
			// above.
			if (id_onInAppPurchaseRequested_Lcom_google_android_gms_ads_purchase_InAppPurchase_ == IntPtr.Zero)
				id_onInAppPurchaseRequested_Lcom_google_android_gms_ads_purchase_InAppPurchase_ = JNIEnv.GetMethodID (class_ref, "onInAppPurchaseRequested", "(Lcom/google/android/gms/ads/purchase/InAppPurchase;)V");
			// The JValue carries the handle of the managed purchase wrapper to Java.
			JNIEnv.CallVoidMethod  (Handle, id_onInAppPurchaseRequested_Lcom_google_android_gms_ads_purchase_InAppPurchase_, new JValue (p0));
		}
	}

}
