using System;

namespace Daldevel.RemoteDesktopManager
{
	public partial class BaseConnectionViewController
	{
		/// <summary>The edited entry is a template, or is being saved as one.</summary>
		public bool IsTemplateMode
		{
			get
			{
				return ConnectionModel != null && (ConnectionModel.IsTemplate || ConnectionEditMode == ConnectionEditMode.NewTemplate);
			}
		}
	}
}
