/*
 * Exposes a Java in-app purchase result to C# through the IInAppPurchaseResult interface and an
 * internal invoker class that wraps a JNI object handle. Calls run in two directions. Managed
 * callers use the invoker: it checks the handle against the Java interface, keeps a global
 * reference to the object's runtime class, looks up each Java method ID on first use and then
 * calls through JNI. Java callers reach the static n_ methods through delegates built by the
 * Get...Handler factories; these resolve the managed object for the handle and forward to its
 * member, turning strings and Intents back into JNI handles.
 */
using System;
using System.Text;
using Java.Interop;
using Android.Runtime;

namespace Com.Google.Android.Gms.Ads.Purchase {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.gms.ads.purchase']/interface[@name='InAppPurchaseResult']"
	[Register ("com/google/android/gms/ads/purchase/InAppPurchaseResult", "", "Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseResultInvoker")]
	public partial interface IInAppPurchaseResult : IJavaObject {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.gms.ads.purchase']/interface[@name='InAppPurchaseResult']/method[@name='isVerified' and count(parameter)=0]"
		bool IsVerified {
			// The third Register argument names the invoker factory that supplies the
			// Java-to-managed delegate for this getter, plus the assembly that holds it; the other
			// members follow the same pattern.
			[Register ("isVerified", "()Z", "GetIsVerifiedHandler:Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseResultInvoker, GooglePlayServicesAds")] get;
		}
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.gms.ads.purchase']/interface[@name='InAppPurchaseResult']/method[@name='getProductId' and count(parameter)=0]"
		string ProductId {
			[Register ("getProductId", "()Ljava/lang/String;", "GetGetProductIdHandler:Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseResultInvoker, GooglePlayServicesAds")] get;
		}
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.gms.ads.purchase']/interface[@name='InAppPurchaseResult']/method[@name='getPurchaseData' and count(parameter)=0]"
		global::Android.Content.Intent PurchaseData {
			[Register ("getPurchaseData", "()Landroid/content/Intent;", "GetGetPurchaseDataHandler:Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseResultInvoker, GooglePlayServicesAds")] get;
		}
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.gms.ads.purchase']/interface[@name='InAppPurchaseResult']/method[@name='getResultCode' and count(parameter)=0]"
		int ResultCode {
			[Register ("getResultCode", "()I", "GetGetResultCodeHandler:Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseResultInvoker, GooglePlayServicesAds")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.gms.ads.purchase']/interface[@name='InAppPurchaseResult']/method[@name='finishPurchase' and count(parameter)=0]"
		[Register ("finishPurchase", "()V", "GetFinishPurchaseHandler:Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseResultInvoker, GooglePlayServicesAds")]
		void FinishPurchase ();

	}

	/// <summary>
	/// DoNotGenerateAcw keeps the build from creating a Java callable wrapper for this class,
	/// because it only fronts Java objects that already implement the interface.
	/// </summary>
	[global::Android.Runtime.Register ("com/google/android/gms/ads/purchase/InAppPurchaseResult", DoNotGenerateAcw=true)]
	internal class IInAppPurchaseResultInvoker : Java.Lang.Object, IInAppPurchaseResult {

		/// <summary>
		/// Resolved once, when the type initializes, and used only by Validate for its instance
		/// check.
		/// </summary>
		static readonly IntPtr java_class_ref = JNIEnv.FindClass ("com/google/android/gms/ads/purchase/InAppPurchaseResult");

		/// <summary>
		/// Global reference to the wrapped object's actual runtime class. This invoker owns it and
		/// releases it in Dispose, and every method ID below is looked up against it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the managed peer for a handle; transfer says whether the caller's JNI reference
		/// is handed over or stays with the caller.
		/// </summary>
		public static IInAppPurchaseResult GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IInAppPurchaseResult> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base constructor call, so a handle of the wrong Java type throws
		/// InvalidCastException before any peer is set up.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.google.android.gms.ads.purchase.InAppPurchaseResult"));
			return handle;
		}

		/// <summary>
		/// The class reference is released before base disposal. Zeroing it afterwards means a
		/// second Dispose skips DeleteGlobalRef instead of deleting the same reference twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// GetObjectClass returns a local reference that is valid only in the current JNI frame. It
		/// is promoted to a global reference so the instance can keep it, and the local reference
		/// is deleted straight away.
		/// </summary>
		public IInAppPurchaseResultInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Gives the base Java.Lang.Object the cached runtime class of this peer, alongside
		/// ThresholdType below.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return this.class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (IInAppPurchaseResultInvoker); }
		}

