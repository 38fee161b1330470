using System;
using System.Linq;
using System.Windows.Forms;
using AppKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Client.Scaffolds;
using Foundation;

namespace Client
{
	public static class UIHelper
	{
		/// <summary>The values of the enum <typeparamref name="T"/> as an array of EnumValueModel, optionally filtered.</summary>
		public static NSArray<EnumValueModel> GetEnumValues<T>(Func<EnumValueModel, bool> filter = null)
			where T : struct
		{
			var models = Enum.GetValues(typeof(T))
				.Cast<object>()
				.Select(v => new EnumValueModel(v))
				.Where(m => filter == null || filter(m))
				.ToArray();

			return NSArray<EnumValueModel>.FromNSObjects(models);
		}

		/// <summary>The values of the enum <typeparamref name="T"/> as an array of EnumValueModel, leaving out the <paramref name="excluded"/> values.</summary>
		public static NSArray<EnumValueModel> GetEnumValues<T>(T[] excluded)
			where T : struct
		{
			return GetEnumValues<T>(m => excluded == null || !excluded.Contains((T)(object)m.EnumValue));
		}

		/// <summary>Only the given values of the enum <typeparamref name="T"/>, in the given order, as an array of EnumValueModel.</summary>
		public static NSArray<EnumValueModel> GetEnumValues<T>(T value, params T[] values)
			where T : struct
		{
			var models = new[] { value }.Concat(values ?? new T[0])
				.Select(v => new EnumValueModel(v))
				.ToArray();

			return NSArray<EnumValueModel>.FromNSObjects(models);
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

		/// <summary>
		/// Tells why an entry could not be saved: the groups the user may not add to, else access denied.
		/// </summary>
		public static void ShowCanSaveReasonMessage(CanSaveResult canSaveResult)
		{
			if (canSaveResult == null || canSaveResult.Result)
			{
				return;
			}

			if (canSaveResult.MissingGroups != null && canSaveResult.MissingGroups.Length > 0)
			{
				ShowMessage(MsgResources.AccessDenied, string.Join(Environment.NewLine, canSaveResult.MissingGroups));
				return;
			}

			canSaveResult.ShowAccessDenied();
		}

		/// <summary>
		/// The templates as a list to pick from: ID, type image, name and whether each is a local or a shared one.
		/// </summary>
		public static Core.DataTable GetTemplatesDataTable(Connection[] templates)
		{
			var table = new Core.DataTable("Templates");
			table.Columns.Add(new Core.DataColumn(ColumnConstant.Id.ToString()));
			table.Columns.Add(new Core.DataColumn("Guid"));
			table.Columns.Add(new Core.DataColumn(ColumnConstant.Type.ToString(), typeof(object)));
			table.Columns.Add(new Core.DataColumn(ColumnConstant.Name.ToString()));
			table.Columns.Add(new Core.DataColumn(ColumnConstant.Source.ToString()));

			var localTemplates = Kernel.TemplateService.LocalTemplates;

			foreach (var template in (templates ?? new Connection[0]).OrderBy(t => Kernel.TemplateService.GetTemplateName(t), StringComparer.CurrentCultureIgnoreCase))
			{
				var isLocal = localTemplates != null && localTemplates.Any(t => t.ID == template.ID);
				table.Rows.Add(template.ID, template.ID, Kernel.ImageService.GetLargeImage(template), Kernel.TemplateService.GetTemplateName(template), isLocal ? UIResources.lblLocal : UIResources.lblShared);
			}

			return table;
		}
	}
}
