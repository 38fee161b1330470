using System;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface IExportModeResult
	{
		bool Canceled { get; set; }

		string FileName { get; set; }

		bool IncludeCredentials { get; set; }

		string MasterKey { get; set; }

		/// <summary>OK when a file was chosen, Cancel when the dialog was dismissed.</summary>
		DialogResult Result { get; }

		/// <summary>The file to export to (the FileName chosen).</summary>
		string ExportFilePath { get; set; }

		/// <summary>Selected: the entries given are exported; All: those of the data source that ExportFilter keeps.</summary>
		ExportConnectionsMode ExportMode { get; }

		/// <summary>The credentials are exported, encrypted with EncryptionPassword.</summary>
		bool EncryptionWith64 { get; }

		string EncryptionPassword { get; }

		/// <summary>The entries kept by an export of ExportMode All; null when nothing filters.</summary>
		Func<Connection, bool> ExportFilter { get; }
	}
}
