// A contact entry type (a person, a company...): its name, sub-type and images, like the other entry families.
using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class ContactTypeDescriptor : BaseEntryTypeDescriptor<ContactConnectionType>
	{
		public ContactTypeDescriptor(ContactConnectionType connectionType, string name, string imageName)
			: base(connectionType, name, imageName)
		{
		}

		/// <summary>
		/// The contact type a type picker's value stands for (the value itself, or its name).
		/// </summary>
		public static ContactConnectionType ToContactConnectionType(object typeValue)
		{
			if (typeValue is ContactConnectionType)
			{
				return (ContactConnectionType)typeValue;
			}

			ContactConnectionType contactType;
			return typeValue != null && Enum.TryParse(typeValue.ToString(), true, out contactType) ? contactType : default(ContactConnectionType);
		}
	}
}
