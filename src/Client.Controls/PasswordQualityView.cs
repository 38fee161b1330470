using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Client.Controls
{
	[Register("PasswordQualityView")]
	public class PasswordQualityView : NSView
	{
		#region Fields

		private string _password = string.Empty;
		private int _strength;
		private readonly NSLevelIndicator _indicator = new NSLevelIndicator(new CGRect(0, 0, 120, 16));

		#endregion

		#region Constructors

		public PasswordQualityView()
		{
			Setup();
		}

		public PasswordQualityView(CGRect frame)
			: base(frame)
		{
			Setup();
		}

		public PasswordQualityView(IntPtr handle)
			: base(handle)
		{
			Setup();
		}

		[Export("initWithCoder:")]
		public PasswordQualityView(NSCoder coder)
			: base(coder)
		{
			Setup();
		}

		#endregion

		#region Properties

		/// <summary>The password whose strength is shown.</summary>
		[Export("password")]
		public string Password
		{
			get
			{
				return _password;
			}
			set
			{
				WillChangeValue("password");
				_password = value ?? string.Empty;
				DidChangeValue("password");
				Strength = Evaluate(_password);
			}
		}

		[Export("Password")]
		public string PasswordValue
		{
			get
			{
				return Password;
			}
			set
			{
				Password = value;
			}
		}

		[Export("value")]
		public string Value
		{
			get
			{
				return Password;
			}
			set
			{
				Password = value;
			}
		}

		[Export("Value")]
		public string ValueAlias
		{
			get
			{
				return Password;
			}
			set
			{
				Password = value;
			}
		}

		/// <summary>The score shown, 0 to 4.</summary>
		[Export("strength")]
		public int Strength
		{
			get
			{
				return _strength;
			}
			set
			{
				WillChangeValue("strength");
				_strength = Math.Max(0, Math.Min(4, value));
				_indicator.DoubleValue = _strength;
				DidChangeValue("strength");
			}
		}

		/// <summary>The password whose quality is shown, under the name the credential entry's editor binds it.</summary>
		[Export("passwordQuality")]
		public string PasswordQuality
		{
			get
			{
				return Password;
			}
			set
			{
				Password = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>0 for no password, then 1 to 4 from its length and how many kinds of characters it mixes.</summary>
		public static int Evaluate(string password)
		{
			if (string.IsNullOrEmpty(password))
			{
				return 0;
			}

			var kinds = new[]
			{
				password.Any(char.IsLower),
				password.Any(char.IsUpper),
				password.Any(char.IsDigit),
				password.Any(c => !char.IsLetterOrDigit(c))
			}.Count(k => k);

			var score = password.Length < 8 ? 1 : password.Length < 12 ? 2 : 3;
			if (kinds >= 3)
			{
				score++;
			}
			else if (kinds == 1)
			{
				score--;
			}

			return Math.Max(1, Math.Min(4, score));
		}

		private void Setup()
		{
			_indicator.MinValue = 0;
			_indicator.MaxValue = 4;
			AddSubview(_indicator);
		}

		#endregion
	}
}
