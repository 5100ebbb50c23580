// Stand-in for the Unity engine (UnityEngine.Analytics): every call logs one line and sends nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum Gender { Male, Female, Unknown }
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		/// <summary>
		/// Only logs and always returns Ok; Unity sends events to its service and can report
		/// failures.
		/// </summary>
		static AnalyticsResult Record(string line) { Debug.Log("Analytics: " + line); return AnalyticsResult.Ok; }

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			return Record(customEventName + (eventData == null ? "" : " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}"));
		}
		public static AnalyticsResult SetUserGender(Gender gender) { return Record("gender " + gender); }
		public static AnalyticsResult SetUserBirthYear(int birthYear) { return Record("birth year " + birthYear); }
		public static AnalyticsResult Transaction(string productId, decimal amount, string currency) { return Record("transaction " + productId + " " + amount + " " + currency); }
	}
}
