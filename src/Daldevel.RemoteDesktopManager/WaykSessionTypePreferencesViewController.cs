/*
 * Builds the Wayk Now preferences pane in code as a grid of friendly-name and logging controls
 * wired to the model through Cocoa bindings. A controller-only logToFile flag, exported for
 * key-value coding, enables or disables the path, browse, filter and level controls. It is seeded
 * in AwakeFromNib from whether a log path exists, and switching it off erases the path. The browse
 * button opens a save panel whose chosen file replaces the stored log path.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Client;
using System.IO;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("WaykSessionTypePreferencesViewController")]
	public class WaykSessionTypePreferencesViewController : BasePreferencesViewController
	{
		/// <summary>
		/// Backing value for the exported logToFile key; it is not stored in the model and is
		/// inferred from WaykNowLogPath when the view loads.
		/// </summary>
		private bool _LogToFile;

		[Export("initWithCoder:")]
		public WaykSessionTypePreferencesViewController(NSCoder coder) : base(coder) { }

		public WaykSessionTypePreferencesViewController() : base("WaykSessionTypePreferencesView") { }

		public override NSImage Icon
		{
			get
			{
				return NSImage.ImageNamed(AppkitConstants.NSImageNameNetwork);
			}
		}

		/// <summary>
		/// The cast throws InvalidCastException if the nib's root view is not a
		/// WaykSessionTypePreferencesView.
		/// </summary>
		new public WaykSessionTypePreferencesView View
		{
			get
			{
				return (WaykSessionTypePreferencesView)base.View;
			}
		}

		[Export("logToFile")]
		private bool LogToFile
		{
			get
			{
				return this._LogToFile;
			}
			set
			{
				// The will/did change notifications let every control bound to logToFile, checkbox
				// and enabled states alike, refresh.
				this.WillChangeValue("logToFile");
				this._LogToFile = value;
				this.DidChangeValue("logToFile");
				// Unticking the checkbox discards the stored path, so re-enabling requires
				// choosing a path again.
				if (!value)
				{
					this.Model.WaykNowLogPath = null;
				}
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// The grid is built and bound before LogToFile is assigned below, so that assignment
			// reaches the bound controls through notifications.
			NSView configView = this.CreateConfigView().GetView();
			this.View.AddSubview(configView);

			// Pins the generated grid to all four edges of the root view with multiplier 1 and
			// offset 0.
			this.View.AddConstraints(new NSLayoutConstraint[]
			{
				NSLayoutConstraint.Create(configView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this.View, NSLayoutAttribute.Left, 1, 0),
				NSLayoutConstraint.Create(configView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this.View, NSLayoutAttribute.Top, 1, 0),
				NSLayoutConstraint.Create(configView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this.View, NSLayoutAttribute.Right, 1, 0 ),
				NSLayoutConstraint.Create(configView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, this.View, NSLayoutAttribute.Bottom, 1, 0)
			});

			// A whitespace-only path such as "  " counts as unset; the setter then replaces it
			// with null.
			if (string.IsNullOrWhiteSpace(this.Model.WaykNowLogPath))
			{
				LogToFile = false;
			}
			else
			{
				LogToFile = true;
			}
		}

		protected override void Initialize()
		{
			this.Title = UIResources.gbWaykNow;
			base.Initialize ();
		}

		private void BtBrowse_Activated(object sender, EventArgs eventArgs)
		{
			string path = "";

			// Suggests the current file name, for example "a.log" from "/logs/a.log", or
			// "WaykNow.log" when no path is set.
			var filename = this.Model.WaykNowLogPath != null ? Path.GetFileName(this.Model.WaykNowLogPath) : "WaykNow.log";

			DialogHelper.ShowSavePanel(new[] { "txt", "log"}, filename, false, true, (s) =>
			{
				if (s != null && s.Length > 0)
				{
					path = s;
				}
			}, false, null);

			// The model changes only if the callback stored a non-empty path by the time
			// ShowSavePanel returns.
			if (!string.IsNullOrEmpty(path))
			{
				this.Model.WaykNowLogPath = path;	
			}
		}

		private UIGrid.UIGrid CreateConfigView()
		{
			var view = new UIGrid.UIGrid();
			var box = view.CreateBox(null);

			var row = box.CreateRow();
			var saisieRow = box.CreateRow();
			var pathRow = box.CreateRow();
			var filterRow = box.CreateRow();
			var levelRow = box.CreateRow();

			// Continuous updating pushes each keystroke into the model instead of waiting for
			// editing to end.
			var options = NSDictionary.FromObjectAndKey(NSNumber.FromBoolean(true), AppkitConstants.NSContinuouslyUpdatesValueBindingOption);

			var labelCell = new UILabelCell(UIResources.lblDefaultFriendlyName, 200f, true);
			row.AddCell(labelCell);

			var textFieldCell = new UITextFieldCell(300f);
			textFieldCell.NativeTextField.Bind(new NSString("value"), this.Model, "DefaultFriendlyName", options);
			row.AddCell(textFieldCell);

			// The 200-point spacer matches the label column width so the checkbox lines up under
			// the text fields.
			var spaceCell = new UISpaceCell(200);
			saisieRow.AddCell(spaceCell);

			var cbLogToFile = new UICheckBoxCell(UIResources.lblLogToFile, 200f);
			cbLogToFile.NativeButton.Cell.Bind(new NSString("value"), this, "logToFile", ObjectHelper.NSDictionaryEmpty);
			saisieRow.AddCell(cbLogToFile);

			var logPathLabelCell = new UILabelCell(UIResources.lblLogPath, 200f, true);
			pathRow.AddCell(logPathLabelCell);

			var pathTextFieldCell = new UITextFieldCell(300f);
			pathTextFieldCell.RightPadding = 0f;
			pathTextFieldCell.NativeTextField.Bind(new NSString("value"), this.Model, "WaykNowLogPath", options);
			pathTextFieldCell.Bind("enabled", this, "logToFile", ObjectHelper.NSDictionaryEmpty);
			pathRow.AddCell(pathTextFieldCell);

			var btBrowse = new UIButtonCell(NSImage.ImageNamed(NSImageName.ActionTemplate), false);
			btBrowse.Bind("enabled", this, "logToFile", ObjectHelper.NSDictionaryEmpty);
			btBrowse.LeftPadding = 1f;
			btBrowse.Activated += BtBrowse_Activated;
			pathRow.AddCell(btBrowse);

			var filterLabelCell = new UILabelCell(UIResources.lblLogFilter, 200f, true);
			filterRow.AddCell(filterLabelCell);

			var filterTextFieldCell = new UITextFieldCell(300f);
			filterTextFieldCell.NativeTextField.Bind(new NSString("value"), this.Model, "WaykNowLogFilter", options);
			filterTextFieldCell.Bind("enabled", this, "logToFile", ObjectHelper.NSDictionaryEmpty);
			filterRow.AddCell(filterTextFieldCell);

			var levelLabelCell = new UILabelCell(UIResources.lblLogLevel, 200f, true);
			levelRow.AddCell(levelLabelCell);

			var popUpButton = new UIPopUpButtonCell(200f);
			// Content and contentValues both use LogLevels, so each menu title is the same value
			// written to WaykNowLogLevel.
			popUpButton.Bind("content", this.Model, "LogLevels", ObjectHelper.NSDictionaryEmpty);
			popUpButton.Bind("contentValues", this.Model, "LogLevels", ObjectHelper.NSDictionaryEmpty);
			popUpButton.Bind("selectedValue", this.Model, "WaykNowLogLevel", ObjectHelper.NSDictionaryEmpty);
			popUpButton.Bind("enabled", this, "logToFile", ObjectHelper.NSDictionaryEmpty);
			levelRow.AddCell(popUpButton);

			return view;
		}
	}
}
