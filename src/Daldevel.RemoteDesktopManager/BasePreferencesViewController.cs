using System;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class BasePreferencesViewController : BaseViewController
	{
		public BasePreferencesViewController(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BasePreferencesViewController(NSCoder coder)
			: base(coder)
		{
		}

		public BasePreferencesViewController(string nibName)
			: base(nibName, NSBundle.MainBundle)
		{
		}

		/// <summary>
		/// The icon of the page in the options window's toolbar.
		/// </summary>
		public virtual NSImage Icon
		{
			get { return NSImage.ImageNamed(AppkitConstants.NSImageNamePreferencesGeneral); }
		}

		private Client.Scaffolds.OptionModel _model;

		/// <summary>
		/// The options the page edits, bindable ("Model.&lt;option&gt;").
		/// </summary>
		[Export("Model")]
		public Client.Scaffolds.OptionModel Model
		{
			get
			{
				if (_model == null)
				{
					_model = new Client.Scaffolds.OptionModel(Managers.OptionManager.Options);
				}

				return _model;
			}
		}

		/// <summary>
		/// The page holds changes not applied yet.
		/// </summary>
		public bool HasChanges { get; set; }

		/// <summary>
		/// Saves the page's changes; false when they could not be saved.
		/// </summary>
		public virtual bool ApplyChanges()
		{
			HasChanges = false;
			return true;
		}

		/// <summary>
		/// Drops the page's changes.
		/// </summary>
		public virtual bool RevertChanges()
		{
			HasChanges = false;
			return true;
		}

		/// <summary>
		/// Called by the options window when it closes: the page is done with.
		/// </summary>
		public new virtual void OnClose()
		{
			base.OnClose();
		}

		/// <summary>
		/// Called before the page is shown in the options window.
		/// </summary>
		public virtual void WillAppear()
		{
		}
	}
}
