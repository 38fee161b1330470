using System.Linq;
using AppKit;
using Client;
using Client.Controls;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("CustomVariablesGeneralPreferencesViewController")]
	public class CustomVariablesGeneralPreferencesViewController : BasePreferencesViewController
	{
		#region Constructors

		[Export("initWithCoder:")]
		public CustomVariablesGeneralPreferencesViewController(NSCoder coder)
			: base(coder)
		{
		}

		public CustomVariablesGeneralPreferencesViewController()
			: base("CustomVariablesGeneralPreferencesView")
		{
		}

		#endregion

		#region Variables

		[Outlet]
		ActionBar abActions { get; set; }

		[Outlet]
		NSArrayController acVariables { get; set; }

		#endregion

		#region Override

		public override NSImage Icon => NSImage.ImageNamed(AppkitConstants.NSImageNamePreferencesGeneral);

		#endregion

		#region Properties

		public new CustomVariablesGeneralPreferencesView View => (CustomVariablesGeneralPreferencesView)base.View;

		private OptionVariableModel[] CurrentVariables => acVariables.ArrangedObjects().OfType<OptionVariableModel>().ToArray();

		private OptionVariableModel SelectedVariable
		{
			get
			{
				if (acVariables.SelectedObjects == null || acVariables.SelectedObjects.Length == 0)
					return null;

				return acVariables.SelectedObjects[0] as OptionVariableModel;
			}
		}

		#endregion

		#region Event Handlers

		void AddVariableButton_OnClick(object sender, System.EventArgs e)
		{
			var controller = new CustomVariableOptionEditorViewController(CurrentVariables);
			if (DialogHelper.RunSheetForController(controller, View.Window) == System.Windows.Forms.DialogResult.Cancel)
				return;

			acVariables.AddObject(controller.CurrentVariable);
		}

		void EditVariableButton_OnClick(object sender, System.EventArgs e)
		{
			var variable = SelectedVariable;
			if (variable == null)
				return;

			var controller = new CustomVariableOptionEditorViewController(CurrentVariables, variable);
			if (DialogHelper.RunSheetForController(controller, View.Window) == System.Windows.Forms.DialogResult.Cancel)
				return;

			variable.Name = controller.CurrentVariable.Name;
			variable.Value = controller.CurrentVariable.Value;
		}

		void RemoveVariableButton_OnClick(object sender, System.EventArgs e)
		{
			var variable = SelectedVariable;
			if (variable == null)
				return;

			acVariables.RemoveObject(variable);
		}

		#endregion

		#region Initialization

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			abActions.AddActionButton(AddVariableButton_OnClick, NSImage.ImageNamed(NSImageName.AddTemplate), UIResources.butAdd);

			NSButton removeVariableButton = abActions.AddActionButton(RemoveVariableButton_OnClick, NSImage.ImageNamed(NSImageName.RemoveTemplate), UIResources.butRemove);
			removeVariableButton.Bind(new NSString(AppkitConstants.NSEnabledBinding), acVariables, "selectedObjects.@count", NSDictionary.FromObjectAndKey(new HasSelectionTransformer(), AppkitConstants.NSValueTransformerBindingOption));

			NSButton editVariableButton = abActions.AddActionButton(EditVariableButton_OnClick, NSImage.ImageNamed(NSImageName.ActionTemplate), UIResources.butEdit);
			editVariableButton.Bind(new NSString(AppkitConstants.NSEnabledBinding), acVariables, "selectedObjects.@count", NSDictionary.FromObjectAndKey(new HasSelectionTransformer(), AppkitConstants.NSValueTransformerBindingOption));

			foreach (var variable in Model.CustomVariables)
			{
				acVariables.AddObject(variable);
			}

			acVariables.SelectionIndexes = new NSIndexSet();
		}

		public override void OnClose()
		{
			base.OnClose();

			Model.CustomVariables = CurrentVariables;
		}

		protected override void Initialize()
		{
			Title = UIResources.gbCustomVariables;

			base.Initialize();
		}

		#endregion
	}
}
