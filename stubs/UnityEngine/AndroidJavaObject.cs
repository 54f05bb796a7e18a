// Stand-in for the Unity engine (not the engine itself): AndroidJavaClass and AndroidJavaObject, the app shell's activity (ads and music), whose calls are logged.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		internal readonly string javaName;

		internal AndroidJavaObject(string javaName) { this.javaName = javaName; }

		public void Call(string methodName, params object[] args)
		{
			Log("Call", methodName, args);
		}

		// The shell's hasVideoAds answers true, like the ad stand-in; anything else its default
		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			Log("Call", methodName, args);
			if (methodName == "hasVideoAds" && typeof(ReturnType) == typeof(bool))
				return (ReturnType)(object)true;
			return default(ReturnType);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Log("CallStatic", methodName, args);
		}

		// A static field; an object one (the currentActivity) is an object of that name
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			Debug.Log("AndroidJava: " + javaName + " GetStatic " + fieldName);
			if (typeof(FieldType) == typeof(AndroidJavaObject))
				return (FieldType)(object)new AndroidJavaObject(javaName + "." + fieldName);
			return default(FieldType);
		}

		void Log(string kind, string member, object[] args)
		{
			Debug.Log("AndroidJava: " + javaName + " " + kind + " " + member + "(" + string.Join(", ", args) + ")");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
