/*
 * Prompts for the master key of an XML data source. AwakeFromNib hides the password view's option
 * button and binds its text field's value to the exported masterKey property. Initialize resets
 * MasterKey to an empty string through the base Initialize hook.
 */
using System;

using Foundation;
using AppKit;

using Client.Controls;

namespace Daldevel.RemoteDesktopManager
{
    [Register ("XmlDataSourceMasterKeyViewController")]
    public class XmlDataSourceMasterKeyViewController : BasePasswordViewController
    {
       #region Properties

       /// <summary>
       /// As a plain auto-property it raises no notifications itself; typed text reaches it through
       /// the binding made in AwakeFromNib.
       /// </summary>
       [Export("masterKey")]
       public string MasterKey { get; set; }

       public new XmlDataSourceMasterKeyView View
            => (XmlDataSourceMasterKeyView) base.View;

        #endregion

        #region Constructors

        public XmlDataSourceMasterKeyViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public XmlDataSourceMasterKeyViewController(NSCoder coder) : base(coder)
        {
        }

        public XmlDataSourceMasterKeyViewController() : base("XmlDataSourceMasterKeyView")
        {
        }

        #endregion

        #region NSViewController

        [Outlet]
        private RDMPasswordView pvMasterkey { get; set; }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            
            pvMasterkey.ShowOptionButton = false;

            // The empty options dictionary means the value passes through with no transformer.
            pvMasterkey.TextField.Bind("value".ToNSString(), this, "masterKey", ObjectHelper.NSDictionaryEmpty);
        }

        protected override void Initialize()
        {
            base.Initialize();

            // This runs after the base Initialize, so MasterKey is "" rather than null unless
            // later code changes it.
            MasterKey = string.Empty;
        }

		#endregion
    }
}
