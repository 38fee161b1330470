/*
 * Lists each connection type from the given descriptors as a model with its large image. A "no
 * default" marker is shown when the template service has no default template for that type. Add
 * edits the selected type's default template, and a double click does the same. Remove resets the
 * template. Each action updates only the selected model's marker, so the list is not rebuilt after
 * a change.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DefaultEntrySettingsOptionsViewController")]
    public class DefaultEntrySettingsOptionsViewController : Client.BaseViewController
    {
        /// <summary>
        /// Tab-padded label marking a type that has no default template; an empty string marks a
        /// type that has one.
        /// </summary>
        private readonly string _notDefinedString = "\t" + Properties.UIResources.lblNoDefault + "\t";

        public DefaultEntrySettingsOptionsViewController(IntPtr handle) : base(handle) { }
         
        [Export("initWithCoder:")]
        public DefaultEntrySettingsOptionsViewController(Foundation.NSCoder coder) : base(coder) { }

        public DefaultEntrySettingsOptionsViewController(Business.IConnectionTypeDescriptor[] descriptors) :
		    base("DefaultEntrySettingsOptionsViewController", NSBundle.MainBundle)
        {
            // Descriptors is set only here, and OnViewDidLoad builds one model per entry.
            Descriptors = descriptors;
        }

        [Outlet]
        NSArrayController acDefaultEntries { get; set; }

        [Outlet]
        DefaultSettingsCollection cvDefaultSettings { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (acDefaultEntries != null)
            {
                acDefaultEntries.Dispose();
                acDefaultEntries = null;
            }

            if (cvDefaultSettings != null)
            {
                cvDefaultSettings.Dispose();
                cvDefaultSettings = null;
            }
        }

        [Export("defaultSettings")]
        public SimpleArrayModel DefaultSettings
        {
            get { return _defaultSettings; }
            set
            {
                WillChangeValue("defaultSettings");
                _defaultSettings = value;
                DidChangeValue("defaultSettings");
            }
        }

        public Business.IConnectionTypeDescriptor[] Descriptors { get; private set; }
        private SimpleArrayModel _defaultSettings = new SimpleArrayModel();

	    public DefaultEntrySettingsOptionsView View => ((DefaultEntrySettingsOptionsView)base.View);

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // The sender is ignored by btnAddClick, so a double click behaves exactly like the add
            // button.
            cvDefaultSettings.OnDoubleClick += delegate(object sender, EventArgs args) { btnAddClick(null); };

            OnViewDidLoad();

            if (DialogHost != null)
            {
                // With only a close button, the dialog offers no cancel step for template changes
                // made by add and remove.
                DialogHost.CancelButton.Hidden = true;
                DialogHost.OKButton.Title = Daldevel.RemoteDesktopManager.Properties.UIResources.butClose;
            }
         }

        private void OnViewDidLoad()
		{
			// Populate model
            var defaultEntrySettingsEntryModels = new System.Collections.Generic.List<Client.DefaultSettingsEntryModel>();
            foreach (var descriptor in Descriptors)
            {
                var model = new Client.DefaultSettingsEntryModel(descriptor);
                model.Image = descriptor.DefaultLargeImage.ToNSImage();
                // Types that already have a default keep the model's default HasDefaultString.
                if (!Kernel.TemplateService.HasDefaultTypeTemplate(descriptor.TypeID))
                {
                    model.HasDefaultString = _notDefinedString;
                }
                defaultEntrySettingsEntryModels.Add(model);
            }

            // Clears the array and refills it in one insert, so calling this again does not
            // duplicate entries.
            DefaultSettings.RemoveAllObjects();
            DefaultSettings.InsertObjects(defaultEntrySettingsEntryModels.ToArray());
        }

        [Action("btnAddClick:")]
        void btnAddClick(Foundation.NSObject sender)
        {
            // Only the first selected model is used; with no selection the click does nothing.
            var selectedModel = acDefaultEntries.SelectedObjects.FirstOrDefault() as Client.DefaultSettingsEntryModel;
            if (selectedModel == null)
                return;

            var result = Kernel.TemplateService.EditDefaultTypeTemplate(selectedModel.TypeID);
            // The marker is cleared only when the edit reports success; otherwise it stays as it
            // was.
            if (result)
            {
                selectedModel.HasDefaultString = string.Empty;
            }
        }

        [Action("btnRemoveClick:")]
        void btnRemoveClick(Foundation.NSObject sender)
        {
            var selectedModel = acDefaultEntries.SelectedObjects.FirstOrDefault() as Client.DefaultSettingsEntryModel;
            if (selectedModel == null)
                return;

            // The marker is set back regardless of what the reset does.
            Kernel.TemplateService.ResetDefaultTypeTemplate(selectedModel.TypeID);
            selectedModel.HasDefaultString = _notDefinedString;
        }
    }
}
