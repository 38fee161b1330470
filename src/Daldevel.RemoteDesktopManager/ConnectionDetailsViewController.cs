/*
 * Hosts a borderless, tab-less NSTabView whose pages each edit a different part of one connection
 * model. The controller binds its own "connectionModel" key to the ConnectionModel of the source
 * it was given. Each page controller then binds its "connectionModel" to this controller, so a
 * model set on the source reaches every page through one chain of bindings. Because the tab strip
 * is hidden, page switching is driven through DetailTabs by outside code. On each switch, the
 * newly selected page's layout is updated.
 */
using System;
using System.Collections.Generic;

using Foundation;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Forms;

namespace Daldevel.RemoteDesktopManager
{
	public class ConnectionDetailsViewController : BaseViewController
	{
		#region Context

		/// <summary>
		/// KVC key shared by the Export attribute, the Bind calls and the Unbind calls; all of them
		/// must use the same string for the binding chain to connect.
		/// </summary>
		private const string ConnectionModelContext = "connectionModel";

		#endregion

		/// <summary>
		/// Object whose ConnectionModel this controller binds to in LoadView; only the
		/// IConnectionSourceMac constructor assigns it.
		/// </summary>
		readonly IConnectionSourceMac _connectionSourceMac;
		readonly NSTabView _tabView;
		/// <summary>
		/// Page order here matters: the DidSelect handler maps a tab's index back into this list,
		/// so it relies on items being added to the tab view in this same order.
		/// </summary>
		readonly List<TabPage<ConnectionModelViewController>> _tabPages;

		ConnectionModel _connectionModel;

		#region Constructors

		public ConnectionDetailsViewController(IntPtr handle) : base(handle)
		{
			// Every constructor builds the same tab view and the same four pages, so the
			// controller works the same however it is created.
			_tabView = new NSTabView();

			_tabPages = new List<TabPage<ConnectionModelViewController>>
			{
				new TabPage<ConnectionModelViewController>(UIResources.lblDescription, new ConnectionDescriptionViewController()),
				new TabPage<ConnectionModelViewController>(UIResources.gbDetails, new ConnectionDetailViewController()),
				new TabPage<ConnectionModelViewController>(UIResources.lblDescription, new ConnectionMetaInformationViewController(false)),
				new TabPage<ConnectionModelViewController>(UIResources.gbSubConnections, new ConnectionSubConnectionsViewController(ConnectionSubConnectionsViewController.SubConnectionView.Default))
			};
		}

		[Export("initWithCoder:")]
		public ConnectionDetailsViewController(NSCoder coder) : base(coder)
		{
			_tabView = new NSTabView();

			_tabPages = new List<TabPage<ConnectionModelViewController>>
			{
				new TabPage<ConnectionModelViewController>(UIResources.lblDescription, new ConnectionDescriptionViewController()),
				new TabPage<ConnectionModelViewController>(UIResources.gbDetails, new ConnectionDetailViewController()),
				new TabPage<ConnectionModelViewController>(UIResources.lblDescription, new ConnectionMetaInformationViewController(false)),
				new TabPage<ConnectionModelViewController>(UIResources.gbSubConnections, new ConnectionSubConnectionsViewController(ConnectionSubConnectionsViewController.SubConnectionView.Default))
			};
		}

		public ConnectionDetailsViewController(IConnectionSourceMac source)
		{
			_tabView = new NSTabView();

			_tabPages = new List<TabPage<ConnectionModelViewController>>
			{
				new TabPage<ConnectionModelViewController>(UIResources.lblDescription, new ConnectionDescriptionViewController()),
				new TabPage<ConnectionModelViewController>(UIResources.gbDetails, new ConnectionDetailViewController()),
				new TabPage<ConnectionModelViewController>(UIResources.lblDescription, new ConnectionMetaInformationViewController(false)),
				new TabPage<ConnectionModelViewController>(UIResources.gbSubConnections, new ConnectionSubConnectionsViewController(ConnectionSubConnectionsViewController.SubConnectionView.Default))
			};

			_connectionSourceMac = source;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Exported under the context key so the Bind calls in LoadView can observe and set it
		/// through KVC.
		/// </summary>
		[Export(ConnectionModelContext)]
		public ConnectionModel ConnectionModel
		{
			get
			{
				return _connectionModel;
			}
			set
			{
				_connectionModel = value;
			}
		}

		/// <summary>
		/// Exposed so outside code can select pages, since NSNoTabsNoBorder hides the tab strip.
		/// </summary>
		public NSTabView DetailTabs
		{
			get
			{
				return _tabView;
			}
		}

		#endregion

		public override void LoadView()
		{
			// The root view starts with a zero frame and gets its real size from whoever hosts it.
			var view = new BaseView(ObjectHelper.NSZeroRect);

			// Layout Resize
			_tabView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

			// Detail Tabs
			_tabView.TabViewType = NSTabViewType.NSNoTabsNoBorder;
			view.AddSubview(_tabView);

			// Bindings
			Bind(ConnectionModelContext.ToNSString(), (NSObject)_connectionSourceMac, nameof(IConnectionSourceMac.ConnectionModel), ObjectHelper.NSDictionaryEmpty);

			// Tab View
			_tabPages.ForEach((page) =>
			{
				var tabItem = new NSTabViewItem();
				tabItem.Label = page.Label;

				page.ViewController.View.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
				// Each page observes this controller rather than the source directly, which
				// completes the source to controller to page chain.
				page.ViewController.Bind(ConnectionModelContext.ToNSString(), this, ConnectionModelContext, ObjectHelper.NSDictionaryEmpty);
				tabItem.View = page.ViewController.View;
				_tabView.Add(tabItem);
			});

			_tabView.DidSelect += (sender, e) =>
			{
				// IndexOf returns the position of the selected item, and this matches the
				// _tabPages index because items were added in list order: selecting the second
				// item refreshes the ConnectionDetailViewController page.
				var tab = _tabView.IndexOf(e.Item);
				_tabPages[(int)tab].ViewController.UpdateLayout();
			};

			View = view;
		}

		protected override void Dispose(bool disposing)
		{
			// Page bindings to this controller are removed first, then this controller's binding
			// to the source, before the base dispose runs.
			_tabPages.ForEach((page) => page.ViewController.Unbind(ConnectionModelContext.ToNSString()));
			Unbind(ConnectionModelContext.ToNSString());
			base.Dispose(disposing);
		}
	}
}
