using System;
using System.Linq;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("NavigationSearchResultViewController")]
	public class NavigationSearchResultViewController : BaseViewController
	{
		private readonly ConnectionTreeViewController _connectionTreeViewController = new ConnectionTreeViewController();

		public NavigationSearchResultViewController()
		{
		}

		public NavigationSearchResultViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public NavigationSearchResultViewController(NSCoder coder) : base(coder)
		{
		}

		/// <summary>The tree of the entries found.</summary>
		public ConnectionTreeViewController ConnectionTreeViewController
		{
			get { return _connectionTreeViewController; }
		}

		public override void LoadView()
		{
			var view = new BaseView(new CoreGraphics.CGRect(0, 0, 300, 400));
			_connectionTreeViewController.View.Frame = view.Bounds;
			_connectionTreeViewController.View.AutoresizingMask = ObjectHelper.NSViewResizingMaskFill;
			view.AddSubview(_connectionTreeViewController.View);
			View = view;
		}

		public override void ViewWillAppear()
		{
			base.ViewWillAppear();
			LoadResults();
		}

		/// <summary>Shows the entries that match the filter of the main window (or the filter in force).</summary>
		public void LoadResults()
		{
			var filter = App.MainFormCreated && App.MainForm != null ? App.MainForm.Filter : FilterManager.Filter;
			_connectionTreeViewController.RefreshConnectionList(Find(filter), true);
		}

		private static Connection[] Find(string filter)
		{
			var connections = ConnectionManager.Connections ?? new Connection[0];
			if (string.IsNullOrWhiteSpace(filter))
			{
				return new Connection[0];
			}

			filter = filter.Trim();
			return connections.Where(c => Contains(c.Name, filter) || Contains(c.Host, filter) || Contains(c.Group, filter)).ToArray();
		}

		private static bool Contains(string text, string filter)
		{
			return !string.IsNullOrEmpty(text) && text.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0;
		}
	}
}
