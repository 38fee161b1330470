/*
 * Adds NoMachine sessions on macOS, where the session's settings travel as XML that
 * NoMachineConfiguration parses. ConnectExternal finds the NoMachine bundle and chooses a profile
 * argument. That argument is either an existing profile path or a temporary .nxs file built from
 * the embedded profile data. Before the temporary file is written, its username is patched into
 * the profile XML. ConnectExternal then starts nxplayer with that argument. The credential getters
 * and setters each do a full XML round trip through NoMachineConfiguration.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Core;
using Core.Graphics;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
namespace RemoteDesktopManager.AddOn
{
    public class NoMachineAddOn : BaseSessionAddOn4
    {
        #region Constructors

        public NoMachineAddOn()
        {

        }

        #endregion

        #region Private Members

        /// <summary>
        /// AddOnID parses this string into a Guid on every read.
        /// </summary>
        public const string ADDON_ID = "{A393AA98-30CA-432B-8B59-11FE36716A1C}";

        private const string APPLICATION_NAME = "NoMachine";
        private const string DEFAULT_PATH = "NoMachine.app";

        /// <summary>
        /// Joined onto the located bundle directory in ConnectExternal.
        /// </summary>
        private const string APPLICATION_EXECUTABLE = "Contents/MacOS/nxplayer";

        #endregion

        #region Public Properties

        public override string AddOnDescription
        {
            get { return $"This addon allows you to open {Name} Sessions and Credentials using Remote Desktop Manager "; }
        }

        public override Guid AddOnID
        {
            get { return new Guid(ADDON_ID); }
        }

        public override string AddOnVersion
        {
            get { return GetType().Assembly.GetName().Version.ToString(); }
        }

        public override SessionAddOnConnectionCategory ConnectionCategory
        {
            get { return SessionAddOnConnectionCategory.Remote; }
        }

        public override IImage LargeImage
        {
            get { return Daldevel.RemoteDesktopManager.Properties.Resources.NoMachineLarge; }
        }

        public override String Name
        {
            get { return "NoMachine"; }
        }

        public override IImage SmallImage
        {
            get { return Daldevel.RemoteDesktopManager.Properties.Resources.NoMachineSmall; }
        }

        public override bool SupportCredentialRepository
        {
            get { return true; }
        }

        public override bool SupportCredentials
        {
            get { return true; }
        }
        #endregion

        #region public Methods
        /// <summary>
        /// Returns null after telling the user when the bundle, the external profile or the
        /// executable is missing. Otherwise it returns the started nxplayer process.
        /// </summary>
        public override Process ConnectExternal(string parameters)
        {
            //On Mac the executable to run is NoMachine.app/Contents/MacOS/nxplayer
            string fullPath = InstallationPathService.GetFullPathForApplication(APPLICATION_NAME);
            // The lookup can return text that contains "Not Found" instead of an empty result, so
            // that text also counts as not installed.
            if (string.IsNullOrEmpty(fullPath) || fullPath.Trim().Length == 0 || fullPath.Contains("Not Found"))
            {
                UIService.ShowErrorMessage(string.Format(MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, APPLICATION_NAME), false);
                return null;
            }

            var conf = NoMachineConfiguration.FromXml(parameters);
            var args = new ProcessArgumentBuilder(String.Empty);

            // An external profile file is used only when there is no embedded profile data.
            // Embedded data always takes precedence.
            if (!String.IsNullOrEmpty(conf.Profile) && conf.ProfileData == null)
            {
                if (!File.Exists(conf.Profile))
                {
                    UIService.ShowErrorMessage(String.Format(MsgResources.ExternalProfileFileXNoLongerExists, conf.Profile), false);
                    return null;
                }

                args.AddValue(ProcessArgumentBuilder.QuoteString(conf.Profile));
            }
            else if (conf.ProfileData != null)
            {
                // CreateProfileFile returns the temporary path, or an empty string if building the
                // file threw.
                args.AddValue(ProcessArgumentBuilder.QuoteString(this.CreateProfileFile(conf)));
            }

            string appPath = Path.Combine(fullPath, APPLICATION_EXECUTABLE);
            if (!File.Exists(appPath))
            {
                UIService.ShowWarningMessage(MsgResources.UnableToFindNoMachineExecutable, false);
                return null;
            }

            // The only argument is the quoted profile path. With no profile at all, nxplayer
            // starts with no arguments.
            return Process.Start(appPath, args.ToString());

        }

        public override ISessionEditorUserControl CreateEditor()
        {
            // There is no session editor on this platform.
            throw new PlatformNotSupportedException();
        }

        public override string GetPassword(string parameters)
        {
            return NoMachineConfiguration.FromXml(parameters).Password;
        }

        public override string GetUserName(string parameters)
        {
            return NoMachineConfiguration.FromXml(parameters).Username;
        }

        public override string SetPassword(string parameters, string password)
        {
            var conf = NoMachineConfiguration.FromXml(parameters);
            conf.Password = password;
            // Parameters are not changed in place. The caller must keep the returned XML for the
            // new password to persist.
            return conf.ToXml();

        }

        public override string SetUserName(string parameters, string userName)
        {
            var conf = NoMachineConfiguration.FromXml(parameters);
            conf.Username = userName;
            return conf.ToXml();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Writes the embedded profile to a temporary file named after Profile with the .nxs
        /// extension. For example, Profile "work" gives TempDirectory/work.nxs. Any existing file
        /// with that name is replaced.
        /// </summary>
        private string CreateProfileFile(NoMachineConfiguration configuration)
        {
            if (configuration == null)
            {
                return null;
            }

            var data = configuration.ProfileData;
            string name = configuration.Profile;

            string profileName = Path.Combine(FileService.TempDirectory, name + ".nxs");
            try
            {
                if (File.Exists(profileName))
                {
                    System.IO.File.Delete(profileName);
                }

                // Creates an empty file and closes it straight away. WriteAllText later overwrites
                // it with the final XML.
                using (File.Create(profileName)) { }
                // Decodes every byte except the last. For example, 10 bytes of data decode only
                // bytes 0 to 8. Empty data gives a length of -1, which throws and ends in the
                // catch.
                string profileXml = Encoding.Default.GetString(data, 0, data.Length - 1);
                XmlDocument doc = new XmlDocument();
                // With no resolver, the DOCTYPE and any external references are not fetched while
                // parsing.
                doc.XmlResolver = null;
                doc.LoadXml(profileXml);

                // The stored user is rewritten only when a username is set. Otherwise the
                // profile's own user stays unchanged.
                if (!string.IsNullOrEmpty(configuration.Username))
                {
                    this.ModifyXml(doc, configuration);
                }

                var xmlString = doc.OuterXml;
                // A DOCTYPE named after the profile is renamed. For example, with Profile "work",
                // "<!DOCTYPE work>" becomes "<!DOCTYPE NXClientSettings>".
                xmlString = xmlString.Replace($"<!DOCTYPE {name}>", $"<!DOCTYPE NXClientSettings>");
                File.WriteAllText(profileName, xmlString);

                return profileName;
            }
            catch (Exception ex)
            {
                // Failures are logged without showing anything to the user. The empty string
                // returned here is distinct from the null returned for a null configuration.
                LogService.LogSilentError(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Edits the document in place and returns nothing. It finds each child of the root that
        /// has an attribute valued "connect", then sets every "value" attribute on that child's
        /// entries whose key is "user".
        /// </summary>
        private void ModifyXml(XmlDocument document, NoMachineConfiguration configuration)
        {
            // Treats the second top-level node as the root, so a document with fewer than two
            // top-level nodes is left untouched.
            if (document.ChildNodes.Count < 2)
            {
                return;
            }

            var node = document.ChildNodes[1]; // Get first node after DOCTYPE declaration.
            if (!node.HasChildNodes)
            {
                return;
            }

            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                var childNode = node.ChildNodes[i];
                if (childNode.Attributes == null)
                {
                    continue;
                }

                if (childNode.Attributes.Count <= 0)
                {
                    continue;
                }

                for (int j = 0; j < childNode.Attributes.Count; j++)
                {
                    // Any attribute whose value is "connect" qualifies, whatever its name, and the
                    // comparison ignores case. A matching element with no children is skipped.
                    if (childNode.Attributes[j].Value.ToLowerInvariant() != "connect" || !childNode.HasChildNodes)
                    {
                        continue;
                    }
                    for (int k = 0; k < childNode.ChildNodes.Count; k++)
                    {
                        var connectChildNode = childNode.ChildNodes[k];
                        if (connectChildNode.Attributes == null)
                        {
                            continue;
                        }

                        if (connectChildNode.Attributes.Count <= 0)
                        {
                            continue;
                        }

                        // Attribute names and values are compared in lower case, so Key="User"
                        // matches too.
                        if (connectChildNode.Attributes.Cast<XmlAttribute>().Any(attr => attr.Name.ToLowerInvariant() == "key" && attr.Value.ToLowerInvariant() == "user"))
                        {
                            // Each attribute named "value" on the matching entry receives the
                            // username.
                            for (int l = 0; l < connectChildNode.Attributes.Count; l++)
                            {
                                var attribute = connectChildNode.Attributes[l];
                                if (attribute.Name.ToLowerInvariant() != "value")
                                {
                                    continue;
                                }

                                attribute.Value = configuration.Username;
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
