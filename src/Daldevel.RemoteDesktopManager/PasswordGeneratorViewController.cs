using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using AppKit;
using Client;
using Client.Scaffolds;
using Foundation;
using ObjCRuntime;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PasswordGeneratorViewController")]
	public class PasswordGeneratorViewController : BaseViewController
	{
		private const string LowerCaseCharacters = "abcdefghijklmnopqrstuvwxyz";
		private const string UpperCaseCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		private const string NumericCharacters = "0123456789";
		private const string SymbolCharacters = "!@#$%^&*()-_=+[]{};:,.?/";
		private const int DefaultLength = 16;

		private readonly bool _withSelectButton;
		private readonly int _minimumLowerCase;
		private readonly int _minimumUpperCase;
		private readonly int _minimumNumeric;
		private readonly int _minimumSymbol;

		private int _length = DefaultLength;
		private bool _useLowerCase = true;
		private bool _useUpperCase = true;
		private bool _useNumeric = true;
		private bool _useSymbol = true;
		private string _password = string.Empty;

		#region Constructors

		public PasswordGeneratorViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PasswordGeneratorViewController(NSCoder coder) : base(coder)
		{
		}

		/// <param name="withSelectButton">The dialog hands the password back (OK selects it); else it only shows passwords to copy.</param>
		/// <param name="security">The security settings of the entry being edited, whose password complexity the password follows; or null.</param>
		public PasswordGeneratorViewController(bool withSelectButton, SecurityConnectionModel security) : base(nameof(PasswordGeneratorViewController), NSBundle.MainBundle)
		{
			_withSelectButton = withSelectButton;

			var complexity = security?.GetPasswordComplexity();
			if (complexity != null)
			{
				_minimumLowerCase = Math.Max(0, complexity.MinimumLowerCaseCount);
				_minimumUpperCase = Math.Max(0, complexity.MinimumUpperCaseCount);
				_minimumNumeric = Math.Max(0, complexity.MinimumNumericCount);
				_minimumSymbol = Math.Max(0, complexity.MinimumSymbolCount);
				_length = Math.Max(DefaultLength, Math.Max(complexity.MinimumLengthCount, _minimumLowerCase + _minimumUpperCase + _minimumNumeric + _minimumSymbol));
			}

			Generate();
		}

		#endregion

		#region Properties

		/// <summary>The dialog hands the password back to the caller.</summary>
		[Export("withSelectButton")]
		public bool WithSelectButton
		{
			get { return _withSelectButton; }
		}

		[Export("length")]
		public int Length
		{
			get { return _length; }
			set
			{
				WillChangeValue("length");
				_length = Math.Max(1, value);
				DidChangeValue("length");
			}
		}

		[Export("useLowerCase")]
		public bool UseLowerCase
		{
			get { return _useLowerCase; }
			set
			{
				WillChangeValue("useLowerCase");
				_useLowerCase = value;
				DidChangeValue("useLowerCase");
			}
		}

		[Export("useUpperCase")]
		public bool UseUpperCase
		{
			get { return _useUpperCase; }
			set
			{
				WillChangeValue("useUpperCase");
				_useUpperCase = value;
				DidChangeValue("useUpperCase");
			}
		}

		[Export("useNumeric")]
		public bool UseNumeric
		{
			get { return _useNumeric; }
			set
			{
				WillChangeValue("useNumeric");
				_useNumeric = value;
				DidChangeValue("useNumeric");
			}
		}

		[Export("useSymbol")]
		public bool UseSymbol
		{
			get { return _useSymbol; }
			set
			{
				WillChangeValue("useSymbol");
				_useSymbol = value;
				DidChangeValue("useSymbol");
			}
		}

		/// <summary>The password generated last (the user may edit it).</summary>
		[Export("password")]
		public string Password
		{
			get { return _password; }
			set
			{
				WillChangeValue("password");
				_password = value ?? string.Empty;
				DidChangeValue("password");
			}
		}

		/// <summary>The password the user chose, once the dialog closed by OK.</summary>
		public string SelectedPassword { get; private set; } = string.Empty;

		#endregion

		#region Controls

		/// <summary>The length field, a box for each kind of character, the password and the Generate and Copy buttons.</summary>
		public override void LoadView()
		{
			base.LoadView();
			var length = new NSTextField { PlaceholderString = UIResources.lblLength };
			length.Bind("value", this, "length", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(length);

			foreach (var kind in new (string Key, string Title)[] { ("useLowerCase", UIResources.lblUseLowerCase), ("useUpperCase", UIResources.lblUseUpperCase), ("useNumeric", UIResources.lblUseNumeric), ("useSymbol", UIResources.lblUseSymbol) })
			{
				var box = new NSButton { Title = kind.Title };
				box.SetButtonType(NSButtonType.Switch);
				box.Bind("value", this, kind.Key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(box);
			}

			var password = new NSTextField { PlaceholderString = UIResources.lblPassword };
			password.Bind("value", this, "password", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(password);

			View.AddSubview(new NSButton { Title = UIResources.butGenerate, Action = new Selector("butGenerate_Click:"), Target = this });
			View.AddSubview(new NSButton { Title = UIResources.butCopy, Action = new Selector("butCopy_Click:"), Target = this });
		}

		#endregion

		#region Actions

		[Action("butGenerate_Click:")]
		private void GenerateClick(NSObject sender)
		{
			if (!Generate())
			{
				DialogHelper.ShowError(MsgResources.ThePasswordMustContainAtLeastOneKindOfCharacter);
			}
		}

		[Action("butCopy_Click:")]
		private void CopyClick(NSObject sender)
		{
			var pasteboard = NSPasteboard.GeneralPasteboard;
			pasteboard.ClearContents();
			pasteboard.SetStringForType(Password, NSPasteboard.NSPasteboardTypeString);
		}

		#endregion

		#region Methods

		/// <summary>Makes a new password of <see cref="Length"/> characters of the kinds chosen; false when no kind is chosen.</summary>
		public bool Generate()
		{
			var groups = new List<KeyValuePair<string, int>>();
			if (UseLowerCase || _minimumLowerCase > 0)
			{
				groups.Add(new KeyValuePair<string, int>(LowerCaseCharacters, _minimumLowerCase));
			}

			if (UseUpperCase || _minimumUpperCase > 0)
			{
				groups.Add(new KeyValuePair<string, int>(UpperCaseCharacters, _minimumUpperCase));
			}

			if (UseNumeric || _minimumNumeric > 0)
			{
				groups.Add(new KeyValuePair<string, int>(NumericCharacters, _minimumNumeric));
			}

			if (UseSymbol || _minimumSymbol > 0)
			{
				groups.Add(new KeyValuePair<string, int>(SymbolCharacters, _minimumSymbol));
			}

			if (groups.Count == 0)
			{
				return false;
			}

			using (var random = RandomNumberGenerator.Create())
			{
				var characters = new List<char>();

				// the minimum of each kind first (at least one of each kind chosen), then any kind, then shuffled
				foreach (var group in groups)
				{
					for (int i = 0; i < Math.Max(1, group.Value); i++)
					{
						characters.Add(group.Key[NextIndex(random, group.Key.Length)]);
					}
				}

				var all = string.Concat(groups.Select(g => g.Key));
				while (characters.Count < Length)
				{
					characters.Add(all[NextIndex(random, all.Length)]);
				}

				for (int i = characters.Count - 1; i > 0; i--)
				{
					int j = NextIndex(random, i + 1);
					var c = characters[i];
					characters[i] = characters[j];
					characters[j] = c;
				}

				Password = new string(characters.ToArray());
			}

			return true;
		}

		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
			{
				return false;
			}

			SelectedPassword = _withSelectButton ? Password : string.Empty;
			return true;
		}

		private static int NextIndex(RandomNumberGenerator random, int count)
		{
			var bytes = new byte[4];
			random.GetBytes(bytes);
			return (int)(BitConverter.ToUInt32(bytes, 0) % (uint)count);
		}

		#endregion
	}
}
