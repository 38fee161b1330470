/*
 * Edits one data-source variable, either a new one or a copy of an existing one, and checks its
 * name before the dialog may close. The constructor copies the given variable's name, description
 * and value into a fresh model, so edits go to that copy and the original stays in rule.
 * AwakeFromNib observes the copy's name and value, and each change recolours the name field and
 * turns the OK button on or off. On OK, OnBeforeOKClick wraps the name in '$' signs and rejects it
 * if CheckIfExists finds a clash.
 */
namespace Daldevel.RemoteDesktopManager
{
    using System;
    using Client;
    using Client.Scaffolds;
    using Foundation;
    using AppKit;
    using System.Linq;
    using Daldevel.RemoteDesktopManager.Properties;

    [Register("EditDataSourceVariableViewController")]
    public class EditDataSourceVariableViewController : BaseViewController
    {
        /// <summary>
        /// Variable passed in for editing, or null for a new one; its name is exempt from the
        /// duplicate check.
        /// </summary>
        private readonly DataSourceVariableModel rule;
        private NSTextField nameTextField;
        private DataSourceVariableModel currentVariable;
        /// <summary>
        /// Sibling variables that the edited name is compared against; null skips every check in
        /// CheckIfExists.
        /// </summary>
        private DataSourceVariableModel[] currentVariables;

        public new EditDataSourceVariableView View => (EditDataSourceVariableView)base.View;

        public EditDataSourceVariableViewController(IntPtr handle) : base(handle)
        {

        }

        [Export("initWithCoder:")]
        public EditDataSourceVariableViewController(NSCoder coder) : base(coder)
        {
        }

        public EditDataSourceVariableViewController(DataSourceVariableModel[] currentVariables, DataSourceVariableModel dataSourceVariable = null) : base("EditDataSourceVariableViewController", NSBundle.MainBundle)
        {
            this.CurrentVariables = currentVariables;
            this.rule = dataSourceVariable;
            this.CurrentVariable = new DataSourceVariableModel(new Business.DataSourceVariable());

            if (dataSourceVariable != null)
            {
                this.CurrentVariable.Name = dataSourceVariable.Name;
                this.CurrentVariable.DataSourceVariableDescription = dataSourceVariable.DataSourceVariableDescription;
                this.CurrentVariable.Value = dataSourceVariable.Value;
            }
        }

        private bool CheckIfExists(string itemToCheck)
        {
            if (this.CurrentVariables == null)
            {
                return false;
            }

            // Editing a variable without changing its name (case ignored) is not counted as a
            // duplicate of itself.
            if (this.rule != null)
            {
                if (string.Equals(this.rule.Name, itemToCheck, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    return false;
                }
            }

            foreach (DataSourceVariableModel var in this.CurrentVariables)
            {
                // Compared case-insensitively with the '$'-wrapped form, because OnBeforeOKClick
                // wraps the name before calling this.
                if (string.Equals(var.Name, itemToCheck, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
            }

            // This global lookup uses the current name with its outer '$' stripped and an exact,
            // case-sensitive match, not the itemToCheck argument.
            string var_name = this.CurrentVariable.Name.Trim('$');
            if (Kernel.VariableService.Variables.Any(x => x.Name == var_name))
            {
                return true;
            }

            return false;
        }

        private bool IsVariable(string itemToCheck)
        {
            // Allows only uppercase letters, digits and underscore; an empty string passes because
            // the loop never runs. For example "MY_VAR" passes, and "A-B" fails at '-'.
            foreach (char c in itemToCheck)
            {
                if ("ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890_".IndexOf(c) < 0)
                {
                    return false;
                }
            }

            return true;
        }

        [Export("currentVariable")]
        public DataSourceVariableModel CurrentVariable
        {
            get => this.currentVariable;
            set
            {
                this.WillChangeValue("currentVariable");
                this.currentVariable = value;
                this.DidChangeValue("currentVariable");
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            this.CurrentVariable.AddObserver(this, "name", NSKeyValueObservingOptions.New, IntPtr.Zero);
            this.CurrentVariable.AddObserver(this, "value", NSKeyValueObservingOptions.New, IntPtr.Zero);
            // Shows the name in uppercase; OnInputChanged runs once so the colour and OK state
            // match the copied values before any edit.
            this.txtName.Formatter = new DataSourceVariableNameFormatter();
            this.OnInputChanged();
        }

        public override void ObserveValue(NSString keyPath, NSObject control, NSDictionary change, IntPtr context)
        {
            if (keyPath == "name" || keyPath == "value")
            {
                if (control == this.CurrentVariable)
                {
                    this.OnInputChanged();
                    return;
                }
            }

            base.ObserveValue(keyPath, control, change, context);
        }

        public override bool OnBeforeOKClick()
        {
            if (!base.OnBeforeOKClick())
            {
                return false;
            }

            // Removes every '$' and then wraps the rest once, so "$$FOO" and "FOO" both become
            // "$FOO$"; the wrapped name stays on the model even when the check below rejects it.
            this.CurrentVariable.Name = "$" + this.CurrentVariable.Name.Replace("$", string.Empty) + "$";
            if (this.CheckIfExists(this.CurrentVariable.Name))
            {
                // Returning false keeps the dialog open.
                Kernel.UIService.ShowErrorMessage(MsgResources.ThisNameAlreadyExists, false);
                return false;
            }

            return true;
        }

        protected override void Dispose(bool disposing)
        {
            this.CurrentVariable.RemoveObserver(this, "name", IntPtr.Zero);
            this.CurrentVariable.RemoveObserver(this, "value", IntPtr.Zero);
            base.Dispose(disposing);
        }

        private DataSourceVariableModel[] CurrentVariables { get => this.currentVariables; set => this.currentVariables = value; }


        [Outlet]
        private NSTextField txtName
        {
            get { return this.nameTextField; }
            set { this.nameTextField = value; }
        }

        private void ReleaseDesignerOutlets()
        {
            if (this.txtName != null)
            {
                this.txtName.Dispose();
                this.txtName = null;
            }
        }

        private class DataSourceVariableNameFormatter : NSFormatter
        {
            public override string StringFor(NSObject value)
            {
                // A null value is shown as an empty field.
                if (value == null)
                {
                    return string.Empty;
                }

                return value.ToString().ToUpper();
            }

            [Export("getObjectValue:forString:errorDescription:")]
            bool GetObjectValue(IntPtr obj, string str, IntPtr error)
            {
                // Passes the edited text through unchanged as the object value; the uppercase
                // appears only in the display.
                var objectToWrite = (NSString)str;
                // The retain plus autorelease keeps the native string alive after it is handed
                // back through the out pointer.
                objectToWrite.DangerousRetain().DangerousAutorelease();
                System.Runtime.InteropServices.Marshal.WriteIntPtr(obj, objectToWrite.Handle);
                return true;
            }
        }

        private void OnInputChanged()
        {
            // Outer '$' signs are ignored and the name is uppercased before the character check,
            // so "$my_var$" is checked as "MY_VAR" and is valid.
            bool isValid = this.IsVariable(this.CurrentVariable.Name.Trim('$').ToUpper());

            if (isValid)
            {
                this.txtName.TextColor = NSColor.ControlText;
            }
            else
            {
                this.txtName.TextColor = NSColor.Red;
            }

            // OK needs a valid name plus a name and a value that are not blank; an invalid name
            // also turns the field red.
            this.DialogHost.OKButton.Enabled = !string.IsNullOrEmpty(this.CurrentVariable.Name.Trim()) && !string.IsNullOrEmpty(this.CurrentVariable.Value.Trim()) && isValid;
        }
    }
}
