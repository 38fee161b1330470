/*
 * Lets the user generate a batch of candidate port numbers and pick one, which callers read back
 * through GeneratedPort. The Generate action reads range and inclusion settings from a lazily
 * created OptionModel and calls PortManager.RandomPorts with ExcludedPorts and a count argument of
 * 32. It fills the acPorts array controller with NSNumber items and selects the first. The
 * dialog's OK button is bound to that controller's selection count. Pressing OK or double-clicking
 * the collection view copies the first selected number into generatedPort, which stays -1 until
 * one of those happens.
 */
using System;
using AppKit;
using Client;
using Client.Scaffolds;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Diag = System.Diagnostics;
using System.Linq;

namespace Daldevel.RemoteDesktopManager
{
    [Register("PortGeneratorViewController")]
    public class PortGeneratorViewController : BaseViewController
    {
        private NSArrayController _acPorts;
        private SimpleCollectionView _cvPorts;
        private HeaderView _hvHeaderView;
        /// <summary>
        /// Backing field for the key-value observed selectedPortIndexes key that the nib binds to.
        /// </summary>
        private NSIndexSet selectedPortIndexes;
        /// <summary>
        /// Null unless the caller sets ExcludedPorts; it is handed to RandomPorts unchanged.
        /// </summary>
        private int[] excludedPorts;
        private OptionModel options;
        /// <summary>
        /// -1 means no port has been chosen yet; only OnBeforeOKClick and the double-click handler
        /// assign it.
        /// </summary>
        private int generatedPort = -1;

        public PortGeneratorViewController(IntPtr handle) : base (handle)
        {
        }
        
        [Export("initWithCoder:")]
        public PortGeneratorViewController(NSCoder coder) : base(coder)
        {
        }

        public PortGeneratorViewController() : base("PortGeneratorViewController", NSBundle.MainBundle)
		{
		}

        [Outlet]
        private NSArrayController acPorts
        {
            get { return this._acPorts; }
            set { this._acPorts = value; }
        }

        [Outlet]
        private SimpleCollectionView cvPorts
        {
            get { return this._cvPorts; }
            set { this._cvPorts = value; }
        }

        [Outlet]
        private HeaderView hvHeaderView
        {
            get { return this._hvHeaderView; }
            set { this._hvHeaderView = value; }
        }

        new public PortGeneratorView View => (PortGeneratorView)base.View;
                
		public int[] ExcludedPorts
		{
			get { return this.excludedPorts; }
			set { this.excludedPorts = value; }
		}

        /// <summary>
        /// The model wraps OptionManager.Options once, on first read, so the bindings and
        /// butGenerateClick all work on the same instance.
        /// </summary>
        [Export("option")]
        public OptionModel OptionModel
        {
            get
            {
                // This property is required by binding
                this.options = this.options ?? new OptionModel(OptionManager.Options);
                return this.options;
            }
        }

		[Export("selectedPortIndexes")]
		public NSIndexSet SelectedPortIndexes
		{
			get => this.selectedPortIndexes;
            set
            {
                // Without the will/did pair, bound views would not see the new index set.
                this.WillChangeValue(nameof(SelectedPortIndexes));
                this.selectedPortIndexes = value;
                this.DidChangeValue(nameof(SelectedPortIndexes));
            }
        }

		public int GeneratedPort
		{
			get { return this.generatedPort; }
		}

		public override void AwakeFromNib()
		{
            base.AwakeFromNib();

            if (this.DialogHost != null)
            {
                this.DialogHost.OKButton.Title = UIResources.butSelect;
                // The button's enabled state follows the number of selected ports, converted by
                // HasSelectionTransformer.
                this.DialogHost.OKButton.Bind(new NSString("enabled"), this._acPorts, "selectedObjects.@count", NSDictionary.FromObjectAndKey(new HasSelectionTransformer(), AppkitConstants.NSValueTransformerBindingOption));
            }

            this._hvHeaderView.Image = ImageResources.RibbonPortGeneratorLarge;
            this._hvHeaderView.Title = UIResources.FrmPortGenerator_WizardTitle;

            this._cvPorts.AutoBindItem = false;
            this._cvPorts.OnDoubleClick += (sender, e) =>
                                           {
                                               // A double-click with nothing selected is ignored
                                               // and leaves generatedPort unchanged.
                                               if (this._acPorts.SelectedObjects.Length == 0)
                                                   return;

                                               // Only the first selected item counts, and it is
                                               // always an NSNumber because butGenerateClick adds
                                               // items that way.
                                               this.generatedPort = ((NSNumber) this._acPorts.SelectedObjects[0]).Int32Value;

                                               // Without a dialog host the port is only recorded
                                               // and nothing closes.
                                               if (this.DialogHost != null)
                                                   this.DialogHost.Close(System.Windows.Forms.DialogResult.OK);
                                           };
        }

