using System;
using AppKit;

namespace Daldevel.RemoteDesktopManager.Forms
{
	public abstract partial class MainForm
	{
		private AdvancedSearchWindowController advancedSearchForm;
		private MultiVaultAdvancedSearchWindowController multiVaultsSearchForm;

		/// <summary>The window that tells the program's name and version.</summary>
		public IForm ToAboutDialog()
		{
			return new AboutWindowController();
		}

		/// <summary>The advanced search window; the one already made while it stays open.</summary>
		public IAdvancedSearchForm ToAdvancedSearchForm()
		{
			if (!IsOpen(advancedSearchForm))
			{
				advancedSearchForm = new AdvancedSearchWindowController();
			}

			return advancedSearchForm;
		}

		/// <summary>The search over all the vaults; the one already made while it stays open.</summary>
		public IMultiVaultAdvancedSearchForm ToMultiVaultsSearchForm()
		{
			if (!IsOpen(multiVaultsSearchForm))
			{
				multiVaultsSearchForm = new MultiVaultAdvancedSearchWindowController();
			}

			return multiVaultsSearchForm;
		}

		/// <summary>The options window, opened on the page at <paramref name="index"/>.</summary>
		public IOptionForm ToOptionsForm(int index)
		{
			return new OptionsWindowController(index);
		}

		/// <summary>
		/// The player of recorded terminal sessions, on a recording (.trp) the user picks; null when none is picked.
		/// </summary>
		public ITRPPlayerWindow ToTrpPlayerWindow()
		{
			string file = null;
			DialogHelper.ShowOpenPanel(new[] { "trp" }, false, files =>
			{
				if (files != null && files.Length > 0)
				{
					file = files[0];
				}
			}, false);

			if (string.IsNullOrEmpty(file))
			{
				return null;
			}

			return new TrpPlayerWindowController(file);
		}

		private static bool IsOpen(NSWindowController controller)
		{
			return controller != null && controller.Window != null && controller.Window.IsVisible;
		}
	}
}
