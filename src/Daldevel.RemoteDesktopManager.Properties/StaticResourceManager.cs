using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Daldevel.RemoteDesktopManager.Properties
{
    internal class StaticResourceManager : ResourceManager
    {
        private readonly Type resourceType;

        public StaticResourceManager(Type resourceType)
        {
            this.resourceType = resourceType;
        }

        public override string GetString(string name)
        {
            return this.GetString(name, null);
        }

        public override string GetString(string name, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            PropertyInfo property = this.resourceType.GetProperty(name, BindingFlags.Public | BindingFlags.Static);
            if (property == null || property.PropertyType != typeof(string))
            {
                return null;
            }

            return (string)property.GetValue(null);
        }
    }
}
