using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    public abstract partial class DocumentTypeDescriptor
    {
        /// <summary>The document type a type picker's value stands for (the value itself, or its name).</summary>
        public static DocumentConnectionType ToConnectionDocumentType(object typeValue)
        {
            if (typeValue is DocumentConnectionType)
            {
                return (DocumentConnectionType)typeValue;
            }

            DocumentConnectionType documentType;
            return typeValue != null && Enum.TryParse(typeValue.ToString(), true, out documentType) ? documentType : default(DocumentConnectionType);
        }
    }
}
