using System;

namespace RemoteDesktopManager.AddOn
{
    public class ImportOfficeAddOn : ISessionImportAddOn
    {
        public const string ADDON_ID = "{6B1C7F0E-2D45-4C9A-8E31-94A0D5F2B7C8}";

        public ImportOfficeAddOn()
        {
        }

        public string AddOnDescription
        {
            get
            {
                return "Import Office documents";
            }
        }

        public Guid AddOnID
        {
            get
            {
                return new Guid(ADDON_ID);
            }
        }

        public string AddOnVersion
        {
            get
            {
                return this.GetType().Assembly.GetName().Version.ToString();
            }
        }

        public Core.Graphics.IImage LargeImage
        {
            get
            {
                return Daldevel.RemoteDesktopManager.Managers.ImageResources.DocumentOfficeLarge;
            }
        }

        public string Name
        {
            get
            {
                return "Office documents";
            }
        }

        public Core.Graphics.IImage SmallImage
        {
            get
            {
                return Daldevel.RemoteDesktopManager.Managers.ImageResources.DocumentOfficeSmall;
            }
        }
    }
}
