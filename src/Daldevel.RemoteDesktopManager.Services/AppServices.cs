using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class LocalizationService : ILocalizationService
	{
		public string ServiceName => "Localization Service";

		public CultureInfo InitialCultureInfo => LocalizationManager.InitialCultureInfo;

		public CultureInfo CreateCultureInfo(string cultureName)
		{
			return LocalizationManager.CreateCultureInfo(cultureName);
		}

		public string GetEnumText<T>(T value) where T : struct
		{
			return LocalizationManager.GetEnumText(value);
		}
	}

	public class TrackingService : ITrackingService
	{
		public string ServiceName => "Tracking Service";

		/// <summary>
		/// The campaign the web links opened from the Online subscription screens carry.
		/// </summary>
		public string CampaignRDMO => "RDMMacFreeRDMO";
	}

	public class UpdateService : IUpdateService
	{
		private static readonly XNamespace Sparkle = "http://www.andymatuschak.org/xml-namespaces/sparkle";

		public string ServiceName => "Update Service";

		/// <summary>
		/// Reads the update feed of the product (the beta one when the options ask for betas) on a worker thread and
		/// tells the user when it offers a newer version than the running one.
		/// </summary>
		public void CheckForUpdateAsync()
		{
			var application = Kernel.ApplicationService;

			if (application == null || application.Descriptor == null)
			{
				return;
			}

			var options = OptionManager.Options;
			var beta = options != null && (options.CheckForUpdateIncludeBeta || options.CheckForUpdateType == AutoUpdateType.SearchForBetaOnly);
			var feedUrl = beta ? application.Descriptor.UpdateFeedBetaUrl : application.Descriptor.UpdateFeedUrl;

			if (string.IsNullOrEmpty(feedUrl))
			{
				return;
			}

			Version running;
			Version.TryParse(application.Version, out running);

			Task.Run(() =>
			{
				try
				{
					string xml;
					using (var client = new WebClient())
					{
						xml = client.DownloadString(feedUrl);
					}

					var latest = LatestVersion(xml);

					if (latest != null && running != null && latest > running)
					{
						Kernel.UserNotificationService.ShowStatusToolTip(application.Descriptor.ApplicationName, "Version " + latest + " is available.", null);
					}
				}
				catch (Exception ex)
				{
					LogManager.LogDebug(ex);
				}
			});
		}

		/// <summary>
		/// The highest version an appcast offers (sparkle:version or sparkle:shortVersionString of its enclosures).
		/// </summary>
		private static Version LatestVersion(string xml)
		{
			var document = XDocument.Parse(xml);
			Version latest = null;

			foreach (var enclosure in document.Descendants("enclosure"))
			{
				var text = (string)enclosure.Attribute(Sparkle + "shortVersionString") ?? (string)enclosure.Attribute(Sparkle + "version");
				Version version;

				if (text != null && Version.TryParse(text, out version) && (latest == null || version > latest))
				{
					latest = version;
				}
			}

			return latest;
		}
	}

	public class UserNotificationService : IUserNotificationService
	{
		public string ServiceName => "User Notification Service";

		/// <summary>
		/// Shows a notification of the system (the notification center).
		/// </summary>
		public void ShowStatusToolTip(string title, string message, IImage image)
		{
			var notification = new NSUserNotification
			{
				Title = title ?? string.Empty,
				InformativeText = message ?? string.Empty,
			};

			NSUserNotificationCenter.DefaultUserNotificationCenter.DeliverNotification(notification);
		}
	}

	public class VariableService : IVariableService
	{
		private static readonly Regex VariablePattern = new Regex(@"\$(?<name>[A-Z0-9_]+)\$", RegexOptions.IgnoreCase);
		private static readonly Regex EnvironmentPattern = new Regex(@"%(?<name>[A-Za-z0-9_]+)%|\$\{(?<name>[A-Za-z0-9_]+)\}");

		private readonly List<Variable> variables = new List<Variable>
		{
			new Variable("HOST", "Host", VariableMode.Session, VariableMode.Parent),
			new Variable("PORT", "Port", VariableMode.Session, VariableMode.Parent),
			new Variable("USERNAME", "User name", VariableMode.Session, VariableMode.Parent),
			new Variable("DOMAIN", "Domain", VariableMode.Session, VariableMode.Parent),
			new Variable("PASSWORD", "Password", VariableMode.Session, VariableMode.Parent),
			new Variable("NAME", "Entry name", VariableMode.Session, VariableMode.Parent),
			new Variable("GROUP", "Folder", VariableMode.Session, VariableMode.Parent),
			new Variable("DESCRIPTION", "Description", VariableMode.Session, VariableMode.Parent),
			new Variable("URL", "URL", VariableMode.Session, VariableMode.Parent),
			new Variable("CONNECTION_ID", "Entry ID", VariableMode.Session),
		};

		public string ServiceName => "Variable Service";

		public List<Variable> Variables => variables;

		/// <summary>
		/// The variables of the process environment with their value on this computer.
		/// </summary>
		public EnvironmentVariable[] EnvironmentVariables
		{
			get
			{
				return Environment.GetEnvironmentVariables().Cast<DictionaryEntry>()
					.OrderBy(e => (string)e.Key, StringComparer.OrdinalIgnoreCase)
					.Select(e => new EnvironmentVariable("%" + e.Key + "%", (string)e.Value))
					.ToArray();
			}
		}

		/// <summary>
		/// The variables whose value does not depend on an entry (the computer and the user).
		/// </summary>
		public IEnumerable<Variable> GetDefaultVariables()
		{
			return DefaultValues().Select(p => new Variable(p.Key, p.Key) { Value = p.Value });
		}

		public IEnumerable<Variable> GetParentVariables()
		{
			return variables.Where(v => v.IsSupportedMode(VariableMode.Parent))
				.Select(v => new Variable(v.GetFormatedName(VariableMode.Parent), v.Description, VariableMode.Parent) { Value = v.Description });
		}

		/// <summary>
		/// A copy of the entry whose host, user name, domain and URL have their variables replaced.
		/// </summary>
		public Connection ApplyVariables(bool forceResolve, bool promptForValues, Connection connection)
		{
			if (connection == null)
			{
				return null;
			}

			var result = connection.Clone();
			result.Host = ReplaceVariables(result.Host, connection);
			result.HostUserName = ReplaceVariables(result.HostUserName, connection);
			result.HostDomain = ReplaceVariables(result.HostDomain, connection);
			result.Url = ReplaceVariables(result.Url, connection);
			return result;
		}

		/// <summary>
		/// Replaces the environment variables (%NAME% or ${NAME}), a leading ~ and the default variables.
		/// </summary>
		public string ExpandVariables(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}

			var result = EnvironmentPattern.Replace(value, m => Environment.GetEnvironmentVariable(m.Groups["name"].Value) ?? m.Value);

			if (result == "~" || result.StartsWith("~/"))
			{
				result = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + result.Substring(1);
			}

			var defaults = DefaultValues();
			return VariablePattern.Replace(result, m =>
			{
				string found;
				return defaults.TryGetValue(m.Groups["name"].Value.ToUpperInvariant(), out found) ? found : m.Value;
			});
		}

		/// <summary>
		/// Replaces $PARENT_NAME$ with the value of NAME on the entry's parent (its parents too when recursive).
		/// </summary>
		public string ReplaceParentVariables(string value, Connection connection, bool recursive)
		{
			if (string.IsNullOrEmpty(value) || connection == null || connection.Parent == null)
			{
				return value;
			}

			var parent = connection.Parent;
			var result = VariablePattern.Replace(value, m =>
			{
				var name = m.Groups["name"].Value.ToUpperInvariant();
				if (!name.StartsWith("PARENT_"))
				{
					return m.Value;
				}

				string found;
				return EntryValues(parent).TryGetValue(name.Substring("PARENT_".Length), out found) ? found : m.Value;
			});

			return recursive && result != value ? ReplaceParentVariables(result, parent, true) : result;
		}

		public string ReplaceVariables(string value, Connection connection)
		{
			return ReplaceVariables(value, false, false, connection);
		}

		/// <summary>
		/// Replaces the variables of the entry ($HOST$, $USERNAME$, ...), of its parent and of the environment;
		/// the values are URL-encoded or escaped (quotes doubled) when asked.
		/// </summary>
		public string ReplaceVariables(string value, bool urlEncode, bool escape, Connection connection)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}

			var values = connection != null ? EntryValues(connection) : new Dictionary<string, string>();
			var result = VariablePattern.Replace(value, m =>
			{
				string found;
				if (!values.TryGetValue(m.Groups["name"].Value.ToUpperInvariant(), out found))
				{
					return m.Value;
				}

				found = found ?? string.Empty;

				if (escape)
				{
					found = found.Replace("\"", "\"\"");
				}

				return urlEncode ? HttpUtility.UrlEncode(found) : found;
			});

			result = ReplaceParentVariables(result, connection, true);
			return ExpandVariables(result);
		}

		private static Dictionary<string, string> DefaultValues()
		{
			return new Dictionary<string, string>
			{
				{ "WINDOWS_USERNAME", Environment.UserName },
				{ "WINDOWS_DOMAIN", Environment.UserDomainName },
				{ "COMPUTER_NAME", Environment.MachineName },
				{ "MY_DOCUMENTS", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) },
				{ "DATE", DateTime.Now.ToShortDateString() },
				{ "TIME", DateTime.Now.ToShortTimeString() },
			};
		}

		private static Dictionary<string, string> EntryValues(Connection connection)
		{
			var port = ConnectionTypeManager.GetHostPort(connection);

			return new Dictionary<string, string>
			{
				{ "HOST", ConnectionTypeManager.GetHost(connection) },
				{ "PORT", port > 0 ? port.ToString(CultureInfo.InvariantCulture) : string.Empty },
				{ "USERNAME", ConnectionTypeManager.GetHostUserName(connection, true) },
				{ "DOMAIN", ConnectionTypeManager.GetHostDomain(connection, true) },
				{ "PASSWORD", ConnectionTypeManager.GetHostPassword(connection, true) },
				{ "NAME", connection.Name },
				{ "GROUP", connection.Group },
				{ "DESCRIPTION", connection.Description },
				{ "URL", ConnectionTypeManager.GetUrl(connection) },
				{ "CONNECTION_ID", connection.ID.ToString() },
			};
		}
	}
}
