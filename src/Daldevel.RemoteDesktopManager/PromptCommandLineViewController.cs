/*
 * Shows a dialog for editing a command line, exposing it as the key-value observable commandLine
 * property that the nib's bindings use.
 */
using System;
using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using Client;
using Foundation;
using CoreGraphics;

namespace Daldevel.RemoteDesktopManager
{
	
	[Register ("PromptCommandLineViewController")]
	public class PromptCommandLineViewController : BaseViewController
	{
	    private string _commandLine;
		public PromptCommandLineViewController (IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PromptCommandLineViewController (NSCoder coder) : base(coder)
		{
		}

	    public PromptCommandLineViewController(string commandLine = "") : base("PromptCommandLineView", NSBundle.MainBundle)
	    {
	        CommandLine = commandLine;
	    }

        [Export("commandLine")]
        public string CommandLine
        {
            get => _commandLine;
            set
            {
                WillChangeValue("commandLine");
                _commandLine = value;
                DidChangeValue("commandLine");
            }
        }

        public new PromptCommandLineView View => (PromptCommandLineView)base.View;

        public override void AwakeFromNib()
	    {
	        base.AwakeFromNib();
	        // Binds the OK button's enabled state to commandLine through the NSIsNotNil
	        // transformer, so OK is disabled only while CommandLine is null; an empty string, the
	        // constructor default, still enables it.
	        DialogHost.OKButton.Bind(new NSString("enabled"), this, "commandLine", NSDictionary.FromObjectAndKey(new NSString("NSIsNotNil"), AppkitConstants.NSValueTransformerNameBindingOption));
	    }
	}
}
