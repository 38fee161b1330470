using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Client.Controls
{
	[Register("PortSelectorView")]
	public class PortSelectorView : NSView
	{
		#region Fields

		private int _port;
		private int _defaultPortLabel;
		private readonly NSTextField _portField = new NSTextField(new CGRect(0, 0, 60, 22));
		private readonly NSTextField _defaultLabel = NSTextField.CreateLabel(string.Empty);
		private NSObject _portObservable;
		private string _portKeyPath;

		#endregion

		#region Constructors

		public PortSelectorView()
		{
			Setup();
		}

		public PortSelectorView(CGRect frame)
			: base(frame)
		{
			Setup();
		}

		public PortSelectorView(IntPtr handle)
			: base(handle)
		{
			Setup();
		}

		[Export("initWithCoder:")]
		public PortSelectorView(NSCoder coder)
			: base(coder)
		{
			Setup();
		}

		#endregion

		#region Properties

		/// <summary>The port; 0 or less means the default port.</summary>
		[Export("value")]
		[Export("Value")]
		public int Value
		{
			get
			{
				return _port;
			}
			set
			{
				WillChangeValue("value");
				WillChangeValue("port");
				_port = value > 0 && value <= 65535 ? value : DefaultPort;
				_portField.IntValue = _port;
				DidChangeValue("port");
				DidChangeValue("value");
			}
		}

		/// <summary>The same port as <see cref="Value"/>.</summary>
		[Export("port")]
		[Export("Port")]
		public int Port
		{
			get
			{
				return Value;
			}
			set
			{
				Value = value;
			}
		}

		/// <summary>The port used when none is entered.</summary>
		public int DefaultPort { get; set; }

		/// <summary>The default port shown beside the field.</summary>
		public int DefaultPortLabel
		{
			get
			{
				return _defaultPortLabel;
			}
			set
			{
				_defaultPortLabel = value;
				_defaultLabel.StringValue = value > 0 ? string.Format("({0})", value) : string.Empty;
			}
		}

		/// <summary>Set while the port comes from elsewhere (the editors bind it with the login choice).</summary>
		[Export("externalPasswordAlert")]
		public bool ExternalPasswordAlert { get; set; }

		[Export("enabled")]
		public bool Enabled
		{
			get
			{
				return _portField.Enabled;
			}
			set
			{
				_portField.Enabled = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Binds as any view; the "port" binding (the editors bind the entry's port under that name) is also kept to
		/// write back the port the user types.
		/// </summary>
		public override void Bind(NSString binding, NSObject observable, string keyPath, NSDictionary options)
		{
			base.Bind(binding, observable, keyPath, options);
			if (string.Equals(binding, "port", StringComparison.OrdinalIgnoreCase))
			{
				_portObservable = observable;
				_portKeyPath = keyPath;
			}
		}

		private void Setup()
		{
			_defaultLabel.Frame = new CGRect(64, 0, 80, 22);
			_portField.PlaceholderString = Daldevel.RemoteDesktopManager.Properties.UIResources.lblPort;
			_portField.Activated += (sender, e) =>
			{
				Value = _portField.IntValue;
				_portObservable?.SetValueForKeyPath(NSNumber.FromInt32(Value), new NSString(_portKeyPath));
			};
			AddSubview(_portField);
			AddSubview(_defaultLabel);
		}

		#endregion
	}
}
