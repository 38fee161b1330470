using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace Client
{
    /// <summary>
    /// The view controller edits the settings of the entries of a type descriptor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class EditorForTypeDescriptorAttribute : Attribute
    {
        public EditorForTypeDescriptorAttribute(Type descriptorType)
        {
            DescriptorType = descriptorType;
        }

        public Type DescriptorType { get; private set; }
    }

    /// <summary>
    /// The view controller edits the settings of the entries of a session add-on.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class EditorForAddOnAttribute : Attribute
    {
        public EditorForAddOnAttribute(Type addOnType)
        {
            AddOnType = addOnType;
        }

        public Type AddOnType { get; private set; }
    }

    /// <summary>
    /// The view controller shows the entries of a session type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class ViewForConnectionTypeAttribute : Attribute
    {
        public ViewForConnectionTypeAttribute(ConnectionType connectionType)
        {
            ConnectionType = connectionType;
        }

        public ConnectionType ConnectionType { get; private set; }
    }

    /// <summary>
    /// The view controller edits the overridable settings of the entries of a type descriptor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class OverrideSettingsViewForTypeDescriptorAttribute : Attribute
    {
        public OverrideSettingsViewForTypeDescriptorAttribute(Type descriptorType)
        {
            DescriptorType = descriptorType;
        }

        public Type DescriptorType { get; private set; }
    }
}
