/*
 * Snapshots the data source location from the current global options when constructed, and turns
 * that snapshot into a string through the serialization manager.
 */
using Daldevel.RemoteDesktopManager.Managers;
using System;
using System.Security;
using System.Xml.Serialization;

// ReSharper disable once CheckNamespace
namespace Daldevel.RemoteDesktopManager.Business.Options
{
    [Serializable]
    [XmlSerializerAssembly("Services.XmlSerializers")]
    public class RestartOptions
    {
        public RestartOptions()
        {
            DataSourceLocation = OptionManager.Options.DataSourceLocation;
        }
        
        /// <summary>
        /// Each read builds a new instance, so it reflects the options at that moment rather than a
        /// cached copy.
        /// </summary>
        public static RestartOptions Current => new RestartOptions();
        
        public DataSourceLocation DataSourceLocation { get; set; }

        public override string ToString()
        {
            // Returns the serialized form of this object, not a readable summary.
            return SerializationManager.SaveObjectToString(this);
        }
    }
}
