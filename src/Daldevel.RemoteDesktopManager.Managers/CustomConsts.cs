namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class CustomConsts
	{
		/// <summary>The extension of a saved inventory (the XML of an InventorySystemInformation).</summary>
		public const string FILEEXTENSION_INVENTORY = ".xml";
	}
}
