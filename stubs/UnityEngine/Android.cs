// Stand-in for Unity 4's Android bridge (not Unity, no phone): answers only the telephony and time
// zone calls the game makes. This machine has no SIM; the host may set the countries, the phone type
// and the time zone id.
using System;

namespace UnityEngine
{
	public static class Phone
	{
		public static string SimCountryIso, NetworkCountryIso, TimeZoneId;
		public static int PhoneType;

		internal static void Reset()
		{
			SimCountryIso = NetworkCountryIso = "";
			PhoneType = 0;
			TimeZoneId = TimeZoneInfo.Local.Id;
		}
	}

	public class AndroidJavaObject
	{
		protected readonly string className;
		public AndroidJavaObject(string className) { this.className = className; }

		public T Call<T>(string methodName, params object[] args)
		{
			object result = methodName switch
			{
				"getSystemService" => new AndroidJavaObject("android.telephony.TelephonyManager"),
				"getSimCountryIso" => Phone.SimCountryIso,
				"getNetworkCountryIso" => Phone.NetworkCountryIso,
				"getPhoneType" => Phone.PhoneType,
				"getID" => Phone.TimeZoneId,
				_ => throw new InvalidOperationException(className + "." + methodName + " is not answered here"),
			};
			return (T)result;
		}

		public T GetStatic<T>(string fieldName)
		{
			object result = fieldName switch
			{
				"currentActivity" => new AndroidJavaObject("android.app.Activity"),
				"TELEPHONY_SERVICE" => "phone",
				"PHONE_TYPE_CDMA" => 2,
				_ => throw new InvalidOperationException(className + "." + fieldName + " is not answered here"),
			};
			return (T)result;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (methodName != "getDefault") throw new InvalidOperationException(className + "." + methodName + " is not answered here");
			return (T)(object)new AndroidJavaObject("java.util.TimeZone");
		}
	}
}
