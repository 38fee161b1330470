// Stands in for the date extension methods of Daldevel.Utils (the bounds of the day a moment falls in).
using System;

namespace Daldevel.Utils
{
	public static class DateTimeExtensions
	{
		/// <summary>The first moment of the day of <paramref name="date"/> (midnight).</summary>
		public static DateTime GetStartOfDay(this DateTime date)
		{
			return date.Date;
		}

		/// <summary>The last moment of the day of <paramref name="date"/> (one tick before the next midnight).</summary>
		public static DateTime GetEndOfDay(this DateTime date)
		{
			return date.Date.AddDays(1).AddTicks(-1);
		}
	}
}
