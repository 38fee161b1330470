/*
 * Describes the "Text" session add-on, in the code category, which supports embedding. It gives
 * its ID, a localized description and its name. IsAddOn recognizes connections that belong to it.
 * CreateEditor always throws, because this platform provides no editor.
 */
using System;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class TextAddOn : BaseSessionAddOn3
    {
        public const string ADDON_ID = "{A848EF08-3433-439e-BEE3-D63FE6D69456}";

        public override string AddOnDescription
        {
            get
            {
                return UIResources.mnuText;
            }
        }

        public override Guid AddOnID
        {
            get
            {
                // Parses the string constant into a new Guid on each call.
                return new Guid(TextAddOn.ADDON_ID);
            }
        }

        public override SessionAddOnConnectionCategory ConnectionCategory
        {
            get
            {
                return SessionAddOnConnectionCategory.Code;
            }
        }

        public override string Name
        {
            get
            {
                return "Text";
            }
        }

        public override bool SupportEmbedded
        {
            get
            {
                return true;
            }
        }

        public static bool IsAddOn(Connection connection)
        {
            // Guid.ToString() gives the hyphenated form without braces. Both sides are
            // upper-cased, so a subtype matches in either case, but a subtype stored with braces
            // does not.
            if (connection != null && connection.ConnectionType == ConnectionType.Addon && !string.IsNullOrEmpty(connection.ConnectionSubType))
                return connection.ConnectionSubType.ToUpper() == new Guid("{A848EF08-3433-439e-BEE3-D63FE6D69456}").ToString().ToUpper();
            return false;
        }

        public override ISessionEditorUserControl CreateEditor()
        {
            // Callers asking for an editor always get PlatformNotSupportedException.
            throw new PlatformNotSupportedException();
        }
    }
}
