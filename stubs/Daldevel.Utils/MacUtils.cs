// Stands in for Daldevel.Utils.MacUtils (the maker's constants shared by the macOS client).
namespace Daldevel.Utils
{
	public static class MacUtils
	{
		/// <summary>The ids that stand for a credential choice instead of a credential entry's id.</summary>
		public static class BuiltInConnectionId
		{
			public const string Inherited = "1e1a3b8e-8c56-4f0a-9d63-5a8b1c0d0001";
			public const string Prompt = "1e1a3b8e-8c56-4f0a-9d63-5a8b1c0d0002";
			public const string Personal = "1e1a3b8e-8c56-4f0a-9d63-5a8b1c0d0003";
			public const string PrivateVaultSearch = "1e1a3b8e-8c56-4f0a-9d63-5a8b1c0d0004";
		}
	}
}
