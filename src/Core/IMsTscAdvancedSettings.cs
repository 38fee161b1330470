namespace Core
{
	/// <summary>The first advanced settings of the client.</summary>
	public interface IMsTscAdvancedSettings
	{
		int Compress { get; set; }

		int BitmapPersistence { get; set; }

		int allowBackgroundInput { get; set; }

		string KeyBoardLayoutStr { get; set; }

		string PluginDlls { get; set; }
	}
}
