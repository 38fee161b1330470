/*
 * Holds ten NSString fields, each filled at class initialization. Each one reads a string from
 * RecoveredStringTable by a fixed integer index and converts it with an explicit cast.
 */
using AppKit;
using Daldevel.RemoteDesktopManager;
using Foundation;


namespace Client
{
    public static class DocumentTypes
    {
        /// <summary>
        /// Every field uses a different table index. The cast builds an NSString from the .NET
        /// string, and since the fields are not readonly, callers see whatever value was last
        /// assigned.
        /// </summary>
        public static NSString NSPlainTextDocumentType = (NSString) RecoveredStringTable.Get(15533);
        public static NSString NSRTFTextDocumentType = (NSString) RecoveredStringTable.Get(15580);
        public static NSString NSRTFDTextDocumentType = (NSString) RecoveredStringTable.Get(15623);
        public static NSString NSMacSimpleTextDocumentType = (NSString) RecoveredStringTable.Get(15668);
        public static NSString NSHTMLTextDocumentType = (NSString) RecoveredStringTable.Get(15723);
        public static NSString NSDocFormatTextDocumentType = (NSString) RecoveredStringTable.Get(15768);
        public static NSString NSWordMLTextDocumentType = (NSString) RecoveredStringTable.Get(15823);
        public static NSString NSOfficeOpenXMLTextDocumentType = (NSString) RecoveredStringTable.Get(15872);
        public static NSString NSWebArchiveTextDocumentType = (NSString) RecoveredStringTable.Get(15935);
        public static NSString NSOpenDocumentTextDocumentType = (NSString) RecoveredStringTable.Get(15992);
    }
}
