// DocumentTypeDescriptor: the file types an open panel lets the user pick for a document type, and the document type
// a type picker's value stands for.
using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
    public abstract partial class DocumentTypeDescriptor
    {
        /// <summary>The file extensions of the type without their dot ("pdf"), as an open panel's allowed file types.</summary>
        public string[] Filter
        {
            get { return Extensions.Select(e => e.TrimStart('.')).Where(e => e.Length > 0).ToArray(); }
        }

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
