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
	}
}
