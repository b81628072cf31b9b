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
}
