/*
 * Presents template operations under the service name "TemplateService" as a stateless
 * pass-through to TemplateManager. Every property reads TemplateManager's matching list on each
 * access, and every method forwards its arguments and returns the result unchanged. The
 * constructor does nothing, so any setup or call ordering the templates need is handled inside
 * TemplateManager. Only CreateFromTemplate adds a value of its own, a fixed true argument.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class TemplateService : ITemplateService
	{
		public TemplateService()
		{

		}
		/// <summary>
		/// No field backs this or the other two lists; each get asks TemplateManager again, so
		/// callers see whatever list it holds at that moment.
		/// </summary>
		public SortableBindingList<Connection> LocalTemplates
		{
			get { return TemplateManager.LocalTemplates; }
		}
		public string ServiceName
		{
			get { return "TemplateService"; }
		}
		public SortableBindingList<Connection> SharedTemplates
		{
			get { return TemplateManager.SharedTemplates; }
		}
		public SortableBindingList<Connection> Templates
		{
			get { return TemplateManager.Templates; }
		}

		public void AddLocalTemplate(Connection connection)
		{
			TemplateManager.AddLocalTemplate(connection);
		}

		/// <summary>
		/// addConnection defaults to true; like every optional parameter here, the default is
		/// compiled into the caller, and calls made through ITemplateService use the interface's
		/// declared defaults rather than these.
		/// </summary>
		public void AddSharedTemplate(Connection connection, bool addConnection = true)
		{
			TemplateManager.AddSharedTemplate(connection, addConnection);
		}

		/// <summary>
		/// Seven flags default to true and two, applyVPN and applyCustomImage, default to false. A
		/// call passing only destination and source therefore enables every category except those
		/// two, as TemplateManager interprets them.
		/// </summary>
		public void ApplySpecificSettingsToTemplate(Connection destination, Connection source, bool applyHost = true, bool applyUsername = true, bool applyDomain = true, bool applyPassword = true, bool applyDescription = true, bool applyGroup = true, bool applyVPN = false, bool applyInformation = true, bool applyCustomImage = false)
		{
			TemplateManager.ApplySpecificSettingsToTemplate(destination, source, applyHost, applyUsername, applyDomain, applyPassword, applyDescription, applyGroup, applyVPN, applyInformation, applyCustomImage);
		}

		/// <summary>
		/// Five further overloads take a typed connection type instead of an id string, and C#
		/// picks among them by the argument's compile-time type. Only the two string-id overloads
		/// accept reset, which defaults to false.
		/// </summary>
		public Connection CreateDefaultTypeTemplate(string defaultTemplateTypeId, bool allowNull, string currentGroup, bool reset = false)
		{
			return TemplateManager.CreateDefaultTypeTemplate(defaultTemplateTypeId, allowNull, currentGroup, reset);
		}

		public Connection CreateDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId, bool allowNull, string currentGroup, bool reset = false)
		{
			return TemplateManager.CreateDefaultTypeTemplate(defaultTemplateTypeId, subTemplateId, allowNull, currentGroup, reset);
		}

		public Connection CreateDefaultTypeTemplate(ConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
		{
			return TemplateManager.CreateDefaultTypeTemplate(connectionType, connectionSubType, allowNull, currentGroup);
		}

		public Connection CreateDefaultTypeTemplate(GroupConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
		{
			return TemplateManager.CreateDefaultTypeTemplate(connectionType, connectionSubType, allowNull, currentGroup);
		}

		public Connection CreateDefaultTypeTemplate(DataEntryConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
		{
			return TemplateManager.CreateDefaultTypeTemplate(connectionType, connectionSubType, allowNull, currentGroup);
		}

		public Connection CreateDefaultTypeTemplate(CredentialResolverConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
		{
			return TemplateManager.CreateDefaultTypeTemplate(connectionType, connectionSubType, allowNull, currentGroup);
		}

		public Connection CreateDefaultTypeTemplate(DocumentConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
		{
			return TemplateManager.CreateDefaultTypeTemplate(connectionType, connectionSubType, allowNull, currentGroup);
		}

		/// <summary>
		/// Always passes true as TemplateManager's second argument, so callers of this service
		/// cannot choose the other value.
		/// </summary>
		public Connection CreateFromTemplate(string id)
		{
			return TemplateManager.CreateFromTemplate(id, true);
		}

		/// <summary>
		/// allowNull defaults to false here and in CreateMyPersonalPrivateKey; what a null result
		/// means is decided by TemplateManager.
		/// </summary>
		public Connection CreateMyPersonalCredentials(bool allowNull = false)
		{
			return TemplateManager.CreateMyPersonalCredentials(allowNull);
		}

		public Connection CreateMyPersonalPrivateKey(bool allowNull = false)
		{
			return TemplateManager.CreateMyPersonalPrivateKey(allowNull);
		}

		/// <summary>
		/// subTemplateId defaults to null, as in HasDefaultTypeTemplate; omitting it passes null
		/// through unchanged.
		/// </summary>
		public bool EditDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId = null)
		{
			return TemplateManager.EditDefaultTypeTemplate(defaultTemplateTypeId, subTemplateId);
		}

		public Connection FindTemplate(string id)
		{
			return TemplateManager.FindTemplate(id);
		}

		public Connection FindTemplateByName(string name)
		{
			return TemplateManager.FindTemplateByName(name);
		}

		public string GetTemplateName(Connection connection)
		{
			return TemplateManager.GetTemplateName(connection);
		}

		public bool HasDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId = null)
		{
			return TemplateManager.HasDefaultTypeTemplate(defaultTemplateTypeId, subTemplateId);
		}

		public void RemoveLocalTemplate(Connection connection)
		{
			TemplateManager.RemoveLocalTemplate(connection);
		}

		public void RemoveSharedTemplate(Connection connection)
		{
			TemplateManager.RemoveSharedTemplate(connection);
		}

		public void ResetDefaultTypeTemplate(string defaultTemplateTypeId)
		{
			TemplateManager.ResetDefaultTypeTemplate(defaultTemplateTypeId);
		}

		public CredentialMyPersonalCredentialResolver ResolveMyDefaultCredentials()
		{
			return TemplateManager.ResolveMyDefaultCredentials();
		}

		/// <summary>
		/// Both defaults, keepId false and templates null, reach TemplateManager as given; a null
		/// array is not replaced with an empty one here.
		/// </summary>
		public Connection SelectTemplate(bool keepId = false, Connection[] templates = null)
		{
			return TemplateManager.SelectTemplate(keepId, templates);
		}

		public void SetTemplateSourceID(Connection connection, bool resetID)
		{
			TemplateManager.SetTemplateSourceID(connection, resetID);
		}
	}
}
