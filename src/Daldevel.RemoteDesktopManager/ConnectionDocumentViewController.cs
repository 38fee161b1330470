/*
 * Edits a document-type connection in an AppKit view, exposing key-value-observable properties
 * that the nib's bindings read to decide which display modes and options to show. Each constructor
 * runs InitGui, which computes the dual-monitor and display-mode flags and, for Url documents,
 * chooses the data mode. AwakeFromNib binds the image picker, seeds the display-mode list and
 * observes Connection.DisplayMode until Dispose removes that observer. On OK, ValidateConnection
 * checks filename, URL, name and group, then FileAttributeValues fills in size, stored filename
 * and embedded-data info.
 */
namespace Daldevel.RemoteDesktopManager
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.IO;
	using System.Windows.Forms;

	using AppKit;
	using CoreGraphics;
	using Foundation;

	using Client;
	using Client.Scaffolds;
	using Core;
	using Core.Graphics;
	using global::RemoteDesktopManager.AddOn;
	using Business;
	using Daldevel.RemoteDesktopManager.Managers;
	using Daldevel.Utils;
	using Services;

	using Properties;



	[global::Foundation.Register("ConnectionDocumentViewController")]
	[Client.ViewForConnectionType(ConnectionType.Document)]
	public partial class ConnectionDocumentViewController : BaseConnectionViewController
	{
		#region Fields

		[Outlet]
		NSBox bHeaderBox
		{
			get;
			set;
		}
		
		[Outlet]
		RDMImagePicker ipEntryImage
		{
			get;
			set;
		}
		
		[Outlet]
		NSTextField txtName
		{
			get;
			set;
		}

		#endregion

		#region Actions

		/// <summary>
		/// Opens a sheet listing groups from the private connection service when it is current,
		/// otherwise from the main one. Cancel or an empty selection leaves Group unchanged;
		/// otherwise the tags of the selected non-root nodes are joined, e.g. root plus tags "A"
		/// and "B" gives "A", separator, "B".
		/// </summary>
		[Action ("butBrowserClick:")]
		void _butBrowserClick (NSObject ientry)
		{
			var selectGroupController = new SelectGroupController
			{
				ShowSessionGroup = true,
				AllowsMultipleSelection = true
			};
			if (Kernel.PrivateConnectionService.IsCurrent)
			{
				selectGroupController.LoadConnectionList(Kernel.PrivateConnectionService.Connections);
			}
			else
			{
				selectGroupController.LoadConnectionList(Kernel.ConnectionService.Connections);
			}
			if (DialogHelper.RunSheetForController(selectGroupController) == DialogResult.Cancel
				|| ArrayUtils.IsNullOrEmpty(selectGroupController.SelectedNodes))
			{
				return;
			}

			var sGroup = string.Empty;
			foreach (TreeListNode oSelectedGroup in selectGroupController.SelectedNodes)
			{
				// Nodes without a parent are top-level entries and add nothing to the group
				// string.
				if (oSelectedGroup.ParentNode != null)
				{
					// The separator goes only between names, so a single selected group has none.
					if (!string.IsNullOrEmpty(sGroup))
					{
						sGroup += Constants.StringLiterals.GroupSeparator;
					}
					sGroup += oSelectedGroup.Tag.ToString();
				}
			}

			ConnectionModel.Group = sGroup;
		}

		#endregion

		#region Properties

		[Export("availableDisplayModes")]
		public NSArray AvailableDisplayModes
		{
			get
			{
				return m_availableDisplayModes;
			}
			set
			{
				// WillChangeValue/DidChangeValue bracket the assignment so bound controls refresh;
				// every exported setter below follows this pattern.
				WillChangeValue("availableDisplayModes");
				m_availableDisplayModes = value;
				DidChangeValue("availableDisplayModes");
			}
		}

		[Export("displayMonitorEnabled")]
		public bool DisplayMonitorEnabled
		{
			get
			{
				return m_displayMonitorEnabled;
			}
			set
			{
				WillChangeValue("displayMonitorEnabled");
				m_displayMonitorEnabled = value;
				DidChangeValue("displayMonitorEnabled");
			}
		}

		/// <summary>
		/// Computed from the data source on each read and never announced through change
		/// notifications, so bindings see it only when they re-read it.
		/// </summary>
		[Export("isAdvancedDataSource")]
		public bool IsAdvancedDataSource
		{
			get
			{
				return Kernel.ConnectionService.DataSource.IsAdvancedDataSource;
			}
		}

		[Export("supportEmbedded")]
		public bool SupportEmbedded
		{
			get
			{
				return m_supportEmbedded;
			}
			set
			{
				WillChangeValue("supportEmbedded");
				m_supportEmbedded = value;
				DidChangeValue("supportEmbedded");
			}
		}

		[Export("supportExternal")]
		public bool SupportExternal
		{
			get
			{
				return m_supportExternal;
			}
			set
			{
				WillChangeValue("supportExternal");
				m_supportExternal = value;
				DidChangeValue("supportExternal");
			}
		}

		[Export("unsupportedDisplayMode")]
		public bool UnsupportedDisplayMode
		{
			get
			{
				return m_unsupportedDisplayMode;
			}
			set
			{
				WillChangeValue("unsupportedDisplayMode");
				m_unsupportedDisplayMode = value;
				DidChangeValue("unsupportedDisplayMode");
			}
		}

		#endregion

		#region Private Fields

		/// <summary>
		/// Set in InitGui, true only for XmlRdp documents; FileAttributeValues then reads the
		/// file's bytes into Data instead of keeping the document embedded.
		/// </summary>
		private bool m_EmbedDataInXml;

		private NSArray m_availableDisplayModes = new NSArray();
		private bool m_displayMonitorEnabled;
		private bool m_supportEmbedded;
		private bool m_supportExternal;
		private bool m_unsupportedDisplayMode;

		private bool EmbedDataInXml
		{
			get
			{
				return m_EmbedDataInXml;
			}
			set
			{
				m_EmbedDataInXml = value;
			}
		}

		#endregion


		/// <summary>
		/// All three constructors call InitGui, so the flags are set before the nib's bindings
		/// first read them.
		/// </summary>
		public ConnectionDocumentViewController(IntPtr handle) : base(handle)
		{
			InitGui();
		}

		[Export("initWithCoder:")]
		public ConnectionDocumentViewController(NSCoder coder) : base(coder)
		{
			InitGui();
		}

		public ConnectionDocumentViewController(Connection connection)
			: base(connection, "ConnectionDocumentViewController", NSBundle.MainBundle)
		{
			InitGui();
		}

		public new ConnectionDocumentView View
		{
			get
			{
				return (ConnectionDocumentView)base.View;
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// Binds the picker to the model's Image. GetDefaultImages always returns one element,
			// so index 0 is the fallback when the model has no image.
			ipEntryImage.Bind(new NSString("value"), ConnectionModel, "Image", ObjectHelper.NSDictionaryEmpty);
			ipEntryImage.AddDefaultImageList(GetDefaultImages);
			if (ConnectionModel.Image == null)
			{
				ipEntryImage.Image = GetDefaultImages()[0].ToNSImage();
			}

			// OnDisplayModeChanged queries support through Connection, so it only runs when a
			// connection exists.
			if (Connection != null)
			{
				OnDisplayModeChanged(Connection.SubMode);
			}
			// BecomeFirstResponder needs the view to be in a window, which is why focusing the
			// name field waits for DidMoveToWindow.
			View.DidMoveToWindow += delegate
			{
				var result = txtName.BecomeFirstResponder();
            };

			// The Initial option makes ObserveValue run at once with the current value; Dispose
			// removes an observer for this same key path.
			ConnectionModel.AddObserver(this, "Connection.DisplayMode".ToNSString(), NSKeyValueObservingOptions.Initial, IntPtr.Zero);
		}

		protected override void Dispose(bool disposing)
		{
			ConnectionModel.RemoveObserver(this, "Connection.DisplayMode", IntPtr.Zero);
			base.Dispose(disposing);
		}

		public override void CalculatePreferredSize()
		{
			// The preferred size is exactly the header box's frame.
			nfloat height = bHeaderBox.Frame.Height;
			nfloat width = bHeaderBox.Frame.Width;
			View.PreferredSize = new CGSize(width, height);
		}

		public override void ObserveValue(NSString keyPath, NSObject control, NSDictionary change, IntPtr context)
		{
			if (keyPath == "Connection.DisplayMode")
			{
				if (control == ConnectionModel)
				{
					// The monitor option is enabled only when the type supports dual monitors and
					// the mode is neither Desktop nor Span; UnsupportedDisplayMode is true for
					// every mode except Window.
					DisplayMonitorEnabled = m_supportDualMonitor && ConnectionModel.Connection.DisplayMode != ConnectionDisplayMode.Public_Desktop && ConnectionModel.Connection.DisplayMode != ConnectionDisplayMode.Public_Span;
					UnsupportedDisplayMode = ConnectionModel.Connection.DisplayMode != ConnectionDisplayMode.Public_Window;
					return;
				}
			}
			if (keyPath == "DisplayMode.Value")
			{
				if (control == ConnectionModel)
				{
					// The new value comes from the change dictionary; a non-numeric value is
					// ignored, but the notification is still not passed to base.
					NSNumber value = change[AppkitConstants.NSKeyValueChangeNewKey] as NSNumber;
					if (value != null)
					{
						OnDisplayModeChanged(value.Int32Value);
					}
					return;
				}
			}
			// Other key paths or sources go to the base class.
			base.ObserveValue(keyPath, control, change, context);
		}

		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
			{
				return false;
			}
			if (!ValidateConnection())
			{
				return false;
			}
			// Url and DesktopShortcut documents get no file attributes; every other type has its
			// size and filename derived here.
			if (ConnectionModel.Document.DocumentType != DocumentConnectionType.Url &&
				ConnectionModel.Document.DocumentType != DocumentConnectionType.DesktopShortcut)
			{
				FileAttributeValues();

			}
			return true;
		}

		public override void SaveSelectedType(IEnumerable<Daldevel.RemoteDesktopManager.Business.IConnectionTypeDescriptor> selectedTypeDescriptors)
		{
			// Only the first descriptor is used: its TypeValue becomes the document type and its
			// SubType is copied.
			var connDesc = selectedTypeDescriptors.FirstOrDefault();
			ConnectionModel.Document.DocumentType = DocumentTypeDescriptor.ToConnectionDocumentType(connDesc.TypeValue);
			ConnectionModel.Document.ConnectionSubType = connDesc.SubType;
		}

		public override void SetImage(NSImage image)
		{
			ipEntryImage.Image = image;
		}

		#region Private Methods

		private bool ValidateConnection()
		{
			// Template mode skips all three filename/URL checks. File, Embedded and PrimarySource
			// modes need a filename for types other than Url and DesktopShortcut, and a new
			// connection's file must exist.
			if (!IsTemplateMode)
			{
				if (ConnectionModel.Document.DocumentDataMode == DocumentDataMode.File)
				{
					if (ConnectionModel.Document.DocumentType != DocumentConnectionType.Url &&
						ConnectionModel.Document.DocumentType != DocumentConnectionType.DesktopShortcut)
					{
						if (string.IsNullOrEmpty(ConnectionModel.Document.Filename) ||
							IsNew && !File.Exists(ConnectionModel.Document.Filename))
						{
							ViewHelper.ShowWarningMessageBox(MsgResources.TheFilenameIsRequired);
							return false;
						}
					}
				}
			}
			if (!IsTemplateMode)
			{
				if (ConnectionModel.Document.DocumentDataMode == DocumentDataMode.Url)
				{
					// In Url data mode an empty filename is accepted only when the document type
					// itself is Url.
					if (string.IsNullOrEmpty(ConnectionModel.Document.Filename))
					{
						if (ConnectionModel.Document.DocumentType != DocumentConnectionType.Url)
						{
							ViewHelper.ShowWarningMessageBox(MsgResources.TheUrlIsNotValid);
							return false;
						}
					}
				}
			}
			if (!IsTemplateMode)
			{
				if (ConnectionModel.Document.DocumentDataMode == DocumentDataMode.Embedded ||
					ConnectionModel.Document.DocumentDataMode == DocumentDataMode.PrimarySource)
				{
					if (ConnectionModel.Document.DocumentType != DocumentConnectionType.Url &&
						ConnectionModel.Document.DocumentType != DocumentConnectionType.DesktopShortcut)
					{
						if (string.IsNullOrEmpty(ConnectionModel.Document.Filename) ||
							IsNew && !File.Exists(ConnectionModel.Document.Filename))
						{
							ViewHelper.ShowWarningMessageBox(MsgResources.TheFilenameIsRequired);
							return false;
						}
					}
				}
			}
			// An empty name passes only when DefaultName is not blank; e.g. Name "" and
			// DefaultName "Doc" passes and Name becomes "Doc".
			if (string.IsNullOrEmpty(ConnectionModel.Name))
			{
				if (string.IsNullOrWhiteSpace(DefaultName))
				{
					ViewHelper.ShowWarningMessageBox(MsgResources.TheNameIsRequired);
					return false;
				}
			}
			// The group check comes before the name is defaulted, so a rejected group leaves Name
			// untouched.
			if (!CanSaveInGroup(ConnectionModel.Group, IsNew))
			{
				return false;
			}

			// A whitespace-only name also gets replaced by DefaultName.
			if (string.IsNullOrWhiteSpace(ConnectionModel.Name))
			{
				ConnectionModel.Name = DefaultName;
			}

			return true;
		}

		private Core.Graphics.IImage[] GetDefaultImages()
		{
			var image = Kernel.ImageService.GetDefaultLargeImage(ConnectionModel.Connection.Document.DocumentType, ConnectionModel.Connection.Document.ConnectionSubType);
			return new Core.Graphics.IImage[] { image };
		}

		EmbeddedDataInfo GetEmbeddedDataInfo(string path)
		{
			// Embedded-data info is produced only for new connections still in Embedded mode;
			// otherwise null.
			if (IsNew)
			{
				if (ConnectionModel.Document.DocumentDataMode == DocumentDataMode.Embedded)
				{
					return new EmbeddedDataInfo(path, null);
				}
			}
			return null;
		}

		private void InitGui()
		{
			m_supportDualMonitor = Kernel.ConnectionTypeService.SupportDualMonitor(ConnectionModel.Connection.ConnectionType, ConnectionModel.ConnectionSubType);

			m_displayMonitorEnabled = m_supportDualMonitor && ConnectionModel.Connection.DisplayMode !=
				 ConnectionDisplayMode.Public_Desktop && ConnectionModel.Connection.DisplayMode !=
				 ConnectionDisplayMode.Public_Span;
			m_unsupportedDisplayMode = ConnectionModel.Connection.DisplayMode != ConnectionDisplayMode.Public_Window;
			EmbedDataInXml = ConnectionModel.Document.DocumentType == DocumentConnectionType.XmlRdp;

			// Url documents are stored Embedded when private attachments are supported and the
			// connection is neither a template nor a child, otherwise as PrimarySource.
			if (ConnectionModel.Document.DocumentType == DocumentConnectionType.Url)
			{
				if (ConnectionManager.DataSource.Attachment.IsPrivateAttachmentSupported && !ConnectionModel.IsTemplate && !ConnectionModel.IsChild)
				{
					ConnectionModel.Document.DocumentDataMode = DocumentDataMode.Embedded;
				}
				else
				{
					ConnectionModel.Document.DocumentDataMode = DocumentDataMode.PrimarySource;
				}
			}
		}

		private void FileAttributeValues()
		{
			// Keeps the full path because Filename is shortened below while the size and embedded
			// info still need it.
			var path = ConnectionModel.Document.Filename;

			if (ConnectionModel.Document.DocumentDataMode == DocumentDataMode.Embedded)
			{
				// Only new embedded documents change here; existing ones keep their stored
				// filename and size.
				if (IsNew)
				{
					if (EmbedDataInXml)
					{
						// XmlRdp documents get their bytes read into Data and switch to
						// PrimarySource.
						ConnectionModel.Document.DocumentDataMode = DocumentDataMode.PrimarySource;
						ConnectionModel.Document.Data = FileUtils.ReadAllBytes(ConnectionModel.Document.Filename);
					}
					// Only the name part is stored, e.g. "/tmp/report.pdf" becomes "report.pdf",
					// while the size is read from the full path.
					ConnectionModel.Document.Filename = Path.GetFileName(path);
					ConnectionModel.Document.Size = FileUtils.GetFileSize(path);
				}
			}
			else if (ConnectionModel.Document.DocumentDataMode == DocumentDataMode.Url)
			{
				// Url data mode has no file, so -1 is stored as the size.
				ConnectionModel.Document.Size = -1;
			}
			else
			{
				ConnectionModel.Document.Size = FileUtils.GetFileSize(path);
			}
			// Because the mode may have switched to PrimarySource above, XmlRdp documents get null
			// here.
			ConnectionModel.EmbeddedDataInfo = GetEmbeddedDataInfo(path);
		}

		private bool m_supportDualMonitor;

		private void OnDisplayModeChanged(int newValue)
		{
			SupportEmbedded = Kernel.ConnectionTypeService.SupportEmbedded(this.Connection);
			SupportExternal = Kernel.ConnectionTypeService.SupportExternal(this.Connection);

			var hiddenItems = new List<ConnectionDisplayMode>();
			// Without external support, Window is hidden and a Window selection moves to Desktop;
			// otherwise, without embedded support, Desktop and Span are hidden and any non-Window
			// selection moves to Window.
			if (!SupportExternal)
			{
				hiddenItems.Add(ConnectionDisplayMode.Public_Window);

				if (ConnectionModel.DisplayModeValue.Value == (int)ConnectionDisplayMode.Public_Window)
				{
					var displayModes = ConnectionModel.AvailableDisplayModes.ToManagedArray<EnumValueModel>();
					// FirstOrDefault gives null if Desktop is not among the model's modes.
					ConnectionModel.DisplayModeValue = displayModes.FirstOrDefault(x => x.Value == (int)ConnectionDisplayMode.Public_Desktop);
				}
			}
			else if (!SupportEmbedded)
			{
				hiddenItems.Add(ConnectionDisplayMode.Public_Desktop);
				hiddenItems.Add(ConnectionDisplayMode.Public_Span);

				if (ConnectionModel.DisplayModeValue.Value != (int)ConnectionDisplayMode.Public_Window)
				{
					var displayModes = ConnectionModel.AvailableDisplayModes.ToManagedArray<EnumValueModel>();
					ConnectionModel.DisplayModeValue = displayModes.FirstOrDefault(x => x.Value == (int)ConnectionDisplayMode.Public_Window);
				}

			}

			// Filters the model's full list each time, so a mode hidden earlier reappears once
			// support returns.
			var modes = ConnectionModel.AvailableDisplayModes.ToManagedArray<EnumValueModel>().Where(displayMode => !hiddenItems.Contains((ConnectionDisplayMode)displayMode.Value)).ToArray();

			AvailableDisplayModes = NSArray.FromNSObjects(modes);
		}

		#endregion
	}
}
