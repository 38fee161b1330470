/*
 * Describes one session add-on to the host through fixed override values: an ID, a display name
 * and description, large and small icons, and support for embedded use. Editor creation is not
 * provided.
 */
using System;

namespace RemoteDesktopManager.AddOn
{
    public class AzureStorageExplorerAddOn : BaseSessionAddOn3
    {
        public AzureStorageExplorerAddOn()
        {
        }

        public override string AddOnDescription
        {
            get
            {
                return "Session Type";
            }
        }

        public override Guid AddOnID
        {
            get
            {
                // A new Guid is parsed from the same literal on every access, so all results
                // compare equal.
                return new Guid("{341A15BF-7B59-471D-BE63-721513E4B7BA}");
            }
        }

        public override Core.Graphics.IImage LargeImage
        {
            get
            {
                return Daldevel.RemoteDesktopManager.Managers.ImageResources.SessionAzureStorageLarge;
            }
        }

        public override string Name
        {
            get
            {
                return "Session Type";
            }
        }

        public override Core.Graphics.IImage SmallImage
        {
            get
            {
                return Daldevel.RemoteDesktopManager.Managers.ImageResources.SessionAzureStorageSmall;
            }
        }

        public override bool SupportEmbedded
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Always throws PlatformNotSupportedException, so no editor control is ever returned.
        /// </summary>
        public override ISessionEditorUserControl CreateEditor()
        {
            throw new PlatformNotSupportedException();
        }
    }
}
