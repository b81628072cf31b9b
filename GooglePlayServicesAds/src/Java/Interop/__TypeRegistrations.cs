/*
 * Registers the Java packages covered here with the Android runtime's type manager, pairing each
 * package prefix with a function that maps a Java class name to a managed Type. Each lookup
 * function builds its mapping table on its first call and hands it to Lookup, which finds the
 * matching entry and resolves the managed type name.
 */
using System;
using Java.Interop;
using Android.Runtime;

namespace Java.Interop {
	class __TypeRegistrations {

		static string[] package_com_google_android_gms_ads_mappings;
		static string[] package_com_google_android_gms_analytics_mappings;

		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (
					new string[]{
						"com/google/android/gms/ads",
						"com/google/android/gms/analytics",
					},
					new Converter<string, Type>[]{
						lookup_com_google_android_gms_ads_package,
						lookup_com_google_android_gms_analytics_package,
					});
		}

		/// <summary>
		/// Returns null when the Java name has no entry, or when Type.GetType cannot resolve the
		/// mapped name.
		/// </summary>
		static Type Lookup (string[] mappings, string javaType)
		{
			// Translate to C# type
			var t = TypeManager.LookupTypeMapping (mappings, javaType);
			if (t == null) {
				// No mapping
				return null;
			}
			// Type.GetType(string) returns null rather than throwing when the name cannot be
			// resolved.
			return Type.GetType (t);
		}

		static Type lookup_com_google_android_gms_ads_package (string klass)
		{
			if (package_com_google_android_gms_ads_mappings == null) {
				// Each entry is a pair written as "java/name:Managed.Name"; for example,
				// "com/google/android/gms/ads/AdView" pairs with "Android.Gms.Ads.AdView".
				package_com_google_android_gms_ads_mappings = new string[]{
					"com/google/android/gms/ads/AdActivity:Android.Gms.Ads.AdActivity",
					"com/google/android/gms/ads/AdListener:Android.Gms.Ads.AdListener",
					"com/google/android/gms/ads/AdRequest:Android.Gms.Ads.AdRequest",
					"com/google/android/gms/ads/AdRequest$Builder:Android.Gms.Ads.AdRequest/Builder",
					"com/google/android/gms/ads/AdSize:Android.Gms.Ads.AdSize",
					"com/google/android/gms/ads/AdView:Android.Gms.Ads.AdView",
					"com/google/android/gms/ads/InterstitialAd:Android.Gms.Ads.InterstitialAd",
				};
			}
			return Lookup (package_com_google_android_gms_ads_mappings, klass);
		}

		static Type lookup_com_google_android_gms_analytics_package (string klass)
		{
			if (package_com_google_android_gms_analytics_mappings == null) {
				package_com_google_android_gms_analytics_mappings = new string[]{
					"com/google/android/gms/analytics/Logger$LogLevel:Com.Google.Android.Gms.Analytics.LoggerLogLevel",
				};
			}
			// The analytics table has a single entry, for the nested Java type Logger$LogLevel.
			return Lookup (package_com_google_android_gms_analytics_mappings, klass);
		}
	}
}
