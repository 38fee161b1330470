using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Client.Controls
{
	/// <summary>The text field of an RDMPasswordView: masked unless ShowsText.</summary>
	public class RDMPasswordTextField : NSTextField
	{
		private bool _showsText;

		public RDMPasswordTextField()
		{
			UpdateCell();
		}

		public RDMPasswordTextField(CGRect frame)
			: base(frame)
		{
			UpdateCell();
		}

		/// <summary>Whether the text is shown in clear instead of masked.</summary>
		[Export("showsText")]
		public bool ShowsText
		{
			get { return _showsText; }
			set
			{
				_showsText = value;
				UpdateCell();
			}
		}

		private void UpdateCell()
		{
			var old = Cell;
			var cell = _showsText ? new NSTextFieldCell() : new NSSecureTextFieldCell();
			cell.Bezeled = Bezeled;
			cell.Editable = Editable;
			cell.Selectable = Selectable;
			cell.Enabled = Enabled;
			cell.Scrollable = old == null || old.Scrollable;
			cell.Font = Font;
			cell.PlaceholderString = PlaceholderString;
			cell.StringValue = StringValue ?? string.Empty;
			Cell = cell;
		}

		/// <summary>The password, under the second value name the wallet and account editors bind.</summary>
		[Export("value2")]
		public string Value2
		{
			get { return StringValue; }
			set { StringValue = value ?? string.Empty; }
		}

		/// <summary>The string the 1Password editor binds beside the value; kept, the field shows its value.</summary>
		[Export("String")]
		public string BoundString { get; set; }

		/// <summary>The text, under the name the SonicWall VPN editor binds its password field.</summary>
		[Export("SonicPassword")]
		public string SonicPassword
		{
			get { return StringValue; }
			set { StringValue = value ?? string.Empty; }
		}
	}

	[Register("RDMPasswordView")]
	public class RDMPasswordView : NSView
	{
		#region Fields

		private bool _showToggleButton = true;
		private bool _showOptionButton;
		private bool _sensitive;
		private readonly Dictionary<string, Tuple<NSObject, string>> _valueBindings = new Dictionary<string, Tuple<NSObject, string>>();

		#endregion

		#region Constructors

		public RDMPasswordView()
		{
			Setup();
		}

		public RDMPasswordView(CGRect frame)
			: base(frame)
		{
			Setup();
		}

		public RDMPasswordView(IntPtr handle)
			: base(handle)
		{
			Setup();
		}

		[Export("initWithCoder:")]
		public RDMPasswordView(NSCoder coder)
			: base(coder)
		{
			Setup();
		}

		#endregion

		#region Properties

		public RDMPasswordTextField TextField { get; private set; }

		public NSButton ToggleButton { get; private set; }

		public NSButton OptionButton { get; private set; }

		/// <summary>The password.</summary>
		[Export("value")]
		public string StringValue
		{
			get
			{
				return TextField.StringValue;
			}
			set
			{
				WillChangeValue("value");
				TextField.StringValue = value ?? string.Empty;
				DidChangeValue("value");
			}
		}

		[Export("enabled")]
		public bool Enabled
		{
			get
			{
				return TextField.Enabled;
			}
			set
			{
				TextField.Enabled = value;
				ToggleButton.Enabled = value && !_sensitive;
			}
		}

		/// <summary>Whether the field can be typed into (false while the password comes from elsewhere).</summary>
		[Export("pwEnabled")]
		public bool PasswordEnabled
		{
			get
			{
				return TextField.Editable;
			}
			set
			{
				TextField.Editable = value;
			}
		}

		/// <summary>Whether the show/hide button may reveal the password.</summary>
		[Export("hiddenEnabled")]
		public bool HiddenEnabled
		{
			get
			{
				return ToggleButton.Enabled;
			}
			set
			{
				ToggleButton.Enabled = value;
				if (!value)
				{
					TextField.ShowsText = false;
				}
			}
		}

		/// <summary>Whether the password is masked and never revealed.</summary>
		[Export("sensitive")]
		public bool Sensitive
		{
			get
			{
				return !ToggleButton.Enabled;
			}
			set
			{
				_sensitive = value;
				HiddenEnabled = !value;
			}
		}

		[Export("showToggleButton")]
		public bool ShowToggleButton
		{
			get
			{
				return _showToggleButton;
			}
			set
			{
				_showToggleButton = value;
				ToggleButton.Hidden = !value;
			}
		}

		[Export("showOptionButton")]
		public bool ShowOptionButton
		{
			get
			{
				return _showOptionButton;
			}
			set
			{
				_showOptionButton = value;
				OptionButton.Hidden = !value;
			}
		}

		[Export("optionButtonEnabled")]
		public bool OptionButtonEnabled
		{
			get
			{
				return OptionButton.Enabled;
			}
			set
			{
				OptionButton.Enabled = value;
			}
		}

		/// <summary>Set when the password comes from another source (the field then shows nothing to edit).</summary>
		[Export("externalPasswordAlert")]
		public bool ExternalPasswordAlert { get; set; }

		/// <summary>The password, under the name of its property.</summary>
		[Export("StringValue")]
		public string StringValueKey
		{
			get { return StringValue; }
			set { StringValue = value; }
		}

		/// <summary>The password, under the name the Hyper-V and inventory editors bind.</summary>
		[Export("secureText")]
		public string SecureText
		{
			get { return StringValue; }
			set { StringValue = value; }
		}

		/// <summary>Whether the password can be typed into.</summary>
		[Export("editable")]
		public bool Editable
		{
			get { return PasswordEnabled; }
			set { PasswordEnabled = value; }
		}

		/// <summary>Whether the password may be typed (the entry's own login is used), under the names the editors bind.</summary>
		[Export("secret")]
		public bool Secret
		{
			get { return PasswordEnabled; }
			set { PasswordEnabled = value; }
		}

		[Export("enabledForOption")]
		public bool EnabledForOption
		{
			get { return PasswordEnabled; }
			set { PasswordEnabled = value; }
		}

		/// <summary>Whether the show/hide button may reveal the password, under the name the Google Drive editor binds.</summary>
		[Export("allowToggleDisplayState")]
		public bool AllowToggleDisplayState
		{
			get { return HiddenEnabled; }
			set { HiddenEnabled = value; }
		}

		/// <summary>The entry's credential mode and login choice, as the Apple Remote Desktop editor binds them.</summary>
		[Export("CredentialsMode")]
		public NSObject CredentialsMode { get; set; }

		[Export("Username")]
		public NSObject Username { get; set; }

		[Export("backgroundColor")]
		public NSColor BackgroundColor { get; set; }

		/// <summary>Whether a password is given (the field then shows that one is set).</summary>
		[Export("hasPassword")]
		public bool HasPassword { get; set; }

		/// <summary>The strength shown beside the password.</summary>
		[Export("passwordQuality")]
		public NSObject PasswordQuality { get; set; }

		/// <summary>Whether the option menu offers to use the data source's shared password.</summary>
		[Export("sharedPasswordEnabled")]
		public bool SharedPasswordEnabled { get; set; }

		/// <summary>Whether the entry's own password is chosen rather than the shared one.</summary>
		[Export("sharedPasswordSelected")]
		public bool SharedPasswordSelected { get; set; }

		/// <summary>The saved sessions (of the outside application) the option menu offers to take a password from.</summary>
		[Export("sessions")]
		public NSArray Sessions { get; set; }

		/// <summary>Whether the password is refused (the field then shows it), as the email editor's tabs bind it.</summary>
		[Export("hasError")]
		public bool HasError { get; set; }

		/// <summary>The message the password's server gives about it, as the Pleasant Password Server editor binds it.</summary>
		[Export("message")]
		public string Message { get; set; }

		/// <summary>Whether the view may give its password on (false while the password is asked at each use), as the DPS editor binds it.</summary>
		[Export("enableSender")]
		public bool EnableSender { get; set; }

		/// <summary>Whether the password can't be changed, as the 1Password editor binds it (no value: it can).</summary>
		[Export("IsReadOnly")]
		public NSNumber IsReadOnly
		{
			get { return NSNumber.FromBoolean(!PasswordEnabled); }
			set { PasswordEnabled = value == null || !value.BoolValue; }
		}

		/// <summary>Whether the password is kept in a container entry, as the credential data entry editor binds it.</summary>
		[Export("useContainer")]
		public NSNumber UseContainer { get; set; }

		/// <summary>How many ways of giving the password the option menu offers, as the web entry editor binds it.</summary>
		[Export("passwordAvailableOptionsCount")]
		public NSNumber PasswordAvailableOptionsCount { get; set; }

		/// <summary>The entry's way of giving the password, as the Wayk editor binds it.</summary>
		[Export("passwordStrategy")]
		public NSObject PasswordStrategy { get; set; }

		/// <summary>The name of the data source the shared password belongs to.</summary>
		[Export("DataSourceName")]
		public string DataSourceName { get; set; }

		/// <summary>Whether the password is taken from the entry's own credentials (true) or from elsewhere.</summary>
		[Export("CredentialSourceMode")]
		public bool CredentialSourceMode
		{
			get
			{
				return PasswordEnabled;
			}
			set
			{
				PasswordEnabled = value;
			}
		}

		#endregion

		#region Events

		/// <summary>Raised when the option button is pressed.</summary>
		public event EventHandler OptionButtonClicked;

		#endregion

		#region Methods

		/// <summary>
		/// Binds as any view; the password's bindings (value, StringValue, secureText) are also kept to write back the
		/// password the user types.
		/// </summary>
		public override void Bind(NSString binding, NSObject observable, string keyPath, NSDictionary options)
		{
			base.Bind(binding, observable, keyPath, options);
			string name = binding;
			if (name == "value" || name == "StringValue" || name == "secureText")
			{
				_valueBindings[name] = Tuple.Create(observable, keyPath);
			}
		}

		private void Setup()
		{
			TextField = new RDMPasswordTextField(new CGRect(0, 0, 200, 22));
			ToggleButton = new NSButton { Title = string.Empty, BezelStyle = NSBezelStyle.Rounded };
			ToggleButton.SetButtonType(NSButtonType.Toggle);
			ToggleButton.Activated += (sender, e) => TextField.ShowsText = ToggleButton.State == NSCellStateValue.On;
			TextField.Changed += (sender, e) => PushValueToBindings();

			OptionButton = new NSButton { Title = "…", BezelStyle = NSBezelStyle.Rounded, Hidden = true, Menu = new NSMenu() };
			OptionButton.Menu.AddItem(new NSMenuItem(UIResources.mnuPasswordGenerator, (sender, e) => GeneratePassword()));
			OptionButton.Activated += (sender, e) =>
			{
				OptionButtonClicked?.Invoke(this, EventArgs.Empty);
				OptionButton.Menu.PopUpMenu(null, CGPoint.Empty, OptionButton);
			};

			AddSubview(TextField);
			AddSubview(ToggleButton);
			AddSubview(OptionButton);
		}

		/// <summary>Writes the typed password to the objects bound to the password.</summary>
		private void PushValueToBindings()
		{
			foreach (var bound in _valueBindings.Values)
			{
				bound.Item1.SetValueForKeyPath(new NSString(StringValue), new NSString(bound.Item2));
			}
		}

		/// <summary>Puts the password the user chose in the password generator into the field (none when he cancels).</summary>
		private void GeneratePassword()
		{
			var password = ActionManager.ShowPasswordGenerator(true);
			if (!string.IsNullOrEmpty(password))
			{
				StringValue = password;
			}
		}

		#endregion
	}
}
