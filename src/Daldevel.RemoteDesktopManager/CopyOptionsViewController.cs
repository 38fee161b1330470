/*
 * Sets the options for copying a set of connections and shows a live text preview of the
 * serialized copies. The constructor takes the selected connections. AwakeFromNib seeds
 * CopyParameters from the stored options and wires a Preview button to a separate preview window.
 * Each time that window becomes key, PreviewConnections clones the connections with the current
 * parameters and serializes them into a read-only text view. OK writes the chosen parameters back
 * to the options and saves them, and both OK and Cancel hide and close the preview window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using Core.Graphics;
using Client.Scaffolds;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    public partial class CopyOptionsViewController : BaseViewController
    {
        /// <summary>
        /// Extra Preview button created in code rather than the nib; it is set up in AwakeFromNib
        /// and handed to the dialog through AdditionalDialogControls.
        /// </summary>
        readonly NSButton _previewButton = new NSButton();

		/// <summary>
		/// The connections chosen for copying; the preview clones these and never changes them.
		/// </summary>
		private readonly Connection[] _connections;
		public CopyOptionsViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public CopyOptionsViewController(NSCoder coder) : base(coder) { }
		public CopyOptionsViewController(Connection[] connections) : base("CopyOptionsViewController", NSBundle.MainBundle)
		{
			_connections = connections;
			// True when any selected connection has children, so the view can bind to it and the
			// preview only includes sub-connections when there are some to include.
			HasSubConnections = _connections.Any(x => x.Children.Any());
		}

        partial void PreviewCloseButtonClick(NSObject sender)
        {
            if (winPreview.IsVisible)
            {
                winPreview.OrderOut(this);
            }
        }

        /// <summary>
        /// Builds a new array on each call, but it always wraps the same button instance.
        /// </summary>
        public override IEnumerable<NSControl> AdditionalDialogControls => new[] { _previewButton };

        private ConnectionCopyParametersModel _copyParameters;
        [Export("copyParameters")]
        public ConnectionCopyParametersModel CopyParameters
        {
            get { return _copyParameters; }
            private set
            {
                // Will/DidChangeValue wrap the assignment so Cocoa bindings on the exported key
                // see the new model.
                WillChangeValue("copyParameters");
                _copyParameters = value;
                DidChangeValue("copyParameters");
            }
        }

        private bool _hasSubConnections;
        [Export("hasSubConnections")]
        public bool HasSubConnections
        {
            get => _hasSubConnections;
            set
            {
                // Same key-value notification pattern as CopyParameters, keyed by the exported
                // name.
                WillChangeValue("hasSubConnections");
                _hasSubConnections = value;
                DidChangeValue("hasSubConnections");
            }
        }

        public new CopyOptionsView View => (CopyOptionsView)base.View;

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

            hvHeaderView.Image = ImageResources.RibbonOptionsLarge;
            hvHeaderView.Title = UIResources.FrmCopyOptions_WizardTitle;

            _previewButton.BezelStyle = NSBezelStyle.Rounded;
			_previewButton.SetButtonType(NSButtonType.MomentaryPushIn);
            _previewButton.Bordered = true;
            _previewButton.Font = NSFont.SystemFontOfSize(13);
            _previewButton.Title = UIResources.butPreview;
            _previewButton.Activated += (sender, e) =>
            {
                winPreview.MakeKeyAndOrderFront(this);
            };

            // Rebuilding the preview whenever the window becomes key means reopening it reflects
            // any parameters changed since the last time.
            winPreview.DidBecomeKey += (sender, e) =>
            {
                PreviewConnections();
            };
            // Lets the preview window respond while the dialog itself runs modally.
            winPreview.WorksWhenModal = true;

            var option = Kernel.OptionService.CopyOptionParameters;
            CopyParameters = new ConnectionCopyParametersModel(new ConnectionCopyParameters
            {
                ResolveVariables = Kernel.OptionService.CopyOptionResolveVariables ? true : option.ResolveVariables,
                IncludeSubConnections = option.IncludeSubConnections,
                IncludePasswordHistory = option.IncludePasswordHistory,
                ChangeID = option.ChangeID
            });
        }

		public override bool OnBeforeOKClick()
		{
			// If the base check fails, nothing is saved and the dialog stays open.
			if (!base.OnBeforeOKClick()) return false;
            if (OptionManager.Options.CopyOptionResolveVariables)
            {
                OptionManager.Options.CopyOptionResolveVariables = false;
            }
			// Stores the edited parameters as the defaults for the next copy, then saves the
			// options.
			OptionManager.Options.CopyOptionParameters = CopyParameters.ConnectionCopyParameters;
			OptionManager.SaveOptions(false);

            if (winPreview.IsVisible)
            {
                winPreview.OrderOut(this);
            }
            // The window is ordered out first if it is visible and then closed, so it does not
            // outlive the dialog.
            winPreview.Close();
            return true;
		}

        protected override bool OnBeforeCancelClick()
        {
            if (!base.OnBeforeCancelClick()) return false;

            if (winPreview.IsVisible)
            {
                winPreview.OrderOut(this);
            }
            winPreview.Close();
            return true;
        }

        private void PreviewConnections()
        {
            // CopyParameters is null until AwakeFromNib has run, so there is nothing to preview
            // yet.
            if (CopyParameters == null)
            {
                return;
            }

            var contentRemaning = new StringBuilder();
            var cloneConnections = new List<Connection>();
            foreach (var connection in _connections)
            {
                // Passes the inverted ChangeID flag and includes children only when
                // sub-connections exist and the option is on. The clone is then saved to a string
                // and loaded back, so the preview works on separate objects. A null load result is
                // skipped.
                var clone = SerializationManager.LoadObjectFromString(SerializationManager.SaveObjectToString(connection.Clone(!CopyParameters.ChangeID, HasSubConnections && CopyParameters.IncludeSubConnections)), typeof(Connection)) as Connection;
                if (clone != null)
                {
                    cloneConnections.Add(clone);
                }
            }

            if (CopyParameters.ResolveVariables)
            {
                for (var i = 0; i < cloneConnections.Count; i++)
                {
                    var clone = cloneConnections[i];
                    // ApplyVariables returns the connection to use, so the list slot is replaced
                    // with its result.
                    clone = VariableManager.ApplyVariables(false, false, clone);
                    cloneConnections[i] = clone;
                }
            }

            if (!CopyParameters.IncludePasswordHistory)
            {
                foreach (var cloneConnection in cloneConnections)
                {
                    cloneConnection.ClearPasswordHistory();
                }
            }

            // Runs group trimming over the clones before they are serialized.
            GroupConnectionTypeManager.TrimGroupsFromSelection(cloneConnections.ToArray(), cloneConnections.ToArray());

            var yaml = SerializationManager.SaveObjectToString(cloneConnections.ToArray());
            contentRemaning.Append(yaml);

            // The text view is made editable just long enough to set its value, so the user cannot
            // edit the preview.
            tvPreview.Editable = true;
            tvPreview.Value = contentRemaning.ToString();
            tvPreview.Editable = false;
        }
    }
}
