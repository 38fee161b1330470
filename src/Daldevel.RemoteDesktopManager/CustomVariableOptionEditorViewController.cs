/*
 * Edits the name and value of one option variable in a dialog, working on a fresh copy so the
 * variable passed in is left unchanged. Key-value observers on the copy's Name and Value rerun
 * validation on every change, colouring the name field and enabling the dialog's OK button. Before
 * OK is accepted, the name is wrapped in one pair of dollar signs and checked for duplicates among
 * the sibling variables and the variable service. The observers are added in AwakeFromNib and
 * removed in Dispose.
 */
using System;
using System.Linq;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("CustomVariableOptionEditorViewController")]
	public class CustomVariableOptionEditorViewController : BaseViewController
	{
		private readonly OptionVariableModel _model;

		public CustomVariableOptionEditorViewController (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public CustomVariableOptionEditorViewController (NSCoder coder) : base(coder)
		{
		}

		/// <summary>
		/// currentVariables are the siblings checked for duplicate names; optionVariable, when
		/// given, is the variable being edited, and its own name is exempt from that check.
		/// </summary>
		public CustomVariableOptionEditorViewController(OptionVariableModel[] currentVariables, OptionVariableModel optionVariable = null) : base("CustomVariableOptionEditorView", NSBundle.MainBundle)
		{
			CurrentVariables =  currentVariables;

			_model = optionVariable;

			CurrentVariable = new OptionVariableModel(new Daldevel.RemoteDesktopManager.Managers.VariableOption());

			if (optionVariable != null)
			{
				CurrentVariable.Name = optionVariable.Name;
				CurrentVariable.Value = optionVariable.Value;
			}
		}

		[Outlet]
		private NSTextField txtName { get; set; }
    
		private void ReleaseDesignerOutlets ()
		{
			if (txtName != null) {
				txtName.Dispose ();
				txtName = null;
			}
		}

		[Export("currentVariable")]
		public OptionVariableModel CurrentVariable { get;  private set; }

		new public CustomVariableOptionEditorView View
		{
			get => (CustomVariableOptionEditorView)base.View;
		}

		private OptionVariableModel[] CurrentVariables { get; set; }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// Observing both properties keeps the OK button state current as the bound fields
			// change.
			CurrentVariable.AddObserver(this, "Name", NSKeyValueObservingOptions.New, IntPtr.Zero);
			CurrentVariable.AddObserver(this, "Value", NSKeyValueObservingOptions.New, IntPtr.Zero);
			txtName.Formatter = new NameFormatter();

			ApdateOKButton();

		}

		protected override void Dispose(bool disposing)
		{
			// Removes the observers added in AwakeFromNib.
			CurrentVariable.RemoveObserver(this, "Name", IntPtr.Zero);
			CurrentVariable.RemoveObserver(this, "Value", IntPtr.Zero);
			base.Dispose(disposing);
		}

		public override void ObserveValue(NSString keyPath, NSObject control, NSDictionary change, IntPtr context)
		{
			if (keyPath == "Name" || keyPath == "Value")
			{
				// Only notifications from the edited copy are handled here; all others go to the
				// base class.
				if (control == CurrentVariable)
				{
					ApdateOKButton();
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
            // Strips every dollar sign, then wraps the name in one pair: "a$b" becomes "$ab$", and
            // "$ab$" stays "$ab$".
            CurrentVariable.Name = $"${CurrentVariable.Name.Replace("$", string.Empty) + "$"}";

            if (NameExist(CurrentVariable.Name))
            {
                var ret = Kernel.UIService.ShowErrorMessage(MsgResources.ThisNameAlreadyExists, false);
                return false;
            }
            return true;
        }

        private bool NameExist(string value)
		{
			if (CurrentVariables == null)
			{
				return false;
			}

			// Keeping the edited variable's original name is not a conflict.
			if (_model != null)
			{
				if (string.Equals(_model.Name, value, StringComparison.OrdinalIgnoreCase))
				{
					return false;
				}
			}


			foreach (OptionVariableModel variable in CurrentVariables)
			{
				if (string.Equals(variable.Name, value, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}

			// Compares, case-sensitively, the service's names against the edited name with its
			// leading and trailing dollars trimmed.
			if (Kernel.VariableService.Variables.Any(Definition => Definition.Name == CurrentVariable.Name.Trim(new[] {'$'})))
			{
				return true;
			}

			return false;
		}
		    
		/// <summary>
		/// Every character must appear in the allowed-character string; an empty name passes here
		/// and is rejected by the OK-button check instead.
		/// </summary>
		private bool IsValidName(string value)
		{
			var input = value;

			foreach (var item in input)
			{
				if (Constants.EditVariables.VarNameCharacterString.IndexOf(item) < 0)
				{
					return false;
				}
			}

			return true;
		}

	    private void ApdateOKButton()
	    {

	        // The name is upper-cased before the check, matching how NameFormatter displays it.
	        bool isValid = IsValidName(CurrentVariable.Name.ToUpper());

	        if (isValid)
	        {
	            txtName.TextColor = NSColor.ControlText;
	        }
	        else
	        {
	            txtName.TextColor = NSColor.Red;
	        }

	        // OK is enabled only when the name and value are both non-blank and the name's
	        // characters are valid.
	        DialogHost.OKButton.Enabled =
	            (string.IsNullOrEmpty(CurrentVariable.Name.Trim()) == false)
	            && (string.IsNullOrEmpty(CurrentVariable.Value.Trim()) == false)
	            && isValid;
        }



        private class NameFormatter : NSFormatter
        {
            public NameFormatter()
            {
            }


            public override string StringFor(NSObject value)
            {
                // A null value shows as an empty string; anything else is shown in upper case.
                if (value == null)
                {
                    return string.Empty;
                }

                return value.ToString().ToUpper();
            }

            /// <summary>
            /// Accepts any typed string unchanged by writing an NSString handle into obj; the
            /// retain plus autorelease keeps that string alive for the caller after this method
            /// returns.
            /// </summary>
            [Export("getObjectValue:forString:errorDescription:")]
            private bool GetObjectValue(IntPtr obj, string @string, IntPtr errorDescription)
            {
                NSString newString = @string.ToNSString();
                newString.DangerousRetain().DangerousAutorelease();
                System.Runtime.InteropServices.Marshal.WriteIntPtr(obj, newString.Handle);
                return true;
            }




        }
    }
}
