using System.Collections.Generic;
using System.Reflection;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    internal static class TypeDescriptorImages
    {
        private static readonly Dictionary<string, IImage> Cache = new Dictionary<string, IImage>();

        public static IImage Small(string imageName)
        {
            return Find(imageName + "Small") ?? ImageResources.DashboardSessionSmall;
        }

        public static IImage Large(string imageName)
        {
            return Find(imageName + "Large") ?? ImageResources.DashboardSessionLarge;
        }

        private static IImage Find(string name)
        {
            lock (Cache)
            {
                IImage image;
                if (!Cache.TryGetValue(name, out image))
                {
                    var property = typeof(ImageResources).GetProperty(name, BindingFlags.Public | BindingFlags.Static);
                    image = property != null ? property.GetValue(null, null) as IImage : null;
                    Cache[name] = image;
                }

                return image;
            }
        }
    }
}
