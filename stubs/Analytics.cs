// Stand-ins for the analytics services Firebase Analytics and GameAnalytics: each event is written to the log.
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public const string EventLevelStart = "level_start";
		public const string EventPostScore = "post_score";
		public const string EventSelectContent = "select_content";
		public const string ParameterScore = "score";

		public static void LogEvent(string name) => LogEvent(name, new Parameter[0]);

		public static void LogEvent(string name, string parameterName, double parameterValue) =>
			LogEvent(name, new Parameter(parameterName, parameterValue));

		public static void LogEvent(string name, params Parameter[] parameters) =>
			Debug.Log("Firebase event " + name + "(" + string.Join(", ", parameters.Select(p => p.text)) + ")");
	}

	public class Parameter
	{
		internal readonly string text;

		public Parameter(string parameterName, long parameterValue) : this(parameterName, (object)parameterValue)
		{
		}

		public Parameter(string parameterName, double parameterValue) : this(parameterName, (object)parameterValue)
		{
		}

		public Parameter(string parameterName, string parameterValue) : this(parameterName, (object)parameterValue)
		{
		}

		private Parameter(string parameterName, object parameterValue)
		{
			text = parameterName + "=" + parameterValue;
		}
	}
}

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		public static void Initialize() => Debug.Log("GameAnalytics initialized");

		public static void NewDesignEvent(string eventName) => Debug.Log("GameAnalytics design event " + eventName);

		public static void NewDesignEvent(string eventName, float eventValue) =>
			Debug.Log("GameAnalytics design event " + eventName + " = " + eventValue);

		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType) =>
			Debug.Log("GameAnalytics business event " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType);
	}
}
