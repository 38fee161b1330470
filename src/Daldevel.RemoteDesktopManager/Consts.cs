using System.Reflection;

namespace Daldevel.RemoteDesktopManager
{
	public static class Consts
	{
		/// <summary>Shows full exceptions to the user instead of logging them (a debugging aid, off in the program).</summary>
		public static readonly bool DEBUG_APPLICATION = false;

		/// <summary>The program's version, as its assembly states it.</summary>
		public static string ApplicationVersion
		{
			get { return (Assembly.GetEntryAssembly() ?? typeof(Consts).Assembly).GetName().Version.ToString(); }
		}

		public static class FileExtensions
		{
			public const string XmlExtension = "xml";
		}
	}
}
