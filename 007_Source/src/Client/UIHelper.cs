// UI helpers shared by the pages: enum values for pop-up buttons, and the short messages and questions of the embedded views.
using System;
using System.Linq;
using System.Windows.Forms;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Properties;
using Client.Scaffolds;
using Foundation;

namespace Client
{
	public static class UIHelper
	{
		/// <summary>The values of the enum <typeparamref name="T"/> as an array of EnumValueModel, optionally filtered.</summary>
		public static NSArray GetEnumValues<T>(Func<EnumValueModel, bool> filter = null)
			where T : struct
		{
			var models = Enum.GetValues(typeof(T))
				.Cast<object>()
				.Select(v => new EnumValueModel(v))
				.Where(m => filter == null || filter(m))
				.ToArray();

			return NSArray.FromNSObjects(models);
		}

		public static DialogResult ShowMessage(string message)
		{
			return ShowMessage(message, null);
		}

		public static DialogResult ShowMessage(string message, string informativeText)
		{
			DialogHelper.RunNSAlert(NSAlertStyle.Informational, message, informativeText, null, new[] { UIResources.butOk });
			return DialogResult.OK;
		}

		public static void ShowError(string message)
		{
			ShowErrorMessage(message);
		}

		public static DialogResult ShowErrorMessage(string message)
		{
			DialogHelper.RunNSAlert(NSAlertStyle.Critical, message, null, null, new[] { UIResources.butOk });
			return DialogResult.OK;
		}

		/// <summary>A Yes/No question, Yes as the default button; true for Yes.</summary>
		public static bool ShowQuestion(string message)
		{
			return ShowQuestion(message, true) == DialogResult.Yes;
		}

		/// <summary>A Yes/No question; <paramref name="defaultYes"/> makes Yes the default button.</summary>
		public static DialogResult ShowQuestion(string message, bool defaultYes)
		{
			return ShowYesNoQuestion(message, defaultYes);
		}

		public static DialogResult ShowYesNoQuestion(string message, bool defaultYes)
		{
			var yes = UIResources.butYes;
			var no = UIResources.butNo;
			var buttons = defaultYes ? new[] { yes, no } : new[] { no, yes };
			var index = DialogHelper.RunNSAlert(NSAlertStyle.Warning, message, null, null, buttons);

			return buttons[index] == yes ? DialogResult.Yes : DialogResult.No;
		}
	}
}
