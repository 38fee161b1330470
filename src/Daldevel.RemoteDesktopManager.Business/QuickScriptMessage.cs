namespace Daldevel.RemoteDesktopManager.Business
{
	public class QuickScriptMessage
	{
		public QuickScriptMessage(string title, string text)
		{
			this.Title = title;
			this.Text = text;
		}

		public string Text { get; private set; }

		public string Title { get; private set; }
	}
}
