using System;
using System.Linq;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("MarkdownLanguageSelectionViewController")]
	public class MarkdownLanguageSelectionViewController : BaseViewController
	{
		private static readonly string[] KnownLanguages =
		{
			string.Empty, "bash", "c", "cpp", "cs", "css", "html", "ini", "java", "javascript", "json", "markdown",
			"powershell", "python", "ruby", "sql", "typescript", "vbnet", "xml", "yaml",
		};

		private string _selectedLanguage = string.Empty;

		#region Constructors

		public MarkdownLanguageSelectionViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public MarkdownLanguageSelectionViewController(NSCoder coder) : base(coder)
		{
		}

		public MarkdownLanguageSelectionViewController() : base(nameof(MarkdownLanguageSelectionViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		[Export("languages")]
		public NSArray Languages
		{
			get { return NSArray.FromStrings(KnownLanguages); }
		}

		/// <summary>The language typed or chosen; empty for a block with no language.</summary>
		[Export("selectedLanguage")]
		public string SelectedLanguage
		{
			get { return _selectedLanguage; }
			set
			{
				WillChangeValue("selectedLanguage");
				_selectedLanguage = (value ?? string.Empty).Trim();
				DidChangeValue("selectedLanguage");
			}
		}
	}
}
