using AppKit;
using Daldevel.RemoteDesktopManager;
using Foundation;


namespace Client
{
    public static class DocumentTypes
    {
        public static NSString NSPlainTextDocumentType = (NSString) c67b90ba0f74c5c010e1349bc35cb2671.cdb4e4dafdd283303a7a2ae4ad7df810c(15533);
        public static NSString NSRTFTextDocumentType = (NSString) c67b90ba0f74c5c010e1349bc35cb2671.cdb4e4dafdd283303a7a2ae4ad7df810c(15580);
        public static NSString NSRTFDTextDocumentType = (NSString) c67b90ba0f74c5c010e1349bc35cb2671.cdb4e4dafdd283303a7a2ae4ad7df810c(15623);
        public static NSString NSMacSimpleTextDocumentType = (NSString) c67b90ba0f74c5c010e1349bc35cb2671.cdb4e4dafdd283303a7a2ae4ad7df810c(15668);
        public static NSString NSHTMLTextDocumentType = (NSString) c67b90ba0f74c5c010e1349bc35cb2671.cdb4e4dafdd283303a7a2ae4ad7df810c(15723);
        public static NSString NSDocFormatTextDocumentType = (NSString) c67b90ba0f74c5c010e1349bc35cb2671.cdb4e4dafdd283303a7a2ae4ad7df810c(15768);
        public static NSString NSWordMLTextDocumentType = (NSString) c67b90ba0f74c5c010e1349bc35cb2671.cdb4e4dafdd283303a7a2ae4ad7df810c(15823);
        public static NSString NSOfficeOpenXMLTextDocumentType = (NSString) c67b90ba0f74c5c010e1349bc35cb2671.cdb4e4dafdd283303a7a2ae4ad7df810c(15872);
        public static NSString NSWebArchiveTextDocumentType = (NSString) c67b90ba0f74c5c010e1349bc35cb2671.cdb4e4dafdd283303a7a2ae4ad7df810c(15935);
        public static NSString NSOpenDocumentTextDocumentType = (NSString) c67b90ba0f74c5c010e1349bc35cb2671.cdb4e4dafdd283303a7a2ae4ad7df810c(15992);
    }
}
