/*
 * Drives a data-source settings tab that lists, adds, edits and deletes custom variables, all held
 * in one array controller bound to a table. AwakeFromNib loads
 * DataSourceSettingsModel.DataSourceVariableModels into that controller. The New and Edit actions
 * open an editing sheet that is given the current list. Delete removes a row after a yes/no
 * prompt. The model's variable array is reassigned only in OnBeforeOKClick, from the controller's
 * arranged objects.
 */
namespace Daldevel.RemoteDesktopManager
{
    using System;
    using AppKit;
    using Client;
    using Client.Scaffolds;
    using Foundation;
    using System.Linq;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Properties;
    using System.Windows.Forms;

    [Register("DataSourceSettingsCustomVariablesTabViewController")]
    public class DataSourceSettingsCustomVariablesTabViewController : BaseDataSourceSettingsViewController
    {
        /// <summary>
        /// Backing stores for the acCustomVariables and tvCustomVariables outlets that the nib
        /// connects.
        /// </summary>
        private NSArrayController customVariablesController;
        private NSTableView customVariablesTableView;

        public new DataSourceSettingsCustomVariablesTabView View => (DataSourceSettingsCustomVariablesTabView)base.View;

        public DataSourceSettingsCustomVariablesTabViewController(IntPtr handle) : base(handle)
        {

        }

        [Export("initWithCoder:")]
        public DataSourceSettingsCustomVariablesTabViewController(NSCoder coder) : base(coder)
        {
        }

        public DataSourceSettingsCustomVariablesTabViewController() : base("DataSourceSettingsCustomVariablesTabViewController", NSBundle.MainBundle)
        {
        }

        [Outlet]
        private NSArrayController acCustomVariables
        {
            get => this.customVariablesController;
            set => this.customVariablesController = value;
        }

        [Outlet]
        private NSTableView tvCustomVariables
        {
            get => this.customVariablesTableView;
            set => this.customVariablesTableView = value;
        }

        /// <summary>
        /// Disposes each outlet and nulls it, skipping any outlet that was never connected.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (this.acCustomVariables != null)
            {
                this.acCustomVariables.Dispose();
                this.acCustomVariables = null;
            }

            if (this.tvCustomVariables != null)
            {
                this.tvCustomVariables.Dispose();
                this.tvCustomVariables = null;
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // With no sort descriptors, the arranged order stays the insertion order. That is also
            // the order written back on OK.
            this.acCustomVariables.SortDescriptors = new NSSortDescriptor[] { };
            DataSourceVariableModel[] variables = DataSourceSettingsModel.DataSourceVariableModels;

            // A null model array leaves the controller empty and skips clearing the selection.
            if (variables == null)
            {
                return;
            }

            foreach (DataSourceVariableModel variable in variables)
            {
                this.acCustomVariables.AddObject(variable);
            }

            // An empty index set leaves no row selected after loading.
            this.acCustomVariables.SelectionIndexes = new NSIndexSet();
        }

        public override bool OnBeforeOKClick()
        {
            // If the base check refuses, this returns false without touching the model.
            if (!base.OnBeforeOKClick())
            {
                return false;
            }

            // Each arranged object is cast with as, so any entry that is not a
            // DataSourceVariableModel becomes null in the saved array.
            DataSourceSettingsModel.DataSourceVariableModels = this.acCustomVariables.ArrangedObjects().Select(x => x as DataSourceVariableModel).ToArray();
            return true;
        }

        #region Actions

        [Action("butCustomVariablesDeleteClick:")]
        private void BtCustomVariablesDeleteClick(NSObject sender)
        {
            // Only a No answer cancels; any other result goes on to remove the row.
            if (Kernel.UIService.ShowYesNoQuestionMessage(MsgResources.DoYouReallyWantToDeleteTheSelectedCustomVariables) == DialogResult.No)
            {
                return;
            }

            this.acCustomVariables.RemoveAt((nint)this.acCustomVariables.SelectionIndex);
        }

        [Action("butCustomVariablesEditClick:")]
        private void BtCustomVariablesEditClick(NSObject sender)
        {
            // With nothing selected, the Edit button does nothing.
            if (this.acCustomVariables.SelectedObjects.Length == 0)
            {
                return;
            }

            DataSourceVariableModel selected = this.acCustomVariables.SelectedObjects[0] as DataSourceVariableModel;
            EditDataSourceVariableViewController controller = new EditDataSourceVariableViewController(this.acCustomVariables.ArrangedObjects().Select(x => x as DataSourceVariableModel).ToArray(), selected);

            // On OK, the three edited fields are copied onto the selected object, so the same
            // instance stays in the controller rather than being replaced.
            if (DialogHelper.RunSheetForController(controller) == DialogResult.OK)
            {
                selected.Name = controller.CurrentVariable.Name;
                selected.DataSourceVariableDescription = controller.CurrentVariable.DataSourceVariableDescription;
                selected.Value = controller.CurrentVariable.Value;
            }
        }

        [Action("butCustomVariablesNewClick:")]
        private void BtCustomVariablesNewClick(NSObject sender)
        {
            // Unlike Edit, no current variable is passed. The sheet's CurrentVariable is added
            // only when the user confirms with OK.
            EditDataSourceVariableViewController controller = new EditDataSourceVariableViewController(this.acCustomVariables.ArrangedObjects().Select(x => x as DataSourceVariableModel).ToArray());

            if (DialogHelper.RunSheetForController(controller) == DialogResult.OK)
            {
                this.acCustomVariables.AddObject(controller.CurrentVariable);
            }
        }

        #endregion
    }
}
