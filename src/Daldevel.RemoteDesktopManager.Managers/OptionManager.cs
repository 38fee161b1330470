using System;
using System.IO;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class OptionManager
	{
		private static readonly object sync = new object();

		public static Options Options { get; private set; } = new Options();

		public static OptionExtension OptionExtension { get; private set; } = new OptionExtension();

		public static bool AllowMultiInstance
		{
			get { return Options.AllowMultiInstance; }
		}

		public static void LoadOptions()
		{
			lock (sync)
			{
				Options = Load<Options>(FileManager.CurrentOptionFileName) ?? new Options();
				OptionExtension = Load<OptionExtension>(FileManager.CurrentOptionExtensionFileName) ?? new OptionExtension();
				DataSourceStore.Load(Options.DataSourceList);
			}

			// The licence the options hold is checked once they are loaded (the menus wait for it).
			RegistrationManager.CheckRegistration(false);
		}

		private static T Load<T>(string fileName) where T : class
		{
			if (!File.Exists(fileName))
				return null;

			try
			{
				return SerializationManager.LoadObjectFromFile(fileName, typeof(T)) as T;
			}
			catch (Exception e)
			{
				// A damaged file is set aside and the defaults are used.
				LogManager.LogSilentError(e);
				File.Copy(fileName, fileName + ".bak", true);
				return null;
			}
		}

		public static void SaveOptions(bool saveExtension = true)
		{
			lock (sync)
			{
				SerializationManager.SaveObjectToFile(FileManager.CurrentOptionFileName, Options);
				DataSourceStore.Save(Options.DataSourceList);

				if (saveExtension)
					SaveOptionExtension();
			}
		}

		public static void SaveOptionExtension()
		{
			lock (sync)
			{
				SerializationManager.SaveObjectToFile(FileManager.CurrentOptionExtensionFileName, OptionExtension);
			}
		}

		public static void SaveAllOptions()
		{
			SaveOptions(true);
		}
	}
}
