using System;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class ConnectorForConnectionTypeDescriptorAttribute : Attribute
    {
        public const int AnySubMode = -1;

        /// <summary>
        /// The connector serves both the embedded and the external opening of the type.
        /// </summary>
        public ConnectorForConnectionTypeDescriptorAttribute(Type descriptorType)
        {
            DescriptorType = descriptorType;
            SubMode = AnySubMode;
            AnyMode = true;
        }

        public ConnectorForConnectionTypeDescriptorAttribute(Type descriptorType, bool embedded)
        {
            DescriptorType = descriptorType;
            SubMode = AnySubMode;
            Embedded = embedded;
        }

        public ConnectorForConnectionTypeDescriptorAttribute(Type descriptorType, int subMode, bool embedded)
        {
            DescriptorType = descriptorType;
            SubMode = subMode;
            Embedded = embedded;
        }

        /// <summary>
        /// The embedded connector of one Putty mode (the entry's SubMode).
        /// </summary>
        public ConnectorForConnectionTypeDescriptorAttribute(Type descriptorType, PuttyMode puttyMode)
        {
            DescriptorType = descriptorType;
            SubMode = (int)puttyMode;
            Embedded = true;
        }

        public Type DescriptorType { get; private set; }

        public bool Embedded { get; private set; }

        public bool AnyMode { get; private set; }

        public int SubMode { get; private set; }

        public bool Serves(bool embedded)
        {
            return AnyMode || Embedded == embedded;
        }
    }
}
