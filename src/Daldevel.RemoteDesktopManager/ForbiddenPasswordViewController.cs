/*
 * Edits the forbidden-password list as newline-separated text in the key-value observed
 * ForbiddenPasswordText property, with _passwordList as a working copy. AwakeFromNib loads the
 * stored file into the list and shows it as text. Export and OK first parse the text back into the
 * list, dropping empty lines and duplicates and sorting, then write a file or save it. Import
 * merges file lines with the current text and shows the result. Between these steps the text, not
 * the list, holds the user's edits, so each action rebuilds the list from it before use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Foundation;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("ForbiddenPasswordViewController")]
	public class ForbiddenPasswordViewController : Client.BaseViewController
	{
		private string _forbiddenPasswordText;
		/// <summary>
		/// Rebuilt from the text by GetData and ImportData, and from the stored file by LoadData.
		/// </summary>
		List<string> _passwordList = new List<string>();

		#region Constructors
		
		// Called when created from unmanaged code
		public ForbiddenPasswordViewController (IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ForbiddenPasswordViewController (NSCoder coder) : base (coder)
		{
		}

		// Call to load from the XIB/NIB file
		public ForbiddenPasswordViewController () : base ("ForbiddenPasswordView", NSBundle.MainBundle)
		{
		}

		#endregion

		void ReleaseDesignerOutlets ()
		{
		}

		//strongly typed view accessor
		public new ForbiddenPasswordView View {
			get {
				return (ForbiddenPasswordView)base.View;
			}
		}

		[Export ("forbiddenPasswordText")]
		public string ForbiddenPasswordText {
			get {
				return _forbiddenPasswordText;
			}
			set {
				// The will/did-change pair lets bindings on the forbiddenPasswordText key refresh
				// the displayed text.
				WillChangeValue ("forbiddenPasswordText");
				_forbiddenPasswordText = value;
				DidChangeValue ("forbiddenPasswordText");
			}
		}

		[Action ("butExport_Click:")]
		private void ClickButExport (NSObject sender)
		{
			// Rebuilds the list from the edited text so the export writes what is on screen,
			// deduplicated and sorted.
			GetData ();

			DialogHelper.ShowSavePanel (FilterConsts.PASSWORD_FILTER, String.Empty, true, true, (path) => {
				// An empty path means no file was chosen, so nothing is written.
				if (!String.IsNullOrEmpty (path)) {
					System.IO.File.WriteAllLines(path, _passwordList.ToArray ());
				}
			}, true, null);
		}

		[Action ("butImport_Click:")]
		private void ClickButImport (NSObject sender)
		{
			DialogHelper.ShowOpenPanel (FilterConsts.PASSWORD_FILTER, false, (path) => {
				if (ArrayUtils.IsNullOrEmpty (path)) {
					return;
				}

				// Let user canceled operation
				if (String.IsNullOrEmpty (path[0])) {
					return;
				}

				// Read failures are logged and shown in a message box instead of escaping the
				// panel callback.
				try {
					ImportData (File.ReadAllLines (path[0]).ToList ());
				}
				catch (Exception ex) {
					Kernel.LogService.LogSilentError (ex);
					AppKitHelper.ShowMessageBox (MsgResources.UnableToLoadTheData + " : " + ex.Message, null, null);
				}
			}, true);
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// LoadData must run before SetData so the file contents reach the bound text; without
			// the file the text becomes an empty string.
			LoadData();
			SetData();
		}

		public override bool OnBeforeOKClick ()
		{
			// Saves before the base OK handling runs, so what is stored matches the text when OK
			// was pressed.
			SaveData ();

			return base.OnBeforeOKClick ();
		}

		private void ImportData (IEnumerable<string> newList)
		{
			// Starts from the current text, not _passwordList, so unsaved edits are kept. Example:
			// text lines b and a plus imported a and c give b,a,a,c, then b,a,c after Distinct,
			// then a,b,c after Sort.
			_passwordList = new List<string>(ForbiddenPasswordText.Split(new []{Environment.NewLine}, StringSplitOptions.None));
			_passwordList.AddRange (newList);
			_passwordList = _passwordList.Distinct ().ToList ();
			_passwordList.Sort ();
			SetData ();
		}

		private void SetData ()
		{
			// Uses the same separator that GetData and ImportData split on, so list and text
			// convert back and forth consistently.
			ForbiddenPasswordText = String.Join(Environment.NewLine, _passwordList);
		}

		private void SaveData ()
		{
			GetData ();

			_passwordList.Sort();
			PasswordQualityHelper.SaveForbiddenPasswords (_passwordList.ToArray());
		}

		private void LoadData()
		{
			if (!System.IO.File.Exists (FileManager.ForbiddenPasswordFileName))
			{
				return;
			}

			var lines = System.IO.File.ReadAllLines (FileManager.ForbiddenPasswordFileName);
			// Lines are kept as stored; blanks and duplicates are only removed when GetData next
			// parses the text.
			_passwordList = lines.ToList();
		}

		private void GetData ()
		{
			// Clearing first means null text yields an empty list, which Export then writes as an
			// empty file and OK saves.
			_passwordList.Clear();

			if (ForbiddenPasswordText == null)
			{
				return;
			}

			// Empty entries from the split, such as blank lines, are skipped by the check below.
			foreach (var password in ForbiddenPasswordText.Split(new []{Environment.NewLine}, StringSplitOptions.None))
			{
				if (!String.IsNullOrEmpty (password))
				{
					_passwordList.Add (password);
				}
			}

			// Make distinct list
			_passwordList = _passwordList.Distinct().ToList();
			// Sorting after deduplication gives a stable order for display, export and save.
			_passwordList.Sort();
		}
	}
}
