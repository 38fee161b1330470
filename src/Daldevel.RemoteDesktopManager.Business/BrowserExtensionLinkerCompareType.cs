namespace Daldevel.RemoteDesktopManager.Business
{
	public enum BrowserExtensionLinkerCompareType
	{
		/// <summary>The page's address starts with the entry's.</summary>
		String,

		/// <summary>The page is on the entry's host.</summary>
		Host,

		/// <summary>The entry whose address matches the longest part of the page's address.</summary>
		LengthMatch,
	}
}
