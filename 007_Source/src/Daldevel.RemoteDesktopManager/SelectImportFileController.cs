// Chooses the files an import adds to the data source (.rdm files are imported, .rdp files become RDP entries, other
// files document entries) and the folder they go in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectImportFileController")]
	public class SelectImportFileController : BaseViewController
	{
		private readonly List<string> fileUrls = new List<string>();
		private string currentFolder = string.Empty;

		public SelectImportFileController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectImportFileController(NSCoder coder) : base(coder)
		{
		}

		public SelectImportFileController() : base("SelectImportFileController", NSBundle.MainBundle)
		{
		}

		/// <summary>The folder selected when the dialog opens.</summary>
		[Export("currentFolder")]
		public string CurrentFolder
		{
			get { return currentFolder; }
			set
			{
				WillChangeValue("currentFolder");
				currentFolder = value ?? string.Empty;
				DidChangeValue("currentFolder");
			}
		}

		/// <summary>The folder the files go in (the current folder unless the user chose another).</summary>
		public string SelectedFolder
		{
			get { return CurrentFolder; }
		}

		/// <summary>The file extensions offered; every file when empty.</summary>
		public string[] ImportFilter { get; set; } = FilterConsts.ALL_FILES_FILTER;

		/// <summary>The files chosen.</summary>
		public IReadOnlyList<string> FileUrls
		{
			get { return fileUrls; }
		}

		public string[] GetFilesList()
		{
			return fileUrls.ToArray();
		}

		/// <summary>Adds files to the list (once each, those that exist).</summary>
		public void AddFiles(IEnumerable<string> files)
		{
			foreach (var file in (files ?? Enumerable.Empty<string>()).Where(f => !string.IsNullOrEmpty(f) && File.Exists(f)))
			{
				if (!fileUrls.Contains(file))
				{
					fileUrls.Add(file);
				}
			}
		}

		[Action("butBrowse_Click:")]
		public void Browse(NSObject sender)
		{
			DialogHelper.ShowOpenPanel(ImportFilter, true, files => AddFiles(files));
		}

		[Action("butRemove_Click:")]
		public void RemoveAll(NSObject sender)
		{
			fileUrls.Clear();
		}

		public override bool OnBeforeOKClick()
		{
			return fileUrls.Count > 0;
		}
	}
}
