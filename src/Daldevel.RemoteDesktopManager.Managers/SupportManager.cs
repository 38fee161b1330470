using System;
using System.Linq;
using System.Text;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class SupportManager
	{
		private static string[] ExcludedTypes
		{
			get
			{
				var settings = ConnectionManager.DataSourceSettings;
				return settings != null && settings.ExcludedTypes != null ? settings.ExcludedTypes : new string[0];
			}
		}

		/// <summary>New entries of the type can be added: it is offered and so is its sub-type.</summary>
		public static bool IsAddSupport(IConnectionTypeDescriptor descriptor)
		{
			return IsSupported(descriptor) && IsSubTypeSupported(descriptor.SubType);
		}

		public static bool IsSubTypeSupported(string subType)
		{
			if (string.IsNullOrEmpty(subType))
			{
				return true;
			}

			return !ExcludedTypes.Contains(subType, StringComparer.OrdinalIgnoreCase);
		}

		public static bool IsSupported(IConnectionTypeDescriptor descriptor)
		{
			if (descriptor == null)
			{
				return false;
			}

			return string.IsNullOrEmpty(descriptor.TypeID) || !ExcludedTypes.Contains(descriptor.TypeID, StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>Sends the support a description of this installation: version, system, memory and data source.</summary>
		public static void SendDiagnostic()
		{
			var body = new StringBuilder();
			body.AppendLine("Application: " + ApplicationManager.ApplicationName + " " + ApplicationManager.Version);
			body.AppendLine("Operating system: " + Environment.OSVersion);
			body.AppendLine("Runtime: " + Environment.Version + (ApplicationManager.Is64Bit ? " (64-bit)" : " (32-bit)"));
			body.AppendLine("Memory: " + ApplicationManager.MemoryUsageText);
			body.AppendLine("Running since: " + ApplicationManager.RunningSinceText);

			var dataSource = ConnectionManager.DataSource;
			if (dataSource != null)
			{
				body.AppendLine("Data source: " + dataSource.Name + " (" + dataSource.GetType().Name + ")");
				body.AppendLine("Entries: " + ConnectionManager.Connections.Length);
			}

			body.AppendLine("Offline: " + OfflineManager.IsOffline);

			RDMOManager.SendSupportMessage("Diagnostic - " + ApplicationManager.ApplicationName, body.ToString(), true);
		}
	}
}
