// Stand-in for Firebase Analytics: accepts events and the user id, and keeps nothing.
namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public static void LogEvent(string name) { }

		public static void LogEvent(string name, params Parameter[] parameters) { }

		public static void LogEvent(string name, string parameterName, int parameterValue) { }

		public static void SetUserId(string userId) { }
	}

	public class Parameter
	{
		public Parameter(string parameterName, long parameterValue) { }

		public Parameter(string parameterName, string parameterValue) { }
	}
}