		/// <summary>
		/// Kept in a static field so one delegate per member serves all instances and stays
		/// reachable while Java may call it.
		/// </summary>
		static Delegate cb_isVerified;
#pragma warning disable 0169
		/// <summary>
		/// Builds the delegate lazily on the first request and returns the cached one after that.
		/// </summary>
		static Delegate GetIsVerifiedHandler ()
		{
			if (cb_isVerified == null)
				cb_isVerified = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsVerified);
			return cb_isVerified;
		}

		/// <summary>
		/// jnienv and native__this are the JNI environment and the Java receiver. DoNotTransfer
		/// leaves ownership of the receiver reference with the Java caller.
		/// </summary>
		static bool n_IsVerified (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseResult __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseResult> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsVerified;
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance method ID. It is zero until the first access, which fills it from
		/// class_ref; later calls reuse it.
		/// </summary>
		IntPtr id_isVerified;
		public bool IsVerified {
			get {
				if (id_isVerified == IntPtr.Zero)
					id_isVerified = JNIEnv.GetMethodID (class_ref, "isVerified", "()Z");
				return JNIEnv.CallBooleanMethod  (Handle, id_isVerified);
			}
		}

		static Delegate cb_getProductId;
#pragma warning disable 0169
		static Delegate GetGetProductIdHandler ()
		{
			if (cb_getProductId == null)
				cb_getProductId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetProductId);
			return cb_getProductId;
		}

		static IntPtr n_GetProductId (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseResult __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseResult> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NewString creates a fresh Java string whose local reference is returned to Java as
			// the result.
			return JNIEnv.NewString (__this.ProductId);
		}
#pragma warning restore 0169

		IntPtr id_getProductId;
		public string ProductId {
			get {
				if (id_getProductId == IntPtr.Zero)
					id_getProductId = JNIEnv.GetMethodID (class_ref, "getProductId", "()Ljava/lang/String;");
				// CallObjectMethod returns a local reference, and TransferLocalRef lets GetString
				// release it after reading the characters.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getProductId), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getPurchaseData;
#pragma warning disable 0169
		static Delegate GetGetPurchaseDataHandler ()
		{
			if (cb_getPurchaseData == null)
				cb_getPurchaseData = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPurchaseData);
			return cb_getPurchaseData;
		}

		static IntPtr n_GetPurchaseData (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseResult __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseResult> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle hands Java a local reference to the object behind the managed
			// Intent.
			return JNIEnv.ToLocalJniHandle (__this.PurchaseData);
		}
#pragma warning restore 0169

		IntPtr id_getPurchaseData;
		public global::Android.Content.Intent PurchaseData {
			get {
				if (id_getPurchaseData == IntPtr.Zero)
					id_getPurchaseData = JNIEnv.GetMethodID (class_ref, "getPurchaseData", "()Landroid/content/Intent;");
				// The returned local reference is transferred, so the Intent peer takes it over
				// and the caller does not delete it.
				return global::Java.Lang.Object.GetObject<global::Android.Content.Intent> (JNIEnv.CallObjectMethod  (Handle, id_getPurchaseData), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getResultCode;
#pragma warning disable 0169
		static Delegate GetGetResultCodeHandler ()
		{
			if (cb_getResultCode == null)
				cb_getResultCode = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetResultCode);
			return cb_getResultCode;
		}

		static int n_GetResultCode (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseResult __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseResult> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ResultCode;
		}
#pragma warning restore 0169

		IntPtr id_getResultCode;
		public int ResultCode {
			get {
				if (id_getResultCode == IntPtr.Zero)
					id_getResultCode = JNIEnv.GetMethodID (class_ref, "getResultCode", "()I");
				// The method ID is cached the same way as for the other getters, and the Java int
				// is returned unchanged.
				return JNIEnv.CallIntMethod  (Handle, id_getResultCode);
			}
		}

		static Delegate cb_finishPurchase;
#pragma warning disable 0169
		static Delegate GetFinishPurchaseHandler ()
		{
			if (cb_finishPurchase == null)
				cb_finishPurchase = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_FinishPurchase);
			return cb_finishPurchase;
		}

		static void n_FinishPurchase (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseResult __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseResult> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Forwards a Java call to the managed implementation's FinishPurchase; it has no
			// result to marshal.
			__this.FinishPurchase ();
		}
#pragma warning restore 0169

		IntPtr id_finishPurchase;
		/// <summary>
		/// Calls the Java void method through the lazily cached method ID.
		/// </summary>
		public unsafe void FinishPurchase ()
		{
			if (id_finishPurchase == IntPtr.Zero)
				id_finishPurchase = JNIEnv.GetMethodID (class_ref, "finishPurchase", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_finishPurchase);
		}

	}

}
