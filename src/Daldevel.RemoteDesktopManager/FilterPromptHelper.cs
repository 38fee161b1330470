using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	public static class FilterPromptHelper
	{
		/// <summary>
		/// Shows the prompt, the filter focused; <paramref name="activateApplication"/> first brings the application
		/// to the front (when the prompt is asked from outside its windows).
		/// </summary>
		public static void ShowFilterPrompt(bool activateApplication)
		{
			if (activateApplication)
			{
				NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
			}

			var prompt = new ConnectionFilterPromptViewController();
			prompt.LoadData();
			prompt.FocusFilter();
			DialogHelper.RunSheetForController(prompt);
		}
	}
}
