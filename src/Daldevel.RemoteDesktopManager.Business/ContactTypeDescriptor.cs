using System;
using System.Collections.Generic;
using System.Linq;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public abstract class ContactTypeDescriptor : IConnectionTypeDescriptor
    {
        private readonly string _imageName;

        protected ContactTypeDescriptor(ContactConnectionType connectionType, string name, string imageName)
        {
            ConnectionType = connectionType;
            Name = name;
            _imageName = imageName;
        }

        /// <summary>
        /// All contact types.
        /// </summary>
        public static ContactTypeDescriptor[] Descriptors
        {
            get { return ContactTypeManager.Descriptors; }
        }

        #region Properties

        public ContactConnectionType ConnectionType { get; private set; }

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
            get { return ContactTypeManager.GetTypeID(ConnectionType, SubType); }
        }

        public virtual int SortPriority
        {
            get { return 0; }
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

        /// <summary>
        /// The contact type a type value stands for (the type itself, its number or its name); None for a value no
        /// contact type has.
        /// </summary>
        public static ContactConnectionType ToContactConnectionType(object typeValue)
        {
            if (typeValue is ContactConnectionType)
            {
                return (ContactConnectionType)typeValue;
            }

            if (typeValue is int)
            {
                return Enum.IsDefined(typeof(ContactConnectionType), typeValue) ? (ContactConnectionType)typeValue : ContactConnectionType.None;
            }

            ContactConnectionType contactType;
            return typeValue != null && Enum.TryParse(typeValue.ToString(), true, out contactType) ? contactType : ContactConnectionType.None;
        }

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

        public override string ToString()
        {
            return Name;
        }

        #endregion
    }
}
