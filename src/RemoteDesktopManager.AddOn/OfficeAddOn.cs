/*
 * Describes the Office document session add-on with constant override values: a Guid held in a
 * string constant, name and description, the Document connection category, search keywords, icons,
 * and support for both embedded and external use. Editor creation throws instead of returning a
 * control.
 */
using System;

namespace RemoteDesktopManager.AddOn
{
    public class OfficeAddOn : BaseSessionAddOn3
    {
        /// <summary>
        /// Public and const, so it can be read without an instance; AddOnID hands it to the Guid
        /// string constructor, so it must stay in a form that constructor accepts.
        /// </summary>
        public const string ADDON_ID = "{1619150F-6EF6-4850-98F7-5E335B72DFB2}";

        public OfficeAddOn()
        {
        }

        public override string AddOnDescription
        {
            get
            {
                return "Office";
            }
        }

        public override Guid AddOnID
        {
            get
            {
                // Parsed again on each access; an unparseable ADDON_ID would make this getter
                // throw FormatException.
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
                // A fresh array is built on each call, so a caller that changes its contents does
                // not alter later results.
                return new string[] { "Document", "Word", "Excel", "Powerpoint", "Microsoft Office" };
            }
        }

        public override Core.Graphics.IImage LargeImage
        {
            get
            {
                return Daldevel.RemoteDesktopManager.Managers.ImageResources.DocumentOfficeLarge;
            }
        }

        public override string Name
        {
            get
            {
                return "Office";
            }
        }

        public override Core.Graphics.IImage SmallImage
        {
            get
            {
                return Daldevel.RemoteDesktopManager.Managers.ImageResources.DocumentOfficeSmall;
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


        /// <summary>
        /// Always throws PlatformNotSupportedException.
        /// </summary>
        public override ISessionEditorUserControl CreateEditor()
        {
            throw new PlatformNotSupportedException();
        }
    }
}
