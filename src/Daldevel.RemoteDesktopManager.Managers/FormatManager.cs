using System;
using System.Globalization;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class FormatManager
	{
		private static readonly string[] SizeUnits = { "B", "KB", "MB", "GB", "TB", "PB" };

		/// <summary>
		/// A size in bytes with the unit that fits (1.5 MB); with binary units (1024) unless decimal is asked.
		/// </summary>
		public static string FormatByteToString(long bytes, bool useDecimalUnits)
		{
			double divisor = useDecimalUnits ? 1000 : 1024;
			double value = bytes;
			int unit = 0;

			while (Math.Abs(value) >= divisor && unit < SizeUnits.Length - 1)
			{
				value /= divisor;
				unit++;
			}

			return unit == 0
				? string.Format(CultureInfo.CurrentCulture, "{0} {1}", bytes, SizeUnits[0])
				: string.Format(CultureInfo.CurrentCulture, "{0:0.##} {1}", value, SizeUnits[unit]);
		}

		public static string FormatDate(DateTime date, bool showTime = false)
		{
			return date.ToString(showTime ? GetDateTimeFormat() : GetDateFormat(), CultureInfo.CurrentCulture);
		}

		public static string FormatDate(DateTime? date, bool showTime = false)
		{
			return date.HasValue ? FormatDate(date.Value, showTime) : string.Empty;
		}

		public static string FormatDateTime(DateTime dateTime)
		{
			return FormatDate(dateTime, true);
		}

		public static string FormatFileSize(long bytes)
		{
			return FormatByteToString(bytes, false);
		}

		/// <summary>
		/// A duration as days, hours, minutes and seconds (2d 03:04:05).
		/// </summary>
		public static string FormatTimeSpan(TimeSpan timeSpan)
		{
			if (timeSpan < TimeSpan.Zero)
			{
				timeSpan = timeSpan.Negate();
			}

			var time = string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
			return timeSpan.Days > 0 ? string.Format(CultureInfo.InvariantCulture, "{0}d {1}", timeSpan.Days, time) : time;
		}

		/// <summary>
		/// The culture's date format, short unless the long one is asked.
		/// </summary>
		public static string GetDateFormat(bool longFormat = false)
		{
			var format = CultureInfo.CurrentCulture.DateTimeFormat;
			return longFormat ? format.LongDatePattern : format.ShortDatePattern;
		}

		/// <summary>
		/// The culture's date and time format; the date long and the time with seconds when asked.
		/// </summary>
		public static string GetDateTimeFormat(bool longDate = false, bool longTime = true)
		{
			var format = CultureInfo.CurrentCulture.DateTimeFormat;
			return (longDate ? format.LongDatePattern : format.ShortDatePattern) + " " + (longTime ? format.LongTimePattern : format.ShortTimePattern);
		}
	}
}
