using System;
using System.Linq;
using System.Reflection;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class ResourceManager
	{
		private static readonly Type[] Sources = { typeof(UIResources), typeof(MsgResources), typeof(BusinessResources), typeof(LinkConsts) };

		/// <summary>The text of that name; the name itself when no resource has it.</summary>
		public static string Localize(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return name;
			}

			foreach (var source in Sources)
			{
				var property = source.GetProperty(name, BindingFlags.Public | BindingFlags.Static);
				if (property != null && property.PropertyType == typeof(string))
				{
					return (string)property.GetValue(null);
				}

				var field = source.GetField(name, BindingFlags.Public | BindingFlags.Static);
				if (field != null && field.FieldType == typeof(string))
				{
					return (string)field.GetValue(null);
				}
			}

			return name;
		}
	}
}
