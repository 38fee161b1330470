/*
 * Makes a MariaDB connection data source by inheriting all the MySQL connection behaviour. It
 * changes only the reported data source type, the security sub data source it builds and the
 * images it shows.
 */
using System;
using System.Xml.Serialization;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Managers;
using Core;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Marked serializable and bound to the pre-generated "Services.XmlSerializers" assembly for
    /// XML serialization.
    /// </summary>
    [Serializable()]
    [XmlSerializerAssembly("Services.XmlSerializers")]
    public class MariaDBConnectionDataSource : MySQLConnectionDataSource
    {
        public MariaDBConnectionDataSource()
        {
        }
        /// <summary>
        /// Returns MariaDB rather than an inherited value, so code that checks the type can tell
        /// this source apart from its MySQL base.
        /// </summary>
        public override DataSourceType DataSourceType
        {
            get { return DataSourceType.MariaDB; }
        }
        public override string TypeName
        {
            get { return "TYPE_NAME_PLACEHOLDER"; }
        }
        /// <summary>
        /// Factory override that supplies the MariaDB security sub data source in place of the
        /// inherited one.
        /// </summary>
        protected override SecuritySubDataSource CreateSecuritySubDataSource()
        {
            return new MariaDBSecuritySubDataSource();
        }
        public override IImage DashboardImageLarge
        {
            get { return ImageResources.DashboardMariaDBLarge; }
        }
        public override IImage ImageLarge
        {
            get { return ImageResources.DataSourceMariaDBLarge; }
        }
        public override IImage ImageSmall
        {
            get { return ImageResources.DataSourceMariaDBSmall; }
        }
    }
}
