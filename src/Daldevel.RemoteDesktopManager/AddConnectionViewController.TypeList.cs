using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
	public partial class AddConnectionViewController
	{
		/// <summary>The kinds of entries offered, by the names of their descriptors.</summary>
		public NSPopUpButton TypeList { get; private set; }

		/// <summary>What each kind listed makes: a new entry of that kind, in the order of the list.</summary>
		private readonly List<Func<Connection>> kinds = new List<Func<Connection>>();

		/// <summary>The group of each kind listed (session, credential, data entry...), in the order of the list.</summary>
		private readonly List<string> groups = new List<string>();

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			Title = UIResources.mnuAddEntry;
			TypeList = new NSPopUpButton(new CGRect(12, 12, 240, 26), false);
			var model = ViewModel ?? new Client.ConnectionItemListViewModel();
			AddKinds(BusinessResources.ConnectionType_Session, model.CanLoadSessionTypes, ConnectionTypeManager.Descriptors.Where(d => d.IsUserVisible && ConnectionDefinitionManager.IsSessionType(new Connection { ConnectionType = d.ConnectionType })), d => d.ConnectionType, (c, d) => c.ConnectionSubType = d.SubType);
			AddKinds(BusinessResources.ConnectionType_Credential, model.CanLoadCredentialTypes, CredentialTypeManager.Descriptors, d => ConnectionType.Credential, (c, d) => c.Credentials.CredentialType = d.ConnectionType);
			AddKinds(BusinessResources.ConnectionType_DataEntry, model.CanLoadDataEntryTypes, DataEntryConnectionTypeManager.Descriptors.Where(d => d.IsUserVisible), d => ConnectionType.DataEntry, (c, d) => c.DataEntry.ConnectionTypes.Add(new DataEntryConnectionTypeInfo { DataEntryConnectionType = d.ConnectionType, SubConnectionType = d.SubType }));
			AddKinds(BusinessResources.ConnectionType_Document, model.CanLoadDocumentTypes, DocumentTypeManager.Descriptors, d => ConnectionType.Document, (c, d) => c.Document.DocumentType = d.ConnectionType);
			AddKinds(BusinessResources.ConnectionType_Group, model.CanLoadGroupTypes, GroupConnectionTypeManager.Descriptors, d => ConnectionType.Group, (c, d) => c.GroupDetails.GroupType = d.ConnectionType);
			AddKinds(BusinessResources.ConnectionType_Contact, model.CanLoadContactTypes, ContactTypeManager.Descriptors, d => ConnectionType.Contact, (c, d) => c.MetaInformation.ContactType = d.ConnectionType);
			AddKinds(BusinessResources.ConnectionType_VPN, model.CanLoadVPNTypes, VPNManager.Descriptors, d => ConnectionType.VPN, (c, d) => c.VPN.Application = d.Application);
			foreach (var shared in TypeList.Menu.Items.Select((item, i) => new { item, group = groups[i] }).GroupBy(k => k.item.Title).Where(g => g.Count() > 1).SelectMany(g => g))
			{
				// a name that kinds of two groups share is shown with the group of each
				shared.item.Title = shared.item.Title + " (" + shared.group + ")";
			}

			TypeList.SelectItem(0);
			View.AddSubview(TypeList);
		}

		/// <summary>Lists each kind of the descriptors once, by its name.</summary>
		private void AddKinds<T>(string group, bool load, IEnumerable<T> descriptors, Func<T, ConnectionType> type, Action<Connection, T> setKind) where T : IConnectionTypeDescriptor
		{
			foreach (var descriptor in load ? descriptors.GroupBy(d => d.Name).Select(g => g.First()) : Enumerable.Empty<T>())
			{
				// added to the menu: a kind of another group may have the same name
				TypeList.Menu.AddItem(new NSMenuItem(descriptor.Name));
				groups.Add(group);
				kinds.Add(() =>
				{
					var connection = ConnectionManager.CreateNewConnection(string.Empty, string.Empty, type(descriptor));
					setKind(connection, descriptor);
					return connection;
				});
			}
		}

		/// <summary>OK with a kind chosen: the entries to add are one new entry of that kind.</summary>
		public override bool OnBeforeOKClick()
		{
			var index = (int)TypeList.IndexOfSelectedItem;
			if (index < 0 || index >= kinds.Count)
			{
				return false;
			}

			CurrentConnections = new[] { kinds[index]() };
			return base.OnBeforeOKClick();
		}
	}
}
