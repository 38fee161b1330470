/*
 * Shows a group-name step with a group image and the wizard title in its header, and binds the
 * dialog's OK button enabled state to the group name. The constructor that takes a template name
 * and a previous group seeds both values. GroupName raises key-value change notifications, so the
 * binding made in AwakeFromNib sees each new value. TemplateName exposes the stored template name
 * to key-value coding.
 */
using System;

using AppKit;
using Foundation;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("AddFromTemplateGroupViewController")]
	public partial class AddFromTemplateGroupViewController : BaseViewController
	{
        private readonly string templateName;
        /// <summary>
        /// Backing field for GroupName; write it only through the property so observers are
        /// notified.
        /// </summary>
        private string groupName;

        public AddFromTemplateGroupViewController(IntPtr handle) : base(handle)
		{
		}

        [Export("initWithCoder:")]
        public AddFromTemplateGroupViewController(NSCoder coder) : base(coder)
        {
        }
        
		public AddFromTemplateGroupViewController(string templateName, string oldGroup) : base("AddFromTemplateGroupViewController", NSBundle.MainBundle)
		{
            this.templateName = templateName;
            this.GroupName = oldGroup;
		}
        
		[Outlet]
		HeaderView hvHeaderView { get; set; }

		[Export("groupName")]
        public string GroupName
        {
            get => this.groupName;
            private set
            {
                // The change notifications around the assignment make the bound OK button
                // re-evaluate; assigning the field directly would skip them.
                this.WillChangeValue("groupName");
                this.groupName = value;
                this.DidChangeValue("groupName");
            }
        }

        public new AddFromTemplateGroupView View => (AddFromTemplateGroupView) base.View;

        [Export("templateName")]
        private string TemplateName => this.templateName;

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            
            this.hvHeaderView.Image = ImageResources.RibbonGroupLarge; 
            this.hvHeaderView.Title = UIResources.FrmNewGroupName_WizardTitle;
            

            if (this.DialogHost != null)
            {
                this.DialogHost.OKButton.Bind(new NSString(nameof(NSButton.Enabled)), this, "groupName", NSDictionary.FromObjectAndKey(new IsNotNullNorEmptyNorWhitespacesTransformer(), AppkitConstants.NSValueTransformerBindingOption));
            }
        }
    }
}
