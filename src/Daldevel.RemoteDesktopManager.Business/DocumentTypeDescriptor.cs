using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public abstract partial class DocumentTypeDescriptor : IConnectionTypeDescriptor
    {
        private readonly string _imageName;
        private readonly string[] _extensions;

        protected DocumentTypeDescriptor(DocumentConnectionType connectionType, string name, string imageName, params string[] extensions)
        {
            ConnectionType = connectionType;
            Name = name;
            _imageName = imageName;
            _extensions = extensions ?? new string[0];
        }

        /// <summary>
        /// All document types.
        /// </summary>
        public static DocumentTypeDescriptor[] Descriptors
        {
            get { return DocumentTypeManager.Descriptors; }
        }

        #region Properties

        public DocumentConnectionType ConnectionType { get; private set; }

        public object TypeValue
        {
            get { return ConnectionType; }
        }

        public string Name { get; private set; }

        public virtual string SubType
        {
            get { return string.Empty; }
        }

        public string TypeID
        {
            get { return string.IsNullOrEmpty(SubType) ? ConnectionType.ToString() : ConnectionType + SubType; }
        }

        public virtual int SortPriority
        {
            get { return 0; }
        }

        public IEnumerable<string> Extensions
        {
            get { return _extensions; }
        }

        /// <summary>
        /// The file types of the open and save panels: the extensions of the type, without their dot.
        /// </summary>
        public string[] Filter
        {
            get { return _extensions.Select(e => e.TrimStart('.')).Where(e => e.Length > 0).ToArray(); }
        }

        public virtual IEnumerable<string> ConnectionSubTypeValues
        {
            get { return Enumerable.Empty<string>(); }
        }

        public IImage DefaultSmallImage
        {
            get { return GetSmallImage(); }
        }

        public IImage DefaultLargeImage
        {
            get { return GetLargeImage(); }
        }

        #endregion

        #region Methods

        public IImage GetSmallImage()
        {
            return GetSmallImage(SubType);
        }

        public virtual IImage GetSmallImage(string connectionSubType)
        {
            return TypeDescriptorImages.Small(_imageName);
        }

        public IImage GetLargeImage()
        {
            return GetLargeImage(SubType);
        }

        public virtual IImage GetLargeImage(string connectionSubType)
        {
            return TypeDescriptorImages.Large(_imageName);
        }

        /// <summary>
        /// The file is of this type (by its extension).
        /// </summary>
        public bool IsDocumentFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            var extension = Path.GetExtension(fileName);
            return _extensions.Any(e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Creates the connector marked [ConnectorForConnectionTypeDescriptor] for this document type, embedded or
        /// external as the entry and the mode ask, falling back on the other kind.
        /// </summary>
        public virtual BaseConnector CreateConnector(Connection connection, OpenConnectionMode openConnectionMode)
        {
            if (connection == null)
            {
                return null;
            }

            var embedded = ConnectionTypeDescriptor.IsEmbedded(connection, openConnectionMode);
            var any = ConnectorForConnectionTypeDescriptorAttribute.AnySubMode;

            var connectorType = ConnectionTypeManager.FindConnectorType(GetType(), embedded, any, true)
                ?? ConnectionTypeManager.FindConnectorType(GetType(), !embedded, any, true);

            return connectorType == null ? null : (BaseConnector)Activator.CreateInstance(connectorType, true);
        }

        #endregion

        public override string ToString()
        {
            return Name;
        }
    }
}
