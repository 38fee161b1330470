using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class TemplateManager
	{
		/// <summary>
		/// The user picks one of the templates whose IDs the list holds (separated by ';', ',' or '|'; all templates
		/// when it names none): a new entry made from it, or null when cancelled.
		/// </summary>
		public static Connection SelectTemplate(string templateIdList)
		{
			var ids = (templateIdList ?? string.Empty).Split(new[] { ';', ',', '|' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(id => id.Trim())
				.ToArray();

			var templates = ids.Length == 0
				? Templates.ToArray()
				: ids.Select(FindTemplate).Where(t => t != null).ToArray();

			if (templates.Length == 0 || Kernel.UIService == null)
			{
				return null;
			}

			var template = templates[0];
			if (templates.Length > 1)
			{
				var names = templates.Select(t => t.Name).ToArray();
				var chosen = Kernel.UIService.ShowSelectFromStringList(Properties.UIResources.lblTemplateName, Properties.UIResources.lblName, names);
				if (string.IsNullOrEmpty(chosen))
				{
					return null;
				}

				template = templates.FirstOrDefault(t => t.Name == chosen);
				if (template == null)
				{
					return null;
				}
			}

			var instance = template.Clone(false, true);
			InitializeTemplateInstance(instance);
			return instance;
		}

		/// <summary>
		/// Copies into the entry made from a template the chosen parts of the entry it opens for (a host).
		/// </summary>
		public static void ApplySpecificSettingsToTemplate(Connection destination, Connection source, bool copyGroup, bool copyVariables, bool copyCredentials, bool copyPlaylist, bool copyAppAndWeb, bool copyConnectionSpecificSettings, bool copyRestore)
		{
			if (destination == null || source == null)
			{
				return;
			}

			if (copyConnectionSpecificSettings)
			{
				destination.Host = source.Host;
				if (source.HostPort > 0)
				{
					destination.HostPort = source.HostPort;
				}
			}

			if (copyGroup)
			{
				destination.Group = source.Group;
			}

			if (copyVariables)
			{
				destination.AllowPasswordVariable = source.AllowPasswordVariable;
			}

			if (copyCredentials)
			{
				destination.CredentialConnectionID = source.CredentialConnectionID;
				destination.HostUserName = source.HostUserName;
				destination.HostDomain = source.HostDomain;
				destination.HostPassword = source.HostPassword;
				if (source.Credentials != null)
				{
					destination.Credentials = source.Credentials.Clone();
				}
			}

			if (copyPlaylist && source.PlayList != null)
			{
				destination.PlayList = source.PlayList;
			}

			if (copyAppAndWeb)
			{
				destination.Url = source.Url;
				destination.WebBrowserApplication = source.WebBrowserApplication;
				destination.WebBrowserUrl = source.WebBrowserUrl;
			}

			if (copyRestore)
			{
				destination.AutoReconnection = source.AutoReconnection;
			}
		}
	}
}
