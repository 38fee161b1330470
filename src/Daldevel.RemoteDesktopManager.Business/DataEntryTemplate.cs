using Core.Graphics;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class DataEntryTemplate
	{
		public string Name { get; set; } = string.Empty;

		/// <summary>The site's addresses, the main one first.</summary>
		public string[] Urls { get; set; } = new string[0];

		public IImage Image { get; set; }

		public override string ToString()
		{
			return Name;
		}
	}
}
