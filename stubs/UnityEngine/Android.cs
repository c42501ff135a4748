// Stands in for Unity's Android Java bridge (AndroidJavaClass/AndroidJavaObject): only the device-id lookup LoginManager makes, answered from env ANDROID_ID.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected readonly string className;

		public AndroidJavaObject(string className)
		{
			this.className = className;
		}

		public T Call<T>(string methodName)
		{
			if (className == "android.app.Activity" && methodName == "getContentResolver") return (T)(object)new AndroidJavaObject("android.content.ContentResolver");
			// Any other call throws a plain Exception here; Unity throws AndroidJavaException.
			throw new Exception("java.lang.NoSuchMethodError: " + className + "." + methodName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}

		public T GetStatic<T>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("android.app.Activity");
			throw new Exception("java.lang.NoSuchFieldError: " + className + "." + fieldName);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			// The arguments are ignored, so any key asked of getString gives this same id.
			if (className == "android.provider.Settings$Secure" && methodName == "getString")
			{
				string id = Environment.GetEnvironmentVariable("ANDROID_ID");
				return (T)(object)(string.IsNullOrEmpty(id) ? "0000000000000000" : id);
			}
			throw new Exception("java.lang.NoSuchMethodError: " + className + "." + methodName);
		}
	}
}
