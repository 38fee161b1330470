/*
 * Describes the PDF document session add-on using fixed values: the identity comes from a string
 * constant, the category is Document, two keywords aid lookup, icons come from shared image
 * resources, and both embedded and external modes report true. No editor can be created.
 */
using System;

namespace RemoteDesktopManager.AddOn
{
    public class PDFAddOn : BaseSessionAddOn3
    {
        /// <summary>
        /// Const and public, so it is readable without an instance; AddOnID parses it, so it must
        /// remain a valid Guid string.
        /// </summary>
        public const string ADDON_ID = "{040D2392-51A1-4E9A-A1D7-C88C5A9AD0DD}";

        public PDFAddOn()
        {
        }

        public override string AddOnDescription
        {
            get
            {
                return "PDF";
            }
        }

        public override Guid AddOnID
        {
            get
            {
                return new Guid(ADDON_ID);
            }
        }

        public override SessionAddOnConnectionCategory ConnectionCategory
        {
            get
            {
                return SessionAddOnConnectionCategory.Document;
            }
        }

        public override string[] Keywords
        {
            get
            {
                // Returns a newly allocated array each time, so edits by callers never carry over.
                return new string[] { "Document", "Pdf" };
            }
        }

        public override Core.Graphics.IImage LargeImage
        {
            get
            {
                return Daldevel.RemoteDesktopManager.Managers.ImageResources.DocumentPDFLarge;
            }
        }

        public override string Name
        {
            get
            {
                return "PDF";
            }
        }

        public override Core.Graphics.IImage SmallImage
        {
            get
            {
                return Daldevel.RemoteDesktopManager.Managers.ImageResources.DocumentPDFSmall;
            }
        }

        public override bool SupportEmbedded
        {
            get { return true; }
        }

        public override bool SupportExternal
        {
            get { return true; }
        }

        public override ISessionEditorUserControl CreateEditor()
        {
            // Every call throws PlatformNotSupportedException rather than returning an editor.
            throw new PlatformNotSupportedException();
        }
    }
}
