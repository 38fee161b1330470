/*
 * Defines a template group settings view and its controller, which edits a template name and
 * writes it back to the Connection given at construction. When the nib loads, the controller sets
 * its header and, if hosted in a dialog, binds the OK button's enabled state to the name. When OK
 * is pressed it copies the name onto the template once the base check passes.
 */
using System;
using AppKit;
using Foundation;
using Client;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager
{
	[Register("TemplateGroupSettingsView")]
	public class TemplateGroupSettingsView : Client.BaseView
	{
		#region Constructors
		public TemplateGroupSettingsView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public TemplateGroupSettingsView(NSCoder coder) : base(coder)
		{
		}
		#endregion

		void ReleaseDesignerOutlets()
		{
		}
	}

	[Register("TemplateGroupSettingsViewController")]
	public partial class TemplateGroupSettingsViewController : Client.BaseViewController
	{
		/// <summary>
		/// Only the Connection constructor sets this; the handle and coder constructors leave it
		/// null.
		/// </summary>
		readonly Connection _template;
		string _templateName;

		#region Constructors
		public TemplateGroupSettingsViewController (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public TemplateGroupSettingsViewController (NSCoder coder) : base (coder)
		{
		}
		
		public TemplateGroupSettingsViewController (Connection template) : base(AppkitConstants.TemplateGroupSettingsViewControllerId, NSBundle.MainBundle)
		{
			_template = template;
		}
		#endregion

		#region Outlets
		[Outlet]
		Client.HeaderView hvHeaderView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (hvHeaderView != null) {
				hvHeaderView.Dispose ();
				hvHeaderView = null;
			}
		}
		#endregion

		#region Properties
		[Export("templateName")]
		string TemplateName {
			get { return _templateName; }
			set
			{
				WillChangeValue(nameof(TemplateName));
				_templateName = value;
				DidChangeValue(nameof(TemplateName));
			}
		}

		new public TemplateGroupSettingsView View => (TemplateGroupSettingsView)base.View;
        #endregion

        public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			hvHeaderView.Image = ImageResources.RibbonTemplateLarge;
			hvHeaderView.Title = UIResources.FrmTemplateGroupSettings_WizardTitle;

			// The binding observes the exported key templateName and passes each value through
			// IsNotNullNorEmptyTransformer before it reaches the button's enabled state.
			if (DialogHost != null)
			{
				DialogHost.OKButton.Bind(new NSString(AppkitConstants.NSEnabledBinding), this, "templateName", NSDictionary.FromObjectAndKey(new Client.IsNotNullNorEmptyTransformer(), AppkitConstants.NSValueTransformerBindingOption));
			}

		}

		public override bool OnBeforeOKClick ()
		{
			if (!base.OnBeforeOKClick())
			{
				return false;
			}

			// This is the only place the template is changed, and only after base validation
			// succeeds.
			_template.TemplateName = TemplateName;
			
			return true;
		}
	}
}
