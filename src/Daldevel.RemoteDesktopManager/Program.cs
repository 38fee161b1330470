using Daldevel.RemoteDesktopManager.Forms;

namespace Daldevel.RemoteDesktopManager
{
	public static class Program
	{
		public static MainForm MainForm
		{
			get { return MainForm.Instance; }
		}

		public static ProgramGlobals Globals { get; } = new ProgramGlobals();

		/// <summary>Shows the messages and questions of the entry actions.</summary>
		public static CommandInvoker CommandInvoker { get; } = new CommandInvoker();
	}
}