		public override bool OnBeforeOKClick()
		{
            // A veto from the base class stops the check before the selection is read.
            if (!base.OnBeforeOKClick())
                return false;

            // Returning false keeps the dialog open when no port is selected.
            if (this._acPorts.SelectedObjects.Length == 0)
                return false;

            this.generatedPort = ((NSNumber) this._acPorts.SelectedObjects[0]).Int32Value;

            return true;
		}

		[Action("butCopyToClipboardClick:")]
		private void butCopyToClipboardClick(Foundation.NSObject sender)
		{
            if (this._acPorts.SelectedObjects.Length != 0)
            {
                int port = ((NSNumber) this._acPorts.SelectedObjects[0]).Int32Value;
                // Copies the first selected port as decimal text, so 8080 becomes "8080". With no
                // selection the click does nothing.
                bool result = Kernel.ClipboardService.SetText(port.ToString());
            }
		}

		[Action("butGenerateClick:")]
		private void butGenerateClick(Foundation.NSObject sender)
		{
            // Each click replaces the previous list instead of appending to it.
            this._acPorts.Clear();

            // The range is the full 0–65535 unless boundaries are enabled; with From 5000 and To
            // 6000, only those two values are passed on.
            int from = 0, 
                to = 65535;
            if (this.OptionModel.PortGeneratorBoundaries)
            {
                from = this.OptionModel.PortGeneratorFromValue;
                to = this.OptionModel.PortGeneratorToValue;
            }

		    // The options are "include" flags, so each is negated into an exclude argument:
		    // IncludeWellKnownPorts = false passes true.
		    int[] ports = PortManager.RandomPorts(from, to, !this.OptionModel.PortGeneratorIncludeWellKnownPorts, !this.OptionModel.PortGeneratorIncludeRegisteredPorts, !this.OptionModel.PortGeneratorIncludePortsUsedInSessions, this.ExcludedPorts, 32);

            // The list was already cleared, so it stays empty after the warning.
            if (ports.Length == 0)
            {
                Messages.ShowWarningMessage(MsgResources.NoPortFound);
				return;
             }

            foreach (var port in ports)
            {
                this._acPorts.AddObject(new NSNumber(port));
            }

            // Selecting the first item enables the bound OK button right away.
            if (this._acPorts.ArrangedObjects().Length > 0)
                this._acPorts.SelectionIndex = 0;
		}

		[Action("butRegisteredPortsInformationClick:")]
		private void butRegisteredPortsInformationClick(Foundation.NSObject sender)
		{
            // Opens an external reference page through the system's default handler.
            Diag.Process.Start("http://en.wikipedia.org/wiki/List_of_TCP_and_UDP_port_numbers#Registered_ports");
		}

		[Action("butWellKnownPortsInformationClick:")]
		private void butWellKnownPortsInformationClick(Foundation.NSObject sender)
		{
            Diag.Process.Start("http://en.wikipedia.org/wiki/List_of_TCP_and_UDP_port_numbers#Well-known_ports");
		}

        /// <summary>
        /// Disposes each outlet through its property and nulls it, so a repeated call skips it.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (this.acPorts != null)
            {
                this.acPorts.Dispose();
                this.acPorts = null;
            }

            if (this.hvHeaderView != null)
            {
                this.hvHeaderView.Dispose();
                this.hvHeaderView = null;
            }

            if (this.cvPorts != null)
            {
                this.cvPorts.Dispose();
                this.cvPorts = null;
            }
        }
    }
}
