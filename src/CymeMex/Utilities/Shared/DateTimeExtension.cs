using System;

namespace CymeMex.Utilities.Shared
{
	public static class DateTimeExtension
	{
		private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Seconds since 1970-01-01 UTC; a local time is taken to UTC first.
		/// </summary>
		public static double ConvertToUnixTimestamp(this DateTime date)
		{
			return (date.ToUniversalTime() - UnixEpoch).TotalSeconds;
		}

		/// <summary>
		/// The UTC time that lies the given seconds after 1970-01-01 UTC.
		/// </summary>
		public static DateTime ConvertFromUnixTimestamp(this double timestamp)
		{
			return UnixEpoch.AddSeconds(timestamp);
		}

		/// <summary>
		/// How long ago the time was, in its largest whole unit ("Just now", "1 minute ago",
		/// "3 days ago"), or null for a time never set.
		/// </summary>
		public static string DateTimeTimeSince(DateTime date)
		{
			if (date == DateTime.MinValue)
			{
				return null;
			}
			TimeSpan since = DateTime.UtcNow - date.ToUniversalTime();
			if (since.TotalMinutes < 1)
			{
				return "Just now";
			}
			int count = since.TotalDays >= 1 ? (int)since.TotalDays : since.TotalHours >= 1 ? (int)since.TotalHours : (int)since.TotalMinutes;
			string unit = since.TotalDays >= 1 ? "day" : since.TotalHours >= 1 ? "hour" : "minute";
			return count + " " + unit + (count == 1 ? "" : "s") + " ago";
		}
	}
}
