using System.Reflection;
using System.Text.RegularExpressions;

namespace Daldevel.RemoteDesktopManager
{
	public static class MethodBaseExtensions
	{
		/// <summary>
		/// The words of the name of the class that declares the method.
		/// </summary>
		public static string GetSummary(this MethodBase method)
		{
			if (method == null || method.DeclaringType == null)
			{
				return string.Empty;
			}

			return Regex.Replace(method.DeclaringType.Name, "(?<=[a-z0-9])(?=[A-Z])", " ");
		}
	}
}
