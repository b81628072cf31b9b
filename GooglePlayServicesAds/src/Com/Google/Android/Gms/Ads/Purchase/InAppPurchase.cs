/*
 * Lets .NET code call a Java purchase object and lets Java call managed implementations of it. The
 * interface maps a product-id getter and two methods that take an int to Java names and signatures
 * through Register attributes. The invoker wraps a Java handle after checking its type. It keeps a
 * global reference to the object's class, and each managed call looks up its JNI method id once,
 * caches it and then calls through JNIEnv. In the other direction, the handler methods build and
 * cache delegates. These resolve the Java receiver to its managed object and forward the call to
 * the interface member.
 */
using System;
using Java.Interop;
using Android.Runtime;

namespace Com.Google.Android.Gms.Ads.Purchase {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.gms.ads.purchase']/interface[@name='InAppPurchase']"
	[Register ("com/google/android/gms/ads/purchase/InAppPurchase", "", "Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseInvoker")]
	public partial interface IInAppPurchase : IJavaObject {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.gms.ads.purchase']/interface[@name='InAppPurchase']/method[@name='getProductId' and count(parameter)=0]"
		string ProductId {
			// Handler name and assembly must match the invoker and assembly name, or calls from
			// Java into managed implementations cannot be bound.
			[Register ("getProductId", "()Ljava/lang/String;", "GetGetProductIdHandler:Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseInvoker, GooglePlayServicesAds")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.gms.ads.purchase']/interface[@name='InAppPurchase']/method[@name='recordPlayBillingResolution' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("recordPlayBillingResolution", "(I)V", "GetRecordPlayBillingResolution_IHandler:Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseInvoker, GooglePlayServicesAds")]
		void RecordPlayBillingResolution (int p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.gms.ads.purchase']/interface[@name='InAppPurchase']/method[@name='recordResolution' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("recordResolution", "(I)V", "GetRecordResolution_IHandler:Com.Google.Android.Gms.Ads.Purchase.IInAppPurchaseInvoker, GooglePlayServicesAds")]
		void RecordResolution (int p0);

	}

	[global::Android.Runtime.Register ("com/google/android/gms/ads/purchase/InAppPurchase", DoNotGenerateAcw=true)]
	internal class IInAppPurchaseInvoker : Java.Lang.Object, IInAppPurchase {

		/// <summary>
		/// Looked up once for the type and used only by Validate to test incoming handles.
		/// </summary>
		static readonly IntPtr java_class_ref = JNIEnv.FindClass ("com/google/android/gms/ads/purchase/InAppPurchase");

		/// <summary>
		/// Global reference to this wrapped object's runtime class, used for every method-id
		/// lookup; it stays valid until Dispose deletes it.
		/// </summary>
		IntPtr class_ref;

		public static IInAppPurchase GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IInAppPurchase> (handle, transfer);
		}

		/// <summary>
		/// Called from the base-constructor argument, so a handle of the wrong type throws
		/// InvalidCastException before anything is wrapped.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.google.android.gms.ads.purchase.InAppPurchase"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The guard and the reset to zero make a second Dispose skip the delete instead of
			// freeing the same global reference twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IInAppPurchaseInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// A local reference only lives for the current JNI frame, so it is promoted to a
			// global one and the local is released at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		protected override IntPtr ThresholdClass {
			get { return this.class_ref; }
		}

		protected override Type ThresholdType {
			get { return typeof (IInAppPurchaseInvoker); }
		}

		static Delegate cb_getProductId;
#pragma warning disable 0169
		/// <summary>
		/// Creates the delegate on first request and returns the same instance after that; the
		/// Register attribute on the interface names this method.
		/// </summary>
		static Delegate GetGetProductIdHandler ()
		{
			if (cb_getProductId == null)
				cb_getProductId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetProductId);
			return cb_getProductId;
		}

		static IntPtr n_GetProductId (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer because the receiver reference belongs to the Java caller and must not
			// be released here.
			global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchase __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchase> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed string is copied into a new Java string, which becomes the return value.
			return JNIEnv.NewString (__this.ProductId);
		}
#pragma warning restore 0169

		/// <summary>
		/// Zero means not yet looked up; the id comes from this instance's class_ref on first use.
		/// </summary>
		IntPtr id_getProductId;
		public string ProductId {
			get {
				if (id_getProductId == IntPtr.Zero)
					id_getProductId = JNIEnv.GetMethodID (class_ref, "getProductId", "()Ljava/lang/String;");
				// TransferLocalRef lets GetString release the local reference that
				// CallObjectMethod returned.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getProductId), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_recordPlayBillingResolution_I;
#pragma warning disable 0169
		/// <summary>
		/// Same one-time delegate caching as the product-id handler, with a signature that carries
		/// the int argument.
		/// </summary>
		static Delegate GetRecordPlayBillingResolution_IHandler ()
		{
			if (cb_recordPlayBillingResolution_I == null)
				cb_recordPlayBillingResolution_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_RecordPlayBillingResolution_I);
			return cb_recordPlayBillingResolution_I;
		}

		static void n_RecordPlayBillingResolution_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchase __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchase> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Forwards the Java int unchanged to the managed implementation.
			__this.RecordPlayBillingResolution (p0);
		}
#pragma warning restore 0169

		IntPtr id_recordPlayBillingResolution_I;
		public unsafe void RecordPlayBillingResolution (int p0)
		{
			if (id_recordPlayBillingResolution_I == IntPtr.Zero)
				id_recordPlayBillingResolution_I = JNIEnv.GetMethodID (class_ref, "recordPlayBillingResolution", "(I)V");
			// The int is wrapped in a JValue so it matches the "(I)V" signature used for the
			// lookup.
			JNIEnv.CallVoidMethod  (Handle, id_recordPlayBillingResolution_I, new JValue (p0));
		}

		static Delegate cb_recordResolution_I;
#pragma warning disable 0169
		/// <summary>
		/// Delegate is built once and reused on later registrations.
		/// </summary>
		static Delegate GetRecordResolution_IHandler ()
		{
			if (cb_recordResolution_I == null)
				cb_recordResolution_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_RecordResolution_I);
			return cb_recordResolution_I;
		}

		static void n_RecordResolution_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchase __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Gms.Ads.Purchase.IInAppPurchase> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.RecordResolution (p0);
		}
#pragma warning restore 0169

		IntPtr id_recordResolution_I;
		public unsafe void RecordResolution (int p0)
		{
			// The method id is resolved lazily against class_ref and kept for later calls on this
			// instance.
			if (id_recordResolution_I == IntPtr.Zero)
				id_recordResolution_I = JNIEnv.GetMethodID (class_ref, "recordResolution", "(I)V");
			JNIEnv.CallVoidMethod  (Handle, id_recordResolution_I, new JValue (p0));
		}

	}

}
