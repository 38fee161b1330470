using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class AlphaNumericComparator
	{
		public static int Compare(string x, string y)
		{
			x = x ?? string.Empty;
			y = y ?? string.Empty;

			int i = 0, j = 0;
			while (i < x.Length && j < y.Length)
			{
				if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
				{
					int si = i, sj = j;
					while (i < x.Length && char.IsDigit(x[i])) i++;
					while (j < y.Length && char.IsDigit(y[j])) j++;

					var result = CompareNumbers(x.Substring(si, i - si), y.Substring(sj, j - sj));
					if (result != 0)
					{
						return result;
					}
				}
				else
				{
					int si = i, sj = j;
					while (i < x.Length && !char.IsDigit(x[i])) i++;
					while (j < y.Length && !char.IsDigit(y[j])) j++;

					var result = string.Compare(x.Substring(si, i - si), y.Substring(sj, j - sj), StringComparison.CurrentCultureIgnoreCase);
					if (result != 0)
					{
						return result;
					}
				}
			}

			return (x.Length - i).CompareTo(y.Length - j);
		}

		// Two runs of digits by their value: without the leading zeros, the longer is the larger.
		private static int CompareNumbers(string a, string b)
		{
			a = a.TrimStart('0');
			b = b.TrimStart('0');
			return a.Length != b.Length ? a.Length.CompareTo(b.Length) : string.CompareOrdinal(a, b);
		}
	}
}
