using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using ObjCRuntime;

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

		/// <summary>The files chosen, as the list shows them.</summary>
		[Export("files")]
		public string[] Files
		{
			get { return GetFilesList(); }
		}

		public string[] GetFilesList()
		{
			return fileUrls.ToArray();
		}

		/// <summary>Adds files to the list (once each, those that exist).</summary>
		public void AddFiles(IEnumerable<string> files)
		{
			WillChangeValue("files");
			foreach (var file in (files ?? Enumerable.Empty<string>()).Where(f => !string.IsNullOrEmpty(f) && File.Exists(f)))
			{
				if (!fileUrls.Contains(file))
				{
					fileUrls.Add(file);
				}
			}

			DidChangeValue("files");
		}

		/// <summary>The list of the files chosen, and the Browse and Remove buttons.</summary>
		public override void LoadView()
		{
			base.LoadView();
			var files = new NSTableView();
			files.AddColumn(new NSTableColumn("files") { Title = MsgResources.Files });
			files.TableColumns()[0].Bind("value", this, "files", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(files);
			View.AddSubview(new NSButton { Title = UIResources.butBrowse, Action = new Selector("butBrowse_Click:"), Target = this });
			View.AddSubview(new NSButton { Title = UIResources.butRemove, Action = new Selector("butRemove_Click:"), Target = this });
		}

		[Action("butBrowse_Click:")]
		public void Browse(NSObject sender)
		{
			DialogHelper.ShowOpenPanel(ImportFilter, true, files => AddFiles(files));
		}

		[Action("butRemove_Click:")]
		public void RemoveAll(NSObject sender)
		{
			WillChangeValue("files");
			fileUrls.Clear();
			DidChangeValue("files");
		}

		public override bool OnBeforeOKClick()
		{
			return fileUrls.Count > 0;
		}
	}
}
