// The running program as some windows and menus name it: Program.MainForm is the main window.
using Daldevel.RemoteDesktopManager.Forms;

namespace Daldevel.RemoteDesktopManager
{
	public static class Program
	{
		public static MainForm MainForm
		{
			get { return MainForm.Instance; }
		}

		/// <summary>Shows the messages and questions of the entry actions.</summary>
		public static CommandInvoker CommandInvoker { get; } = new CommandInvoker();
	}
}
