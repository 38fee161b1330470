namespace Daldevel.RemoteDesktopManager
{
	public static class PropertyName
	{
		/// <summary>The value binding of a control.</summary>
		public const string Value = "value";

		/// <summary>The editable state of a settings editor (BaseSettingsViewController's "isEditable").</summary>
		public const string IsEditable = "isEditable";

		/// <summary>The credit card's "hide sensitive data" flag, seen from the editor.</summary>
		public const string CreditCardHideSensitive = "ConnectionModel.DataEntry.CreditCardHideSensitive";
	}
}
