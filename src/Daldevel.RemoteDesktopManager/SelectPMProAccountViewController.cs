/*
 * Shows the PMPro tokens from the user settings as a table of accounts and exposes the selected
 * one as PmProToken. AwakeFromNib sets the header, loads the tokens into the array controller and
 * sorts them by UserName. When the controller runs inside a dialog host, AwakeFromNib also binds
 * the OK button's enabled state to whether a row is selected. Double-clicking a row closes the
 * host with OK, so the caller reads PmProToken after the dialog returns.
 */
using System;
using System.Linq;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectPMProAccountViewController")]
	public class SelectPMProAccountViewController : BaseViewController
	{
		private NSArrayController accountsController;
		private HeaderView headerView;
		private NSTableView accountsTable;

		public SelectPMProAccountViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectPMProAccountViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectPMProAccountViewController() : base("SelectPMProAccountView", NSBundle.MainBundle)
		{
		}

		[Outlet]
		private NSArrayController acAccounts
		{
			get => this.accountsController;
			set => this.accountsController = value;
		}

		[Outlet]
		private HeaderView hvHeaderView
		{
			get => this.headerView;
			set => this.headerView = value;
		}

		[Outlet]
		private NSTableView tvAccounts
		{
			get => this.accountsTable;
			set => this.accountsTable = value;
		}

		private void OnAllDispose()
		{
			if (this.acAccounts != null)
			{
				this.acAccounts.Dispose();
				this.acAccounts = null;
			}

			if (this.tvAccounts != null)
			{
				this.tvAccounts.Dispose();
				this.tvAccounts = null;
			}

			if (this.hvHeaderView != null)
			{
				this.hvHeaderView.Dispose();
				this.hvHeaderView = null;
			}
		}

		public PMProTokenModel PmProToken
		{
			get
			{
				// With no selection this returns null. Otherwise it returns the first selected
				// object, or null if that object is not a PMProTokenModel.
				if (this.acAccounts.SelectedObjects.Length < 1)
				{
					return null;
				}

				return this.acAccounts.SelectedObjects[0] as PMProTokenModel;
			}
		}

		public SelectPMProAccountView View => (SelectPMProAccountView) base.View;

		private PMProTokenModel[] Accounts => this.acAccounts.ArrangedObjects().Cast<PMProTokenModel>().ToArray();

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			this.hvHeaderView.Image = ImageResources.CredentialPMProLarge;
			this.hvHeaderView.Title = UIResources.FrmSelectPMProAccount_WizardTitle;

			this.tvAccounts.DoubleClick += this.OnTvAccountDoubleClick;

			// Runs after the outlets are connected, since loading adds objects to the acAccounts
			// array controller.
			this.LoadPMProTokens(Kernel.DataSourceService.UserSettings.PMProTokenArray);
			// The sort descriptor keeps the table arranged by UserName, ascending, including for
			// rows added later.
			this.acAccounts.SortDescriptors = new[] {new NSSortDescriptor("UserName", true)};

			if (this.DialogHost != null)
			{
				// HasSelectionTransformer turns the selection indexes into the enabled flag, so OK
				// is disabled while nothing is selected.
				this.DialogHost.OKButton.Bind(new NSString("enabled"), this.acAccounts, "selectionIndexes",
					NSDictionary.FromObjectAndKey(new HasSelectionTransformer(),
						AppkitConstants.NSValueTransformerBindingOption));
			}
		}

		public void LoadPMProTokens(PMProToken[] pmproTokens)
		{
			// Array.Sort reorders the caller's array in place, using an ordinal, case-sensitive
			// comparison of UserName.
			Array.Sort(pmproTokens, (first, second) =>
				string.CompareOrdinal(first.UserName, second.UserName));

			foreach (PMProToken account in pmproTokens)
			{
				// Each token is wrapped in a model object so the array controller and table
				// bindings can display it.
				PMProTokenModel item = new PMProTokenModel(account);

				this.acAccounts.AddObject(item);
			}
		}

		private void OnTvAccountDoubleClick(object sender, EventArgs e)
		{
			// Ignores double-clicks when nothing is selected or the click was not on a row,
			// because ClickedRow is negative there.
			if (this.PmProToken == null || this.tvAccounts.ClickedRow < 0)
			{
				return;
			}

			if (this.DialogHost != null)
			{
				this.DialogHost.Close(System.Windows.Forms.DialogResult.OK);
			}
		}
	}
}
