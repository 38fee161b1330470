using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ExportConnectionsViewController")]
	public class ExportConnectionsViewController : BaseViewController
	{
		private readonly List<Connection> connections = new List<Connection>();
		private readonly HashSet<Connection> excluded = new HashSet<Connection>();
		private string _exportFilePath = string.Empty;
		private bool _encryptedWith64;
		private string _encryptedPassword = string.Empty;

		#region Constructors

		public ExportConnectionsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ExportConnectionsViewController(NSCoder coder) : base(coder)
		{
		}

		public ExportConnectionsViewController(ConnectionExportType exportType) : base(nameof(ExportConnectionsViewController), NSBundle.MainBundle)
		{
			ExportType = exportType;
		}

		#endregion

		public ConnectionExportType ExportType { get; private set; }

		/// <summary>The entries kept for the export (all those loaded, unless unchecked); null before any is loaded.</summary>
		public Connection[] MainConnections
		{
			get
			{
				if (connections.Count == 0)
				{
					return null;
				}

				return connections.Where(c => !excluded.Contains(c)).ToArray();
			}
		}

		[Export("exportFilePath")]
		public string ExportFilePath
		{
			get { return _exportFilePath; }
			set
			{
				WillChangeValue("exportFilePath");
				_exportFilePath = value ?? string.Empty;
				DidChangeValue("exportFilePath");
			}
		}

		[Export("encryptedWith64")]
		public bool EncryptedWith64
		{
			get { return _encryptedWith64; }
			set
			{
				WillChangeValue("encryptedWith64");
				_encryptedWith64 = value;
				DidChangeValue("encryptedWith64");
			}
		}

		[Export("encryptedPassword")]
		public string EncryptedPassword
		{
			get { return _encryptedPassword; }
			set
			{
				WillChangeValue("encryptedPassword");
				_encryptedPassword = value ?? string.Empty;
				DidChangeValue("encryptedPassword");
			}
		}

		/// <summary>The entries offered, all checked.</summary>
		public void LoadConnections(Connection[] connections)
		{
			this.connections.Clear();
			excluded.Clear();

			if (connections != null)
			{
				this.connections.AddRange(connections.Where(c => c != null));
			}
		}

		/// <summary>OK needs an entry kept, a file (asked for when none was typed) and, to encrypt, a password.</summary>
		public override bool OnBeforeOKClick()
		{
			var kept = MainConnections;
			if (kept == null || kept.Length == 0)
			{
				return false;
			}

			if (EncryptedWith64 && string.IsNullOrEmpty(EncryptedPassword))
			{
				return false;
			}

			if (string.IsNullOrEmpty(ExportFilePath))
			{
				var name = kept.Length == 1 ? FileManager.ReplaceInvalidChars(kept[0].Name ?? string.Empty) : string.Empty;
				DialogHelper.ShowSavePanel(ApplicationManager.Descriptor.DefaultFilter, name, false, true, path => ExportFilePath = path, false);
			}

			if (string.IsNullOrEmpty(ExportFilePath))
			{
				return false;
			}

			ExportFilePath = FileManager.EnsureConnectionFileExtension(ExportFilePath);
			return base.OnBeforeOKClick();
		}
	}
}
