using System;
using System.IO;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PrivateKeyView")]
	public class PrivateKeyView : BaseView
	{
		private bool _visible = true;
		private PrivateKeyType _privateKeyType = PrivateKeyType.NoKey;
		private string _privateKeyPath = string.Empty;
		private string _sshAgentTitle = string.Empty;

		public PrivateKeyView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PrivateKeyView(NSCoder coder) : base(coder)
		{
		}

		/// <summary>The page that holds the view.</summary>
		public NSObject Owner { get; private set; }

		/// <summary>The name of the page that holds the view (its nib name).</summary>
		public string OwnerName { get; private set; }

		[Export("sshAgentTitle")]
		public string SshAgentTitle
		{
			get { return _sshAgentTitle; }
			private set
			{
				WillChangeValue("sshAgentTitle");
				_sshAgentTitle = value ?? string.Empty;
				DidChangeValue("sshAgentTitle");
			}
		}

		/// <summary>The view shows (its owner binds it to whether the page is in use).</summary>
		[Export("Visible")]
		public bool Visible
		{
			get { return _visible; }
			set
			{
				WillChangeValue("Visible");
				_visible = value;
				Hidden = !value;
				DidChangeValue("Visible");
			}
		}

		public PrivateKeyType PrivateKeyType
		{
			get { return _privateKeyType; }
			set
			{
				WillChangeValue("PrivateKeyTypeValue");
				_privateKeyType = value;
				DidChangeValue("PrivateKeyTypeValue");
			}
		}

		[Export("PrivateKeyTypeValue")]
		public Client.Scaffolds.EnumValueModel PrivateKeyTypeValue
		{
			get { return new Client.Scaffolds.EnumValueModel(_privateKeyType); }
			set
			{
				if (value != null)
				{
					PrivateKeyType = (PrivateKeyType)value.Value;
				}
			}
		}

		[Export("PrivateKeyPath")]
		public string PrivateKeyPath
		{
			get { return _privateKeyPath; }
			set
			{
				WillChangeValue("PrivateKeyPath");
				_privateKeyPath = value ?? string.Empty;
				DidChangeValue("PrivateKeyPath");
			}
		}

		/// <summary>
		/// Ties the view to the page that holds it, with the title of its "use the SSH agent" choice.
		/// </summary>
		public void Initialize(NSObject owner, string ownerName, string sshAgentTitle)
		{
			Owner = owner;
			OwnerName = ownerName;
			SshAgentTitle = sshAgentTitle;
		}

		/// <summary>
		/// A key read from a file needs a file that exists; true when the values can be kept.
		/// </summary>
		public bool OnBeforeOKClick()
		{
			if (!Visible || PrivateKeyType != PrivateKeyType.File || string.IsNullOrEmpty(PrivateKeyPath))
			{
				return true;
			}

			var path = PrivateKeyPath.StartsWith("~/", StringComparison.Ordinal)
				? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), PrivateKeyPath.Substring(2))
				: PrivateKeyPath;

			if (File.Exists(path))
			{
				return true;
			}

			Kernel.UIService.ShowValidationMessage(MsgResources.TheFileDoesNotExist);
			return false;
		}
	}
}
