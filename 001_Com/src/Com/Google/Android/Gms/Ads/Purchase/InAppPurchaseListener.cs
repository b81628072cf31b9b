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
}
