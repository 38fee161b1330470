using System;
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
		/// <summary>The kinds of entries offered, by their type name.</summary>
		public NSPopUpButton TypeList { get; private set; }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			Title = UIResources.mnuAddEntry;
			TypeList = new NSPopUpButton(new CGRect(12, 12, 240, 26), false);
			if (ViewModel == null || ViewModel.CanLoadSessionTypes)
			{
				// by name: some types have more than one name
				foreach (var name in Enum.GetNames(typeof(ConnectionType)))
				{
					if (ConnectionDefinitionManager.IsSessionType(new Connection { ConnectionType = (ConnectionType)Enum.Parse(typeof(ConnectionType), name) }))
					{
						TypeList.AddItem(name);
					}
				}
			}

			View.AddSubview(TypeList);
		}

		/// <summary>OK with a kind chosen: the entries to add are one new entry of that kind.</summary>
		public override bool OnBeforeOKClick()
		{
			ConnectionType type;
			if (TypeList == null || !Enum.TryParse(TypeList.TitleOfSelectedItem, out type))
			{
				return false;
			}

			CurrentConnections = new[] { ConnectionManager.CreateNewConnection(string.Empty, string.Empty, type) };
			return base.OnBeforeOKClick();
		}
	}
}
