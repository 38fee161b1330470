/*
 * Keeps a fixed, ordered registry of contact type descriptors and resolves a contact's type and
 * subtype to one of them. Lookups scan the registry in registration order. They return the first
 * descriptor whose connection type matches and whose subtype matches ignoring case, with null and
 * empty subtypes treated as equal. The support checks build on that lookup and defer to
 * SupportManager, so a type/subtype pair with no descriptor is never reported as supported.
 */
using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Utils;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ContactTypeManager
    {
        /// <summary>
        /// Filled once by the static constructor and not changed afterwards; its order decides
        /// which descriptor wins when two share a type and subtype.
        /// </summary>
        private static readonly List<ContactTypeDescriptor> ContactTypes_ = new List<ContactTypeDescriptor>();

        public static ContactTypeDescriptor[] Descriptors
        {
            // Returns a new array on each read, so callers cannot add or remove registry entries
            // through it.
            get { return ContactTypes_.ToArray(); }
        }

        static ContactTypeManager()
        {
            ContactTypes_.Add(new ContactTypeDefaultDescriptor());
            ContactTypes_.Add(new ContactTypeEmployeeDescriptor());
            ContactTypes_.Add(new ContactTypeCompanyDescriptor());
            ContactTypes_.Add(new ContactTypeCustomerDescriptor());
            ContactTypes_.Add(new ContactTypeSupplierDescriptor());
            ContactTypes_.Add(new ContactTypeFamillyDescriptor());
            ContactTypes_.Add(new ContactTypeSupportDescriptor());
        }

        public static void EditContactCredentials(CredentialInfo credentialInfo, bool isViewMode)
        {
            UIService.EditContactCredentials(credentialInfo, isViewMode);
        }

        /// <summary>
        /// Finds the descriptor matching this contact type.
        /// </summary>
        /// <returns>The matching descriptor, or null if none matches.</returns>
        public static ContactTypeDescriptor Find(ContactConnectionType connectionType, string connectionSubType)
        {
            foreach (ContactTypeDescriptor contactTypeDescriptor in ContactTypes_)
            {
                if (contactTypeDescriptor.ConnectionType == connectionType)
                {
                    // A null subtype on either side becomes "" before upper-casing, so a
                    // descriptor with no subtype matches a subtype that is null or empty, and
                    // "abc" equals "ABC".
                    if (contactTypeDescriptor.SubType.NullToEmpty().ToUpper() == connectionSubType.NullToEmpty().ToUpper())
                        return contactTypeDescriptor;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the descriptor matching the contact type of this connection.
        /// </summary>
        public static ContactTypeDescriptor Find(Connection connection)
        {
            // Anything that is not a contact connection yields null without reading its meta
            // information.
            if (connection == null || connection.ConnectionType != ConnectionType.Contact)
                return null;

            foreach (ContactTypeDescriptor contactTypeDescriptor in ContactTypes_)
            {
                if (contactTypeDescriptor.ConnectionType == connection.MetaInformation.ContactType)
                {
                    if (contactTypeDescriptor.SubType.NullToEmpty().ToUpper() == connection.MetaInformation.ConnectionSubType.NullToEmpty().ToUpper())
                        return contactTypeDescriptor;
                }
            }

            return null;
        }

        public static string GetTypeID(ContactConnectionType connectionType, string connectionSubType)
        {
            if (connectionType == ContactConnectionType.None)
                return "None" + connectionType;
            // Without a subtype the ID is just the enum name; otherwise the subtype is appended
            // directly, e.g. a type named X with subtype "Y" gives "XY".
            if (string.IsNullOrEmpty(connectionSubType))
                return connectionType.ToString();
            return connectionType + connectionSubType;
        }

        public static bool IsSupported(ConnectionMetaInformation connection)
        {
            ContactTypeDescriptor descriptor = Find(connection.ContactType, connection.ConnectionSubType);
            // When no descriptor matches, the result is false and SupportManager is not consulted.
            if (descriptor != null)
                return SupportManager.IsSupported(descriptor);
            return false;
        }

        public static bool IsSupported(ContactConnectionType type, string subType)
        {
            ContactTypeDescriptor descriptor = Find(type, subType);
            if (descriptor != null)
                return SupportManager.IsSupported(descriptor);
            return false;
        }
    }
}
