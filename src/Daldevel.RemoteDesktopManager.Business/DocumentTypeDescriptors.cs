namespace Daldevel.RemoteDesktopManager.Business
{
    public class DefaultDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public DefaultDocumentTypeDescriptor()
            : base(DocumentConnectionType.Default, "Document", "DocumentDefault")
        {
        }
    }

    public class PDFDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public PDFDocumentTypeDescriptor()
            : base(DocumentConnectionType.PDF, "PDF", "DocumentPDF", ".pdf")
        {
        }
    }

    public class WordDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public WordDocumentTypeDescriptor()
            : base(DocumentConnectionType.Word, "Word", "DocumentOffice", ".doc", ".docx", ".docm", ".dot", ".dotx")
        {
        }
    }

    public class ExcelDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public ExcelDocumentTypeDescriptor()
            : base(DocumentConnectionType.Excel, "Excel", "DocumentOffice", ".xls", ".xlsx", ".xlsm", ".csv")
        {
        }
    }

    public class PowerPointDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public PowerPointDocumentTypeDescriptor()
            : base(DocumentConnectionType.PowerPoint, "PowerPoint", "DocumentOffice", ".ppt", ".pptx", ".pps", ".ppsx")
        {
        }
    }

    public class VisioDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public VisioDocumentTypeDescriptor()
            : base(DocumentConnectionType.Visio, "Visio", "DocumentVisio", ".vsd", ".vsdx")
        {
        }
    }

    public class OneNoteDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public OneNoteDocumentTypeDescriptor()
            : base(DocumentConnectionType.OneNote, "OneNote", "DocumentOneNote", ".one")
        {
        }
    }

    public class ImageDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public ImageDocumentTypeDescriptor()
            : base(DocumentConnectionType.Image, "Image", "DocumentImage", ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".tif", ".tiff")
        {
        }
    }

    public class CertificateDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public CertificateDocumentTypeDescriptor()
            : base(DocumentConnectionType.Certificate, "Certificate", "DocumentCertificate", ".cer", ".crt", ".der", ".pem", ".pfx", ".p12")
        {
        }
    }

    public class PhonebookDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public PhonebookDocumentTypeDescriptor()
            : base(DocumentConnectionType.Phonebook, "Phonebook", "DocumentPhonebook", ".pbk")
        {
        }
    }

    public class TextPlainDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public TextPlainDocumentTypeDescriptor()
            : base(DocumentConnectionType.TextPlain, "Text", "DocumentTextPlain", ".txt", ".log", ".ini", ".cfg")
        {
        }
    }

    public class TextRtfDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public TextRtfDocumentTypeDescriptor()
            : base(DocumentConnectionType.TextRtf, "Rich Text", "DocumentTextRtf", ".rtf")
        {
        }
    }

    public class HtmlEditorDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public HtmlEditorDocumentTypeDescriptor()
            : base(DocumentConnectionType.HtmlEditor, "HTML", "DocumentHtmlEditor", ".html", ".htm")
        {
        }
    }

    public class RDDDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public RDDDocumentTypeDescriptor()
            : base(DocumentConnectionType.RDD, "Remote Desktop Manager Document", "DocumentRDD", ".rdd")
        {
        }
    }
}
