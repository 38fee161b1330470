/*
 * Reads and writes one layout object of any type to the file named by
 * FileManager.CurrentOptionLayoutFileName through SerializationManager. Failures are logged
 * silently instead of thrown, so callers get default(T) from a failed load and no signal from a
 * failed save.
 */
using System;
using System.IO;
using static Daldevel.RemoteDesktopManager.Kernel;
namespace Daldevel.RemoteDesktopManager.Services.Managers
{
    using Managers = Daldevel.RemoteDesktopManager.Managers;

    public static class LayoutManager
    {
        public static T LoadLayout<T>()
        {
            if (File.Exists(Managers.FileManager.CurrentOptionLayoutFileName))
            {
                try
                {
                    // A failing cast lands in the same catch as a deserialization error.
                    return (T)Managers.SerializationManager.LoadObjectFromFile(Managers.FileManager.CurrentOptionLayoutFileName, typeof(T));
                }
                catch (Exception ex)
                {
                    Managers.LogManager.LogSilentError(ex);
                }
            }

            return default(T);
        }
        public static void SaveLayout<T>(T layout)
        {
            try
            {
                Managers.SerializationManager.SaveObjectToFile(Managers.FileManager.CurrentOptionLayoutFileName, layout);
            }
            catch (Exception e)
            {
                Managers.LogManager.LogSilentError(e);
            }
        }
    }
}
