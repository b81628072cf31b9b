/*
 * Bridges the Java purchase listener interface in both directions.
 * IPlayStorePurchaseListenerInvoker wraps a Java listener handle: it checks the type, keeps a
 * global class reference, looks up method IDs on first call and converts managed arguments into
 * JNI values. The static n_ callbacks run when Java calls a managed implementation. They resolve
 * the receiver and argument handles to managed objects without taking ownership, then forward the
 * call. The purchase result reaches OnInAppPurchaseFinished as an IInAppPurchaseResult, the
 * interface of the companion purchase-result file.
 */
using System;
using System.Text;
using Java.Interop;
using Android.Runtime;

namespace Com.Google.Android.Gms.Ads.Purchase {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.gms.ads.purchase']/interface[@name='PlayStorePurchaseListener']"
	[Register ("com/google/android/gms/ads/purchase/PlayStorePurchaseListener", "", "Com.Google.Android.Gms.Ads.Purchase.IPlayStorePurchaseListenerInvoker")]
	public partial interface IPlayStorePurchaseListener : IJavaObject {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.gms.ads.purchase']/interface[@name='PlayStorePurchaseListener']/method[@name='isValidPurchase' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("isValidPurchase", "(Ljava/lang/String;)Z", "GetIsValidPurchase_Ljava_lang_String_Handler:Com.Google.Android.Gms.Ads.Purchase.IPlayStorePurchaseListenerInvoker, GooglePlayServicesAds")]
		bool IsValidPurchase (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.gms.ads.purchase']/interface[@name='PlayStorePurchaseListener']/method[@name='onInAppPurchaseFinished' and count(parameter)=1 and parameter[1][@type='com.google.android.gms.ads.purchase.InAppPurchaseResult']]"
		[Register ("onInAppPurchaseFinished", "(Lcom/google/android/gms/ads/purchase/InAppPurchaseResult;)V", "GetOnInAppPurchaseFinished_Lcom_google_android_gms_ads_purchase_InAppPurchaseResult_Handler:Com.Google.Android.Gms.Ads.Purchase.IPlayStorePurchaseListenerInvoker, GooglePlayServicesAds")]
		void OnInAppPurchaseFinished (Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseResult p0);

	}

	/// <summary>
	/// No Java wrapper class is created for this invoker; it only wraps existing Java listener
	/// objects.
	/// </summary>
	[global::Android.Runtime.Register ("com/google/android/gms/ads/purchase/PlayStorePurchaseListener", DoNotGenerateAcw=true)]
	internal class IPlayStorePurchaseListenerInvoker : Java.Lang.Object, IPlayStorePurchaseListener {

		/// <summary>
		/// Loaded once per type and used only by Validate for the instance check.
		/// </summary>
		static readonly IntPtr java_class_ref = JNIEnv.FindClass ("com/google/android/gms/ads/purchase/PlayStorePurchaseListener");

		/// <summary>
		/// Global reference owned by this instance; it is released and zeroed in Dispose.
		/// </summary>
		IntPtr class_ref;

		public static IPlayStorePurchaseListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IPlayStorePurchaseListener> (handle, transfer);
		}

		/// <summary>
		/// A handle whose Java object is not a PlayStorePurchaseListener throws
		/// InvalidCastException before the base constructor stores it.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.google.android.gms.ads.purchase.PlayStorePurchaseListener"));
			return handle;
		}

		/// <summary>
		/// Zeroing after deletion keeps a repeated Dispose from freeing the same global reference
		/// twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// The class reference from GetObjectClass is local to the current JNI frame, so a global
		/// copy is kept and the local one freed.
		/// </summary>
		public IPlayStorePurchaseListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		protected override IntPtr ThresholdClass {
			get { return this.class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (IPlayStorePurchaseListenerInvoker); }
		}

		/// <summary>
		/// Static cache, so the delegate is created once and stays reachable for calls from Java.
		/// </summary>
		static Delegate cb_isValidPurchase_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetIsValidPurchase_Ljava_lang_String_Handler ()
		{
			if (cb_isValidPurchase_Ljava_lang_String_ == null)
				cb_isValidPurchase_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_IsValidPurchase_Ljava_lang_String_);
			return cb_isValidPurchase_Ljava_lang_String_;
		}

		/// <summary>
		/// native_p0 is the Java string argument. It is read into a managed string with
		/// DoNotTransfer because Java still owns the reference.
		/// </summary>
		static bool n_IsValidPurchase_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Google.Android.Gms.Ads.Purchase.IPlayStorePurchaseListener __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Gms.Ads.Purchase.IPlayStorePurchaseListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.IsValidPurchase (p0);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Zero until the first call, which resolves it against class_ref using the
		/// one-String-argument, boolean-result signature.
		/// </summary>
		IntPtr id_isValidPurchase_Ljava_lang_String_;
		public unsafe bool IsValidPurchase (string p0)
		{
			if (id_isValidPurchase_Ljava_lang_String_ == IntPtr.Zero)
				id_isValidPurchase_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "isValidPurchase", "(Ljava/lang/String;)Z");
			// The managed string is copied into a new Java string so it can be passed as a JValue.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			bool __ret = JNIEnv.CallBooleanMethod  (Handle, id_isValidPurchase_Ljava_lang_String_, new JValue (native_p0));
			// The local reference is freed right after the call returns, so repeated calls don't
			// build up local references in the current frame.
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		static Delegate cb_onInAppPurchaseFinished_Lcom_google_android_gms_ads_purchase_InAppPurchaseResult_;
#pragma warning disable 0169
		static Delegate GetOnInAppPurchaseFinished_Lcom_google_android_gms_ads_purchase_InAppPurchaseResult_Handler ()
		{
			if (cb_onInAppPurchaseFinished_Lcom_google_android_gms_ads_purchase_InAppPurchaseResult_ == null)
				cb_onInAppPurchaseFinished_Lcom_google_android_gms_ads_purchase_InAppPurchaseResult_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnInAppPurchaseFinished_Lcom_google_android_gms_ads_purchase_InAppPurchaseResult_);
			return cb_onInAppPurchaseFinished_Lcom_google_android_gms_ads_purchase_InAppPurchaseResult_;
		}

		/// <summary>
		/// Both the receiver and the result argument are borrowed references, so neither peer
		/// lookup takes ownership of them.
		/// </summary>
		static void n_OnInAppPurchaseFinished_Lcom_google_android_gms_ads_purchase_InAppPurchaseResult_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Google.Android.Gms.Ads.Purchase.IPlayStorePurchaseListener __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Gms.Ads.Purchase.IPlayStorePurchaseListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseResult p0 = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseResult> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnInAppPurchaseFinished (p0);
		}
#pragma warning restore 0169

		IntPtr id_onInAppPurchaseFinished_Lcom_google_android_gms_ads_purchase_InAppPurchaseResult_;
		public unsafe void OnInAppPurchaseFinished (Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseResult p0)
		{
			if (id_onInAppPurchaseFinished_Lcom_google_android_gms_ads_purchase_InAppPurchaseResult_ == IntPtr.Zero)
				id_onInAppPurchaseFinished_Lcom_google_android_gms_ads_purchase_InAppPurchaseResult_ = JNIEnv.GetMethodID (class_ref, "onInAppPurchaseFinished", "(Lcom/google/android/gms/ads/purchase/InAppPurchaseResult;)V");
			// The managed result is passed straight to JValue, which supplies its JNI handle for
			// the call.
			JNIEnv.CallVoidMethod  (Handle, id_onInAppPurchaseFinished_Lcom_google_android_gms_ads_purchase_InAppPurchaseResult_, new JValue (p0));
		}
	}

}
