using System;
using System.Linq;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("AdvancedSettingsViewController")]
	public class AdvancedSettingsViewController : BaseViewController
	{
		private WebBrowserApplication _webBrowser;
		private string _formID = string.Empty;
		private string _userName = string.Empty;
		private string _domain = string.Empty;
		private string _password = string.Empty;
		private string _oneTimePassword = string.Empty;
		private string _submit = string.Empty;

		public AdvancedSettingsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public AdvancedSettingsViewController(NSCoder coder) : base(coder)
		{
		}

		public AdvancedSettingsViewController() : this((WebCustomAutoFillHtmlItem[])null)
		{
		}

		/// <summary>
		/// Edits a copy of the given extra fields; the entry takes them back from CustomControlItems on OK.
		/// </summary>
		public AdvancedSettingsViewController(WebCustomAutoFillHtmlItem[] customControlItems) : base("AdvancedSettingsView", NSBundle.MainBundle)
		{
			CustomControlItems = (customControlItems ?? new WebCustomAutoFillHtmlItem[0])
				.Where(i => i != null)
				.Select(i => new WebCustomAutoFillHtmlItem
				{
					FormID = i.FormID,
					HtmlControlID = i.HtmlControlID,
					InputType = i.InputType,
					Name = i.Name,
					Prompt = i.Prompt,
					SecureValue = i.SecureValue,
					Value = i.Value
				})
				.ToArray();
		}

		public WebBrowserApplication WebBrowser
		{
			get { return _webBrowser; }
			set
			{
				WillChangeValue("WebBrowserValue");
				_webBrowser = value;
				DidChangeValue("WebBrowserValue");
			}
		}

		/// <summary>The browser as the pop-up button shows it.</summary>
		[Export("WebBrowserValue")]
		public EnumValueModel WebBrowserValue
		{
			get { return new EnumValueModel(_webBrowser); }
			set
			{
				if (value != null)
				{
					WebBrowser = (WebBrowserApplication)value.Value;
				}
			}
		}

		[Export("FormID")]
		public string FormID
		{
			get { return _formID; }
			set { SetProperty(ref _formID, value, "FormID"); }
		}

		[Export("UserName")]
		public string UserName
		{
			get { return _userName; }
			set { SetProperty(ref _userName, value, "UserName"); }
		}

		[Export("Domain")]
		public string Domain
		{
			get { return _domain; }
			set { SetProperty(ref _domain, value, "Domain"); }
		}

		[Export("Password")]
		public string Password
		{
			get { return _password; }
			set { SetProperty(ref _password, value, "Password"); }
		}

		[Export("OneTimePassword")]
		public string OneTimePassword
		{
			get { return _oneTimePassword; }
			set { SetProperty(ref _oneTimePassword, value, "OneTimePassword"); }
		}

		[Export("Submit")]
		public string Submit
		{
			get { return _submit; }
			set { SetProperty(ref _submit, value, "Submit"); }
		}

		/// <summary>The extra fields filled by their HTML name or ID.</summary>
		public WebCustomAutoFillHtmlItem[] CustomControlItems { get; private set; }

		private void SetProperty(ref string field, string value, string key)
		{
			WillChangeValue(key);
			field = value ?? string.Empty;
			DidChangeValue(key);
		}
	}
}
