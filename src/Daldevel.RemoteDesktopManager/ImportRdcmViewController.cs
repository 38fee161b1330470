using System;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Importers;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ImportRdcmViewController")]
	public class ImportRdcmViewController : BaseViewController
	{
		private string globalGroupName = string.Empty;

		public ImportRdcmViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ImportRdcmViewController(NSCoder coder) : base(coder)
		{
		}

		public ImportRdcmViewController(string fileName, Group currentGroup) : base("ImportRdcmViewController", NSBundle.MainBundle)
		{
			FileName = fileName;
			ParentGroup = currentGroup;
			ObjectToImport = RDCMImporter.Import(fileName);
		}

		public string FileName { get; private set; }

		/// <summary>The folder the import goes in.</summary>
		public object ParentGroup { get; set; }

		/// <summary>A folder, under the parent folder, to put all the entries in; none when empty.</summary>
		[Export("globalGroupName")]
		public string GlobalGroupName
		{
			get { return globalGroupName; }
			set
			{
				WillChangeValue("globalGroupName");
				globalGroupName = value ?? string.Empty;
				DidChangeValue("globalGroupName");
			}
		}

		/// <summary>What the file holds: the entries read.</summary>
		public object ObjectToImport { get; private set; }

		public override bool OnBeforeOKClick()
		{
			var connections = ObjectToImport as Connection[];
			return connections != null && connections.Length > 0;
		}

		/// <summary>Adds the entries read to the data source, their folders under the parent folder.</summary>
		public static void Import(object objectToImport, Group parentGroup)
		{
			var connections = objectToImport as Connection[];
			var dataSource = ConnectionManager.DataSource;
			if (connections == null || dataSource == null)
			{
				return;
			}

			var folder = parentGroup != null ? parentGroup.Path : string.Empty;
			dataSource.BeginBatch();
			try
			{
				foreach (var connection in connections.Where(c => c != null))
				{
					var imported = connection.Clone(false, true);
					imported.Group = string.IsNullOrEmpty(folder)
						? imported.Group
						: (string.IsNullOrEmpty(imported.Group) ? folder : folder + "\\" + imported.Group);
					Kernel.ConnectionService.AddConnection(dataSource, imported);
				}
			}
			finally
			{
				dataSource.EndBatch();
			}
		}
	}
}
