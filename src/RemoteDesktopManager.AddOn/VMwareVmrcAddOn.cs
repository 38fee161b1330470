/*
 * Launches a VMware remote console session for a stored entry and reads or rewrites that entry's
 * connection settings, which are kept as an XML string. ConnectExternal parses the XML, asks for
 * credentials if either is missing, then does the rest on a background task: it builds a
 * VMwareClient, stores it in Client, looks up the virtual machine by name or by id depending on
 * the console type, and starts the console for it. The private lookup helpers read Client, so they
 * must only run after that task has assigned it. Every Get/Set override parses the XML afresh, and
 * each setter returns a whole new XML string.
 */
using System;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Reflection;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.VMware;

namespace RemoteDesktopManager.AddOn
{
    public class VMwareVmrcAddOn : BaseSessionAddOn4
    {
        #region Constants
        public const string ADDON_ID = "0a58565b-e319-44ad-96ae-eeaf851ded46";
        public const string ADDON_NAME = "VMWare Remote Console";
        #endregion

        #region Constructors
        public VMwareVmrcAddOn()
        {
        }
        #endregion
        #region Properties

        /// <summary>
        /// Default console type for new entries: look up the VM by id, then start the console.
        /// </summary>
        public static Daldevel.RemoteDesktopManager.VMWareConsoleType DefaultConsoleType => Daldevel.RemoteDesktopManager.VMWareConsoleType.VMRC;

        public static Daldevel.RemoteDesktopManager.VMWareConsoleType[] DeprecatedConsoleTypes { get; }

        public static VMWareConsoleType[] HiddenConsoleTypes {get;}

        public override string AddOnDescription => Resources.VMwareRemoteConsoleAddOnDescription;

        /// <summary>
        /// Parses ADDON_ID on each read, so the constant must stay a valid GUID string.
        /// </summary>
        public override Guid AddOnID => new Guid(ADDON_ID);

        /// <summary>
        /// Reports the version of the assembly that contains this code.
        /// </summary>
        public override string AddOnVersion { get => Assembly.GetExecutingAssembly().GetName().Version.ToString(); }

        /// <summary>
        /// Assigned on the background task in ConnectExternal and then used by CallVMRCWithId and
        /// CallVMRCWithName; each connection replaces the previous client.
        /// </summary>
        public VMwareClient Client { get; set; }

        public override SessionAddOnConnectionCategory ConnectionCategory => SessionAddOnConnectionCategory.Virtualization;

        public override IImage LargeImage => ImageResources.SessionVMwareVmrcConsoleLarge;

        public override string Name => VMwareVmrcAddOn.ADDON_NAME;

        public override IImage SmallImage => ImageResources.SessionVMwareVmrcConsoleSmall;

        public override bool SupportCredentialRepository => true;

        public override bool SupportCredentials => true;

        public override bool SupportEmbedded => true;

        public override bool SupportExternal => true;

        public override bool SupportPreConnect => false;
        #endregion

        #region Methods
        /// <summary>
        /// Always returns null, because the console is started on a background task after this
        /// method has already returned. It returns early, with nothing started, if the XML does not
        /// parse or if the login prompt is cancelled.
        /// </summary>
        public override Process ConnectExternal(string parameters)
        {
            VmrcConfiguration configuration = VmrcConfiguration.FromXml(parameters);

            if (configuration == null)
                return null;

            // The login prompt appears when either the user name or the password is empty, and it
            // is pre-filled with whatever is already stored.
            if (string.IsNullOrEmpty(configuration.UserName) || string.IsNullOrEmpty(configuration.Password))
            {
                IUserLoginResult login = UIService.ShowLoginUsernamePassword(configuration.UserName, configuration.Password, UIResources.FrmVMWareLogin_WizardTitle, ImageResources.SessionVMWareConsoleLarge);

                // && binds tighter than ||, so this gives up only when both fields are empty or
                // Cancel is set; for example, user "admin" with an empty password goes ahead with
                // an empty password.
                if (string.IsNullOrEmpty(login.UserName) && string.IsNullOrEmpty(login.Password) || login.Cancel)
                    return null;

                configuration.UserName = login.UserName;
                configuration.Password = login.Password;
            }

            UserNotificationService.ShowStatusToolTip(MsgResources.VMRC, MsgResources.LoadingVMRC, Resources.VMRCTemplate);
            // Not awaited, so lookup and console errors are reported from inside the task through
            // UIService rather than back to the caller.
            Task.Run(() =>
            {
                Client = new VMwareClient(configuration.Hostname, configuration.UserName, configuration.Password);

                // Console types with no case here do nothing at all.
                switch (configuration.VMWareConsole)
                {
                    case VMWareConsoleType.VMRCWithDisplayName:
                    {
                        if (configuration.PromptForVMName)
                        {
                            string vmName = null;
                            // vmName is read straight after Invoke returns, so this relies on the
                            // dialog having finished by then.
                            UIService.Invoke(() =>
                            {
                                vmName = UIService.ShowTextFieldDialog(UIResources.FrmEnterAVMName_Title);
                            });

                            // An empty or null answer is taken as a cancel and ends the task
                            // without connecting.
                            if (!string.IsNullOrEmpty(vmName))
                            {
                                configuration.VMName = vmName;
                            }
                            else
                            {
                                //Cancel said prompt
                                return;
                            }
                        }

                        // A null result means the VM was not found, which the helper has already
                        // reported, so only a result that came back and failed is shown and logged
                        // here.
                        VMwareCallResult result = CallVMRCWithName(configuration);

                        if (result != null && !result.Success)
                        {
                            UIService.Invoke(()=>
                            {
                                UIService.ShowErrorMessage(result.Error.Message);
                                LogService.LogError(result.Error);
                            });
                        }

                        break;
                    }
                    case VMWareConsoleType.VMRC:
                        {
                            // The PromptForVMName flag also controls this prompt, but here the
                            // answer is stored as VMid instead of VMName.
                            if (configuration.PromptForVMName)
                            {
                                string vmId = null;
                                UIService.Invoke(() =>
                                {
                                    vmId = UIService.ShowTextFieldDialog(UIResources.FrmEnterAVMId_Title);
                                });

                                if (!string.IsNullOrEmpty(vmId))
                                {
                                    configuration.VMid = vmId;
                                }
                                else
                                {
                                    //Cancel said prompt
                                    return;
                                }
                            }

                            VMwareCallResult result = CallVMRCWithId(configuration);

                            if (result != null && !result.Success)
                            {
                                UIService.Invoke(()=>
                                {
                                    UIService.ShowErrorMessage(result.Error.Message);
                                    LogService.LogError(result.Error);
                                });
                            }
                            break;
                        }
                    // Legacy console types only show a message telling the user to change the
                    // setting; nothing is started.
                    case VMWareConsoleType.VMWareRemoteConsoleVersion2d5Or5d0:
                        UIService.Invoke(() => UIService.ShowErrorMessage(MsgResources.VMwareRemoteConsoleVersionNotSupportedAnymorePleaseChangeSettings));
                        break;
                    case VMWareConsoleType.VMWarePlayer:
                        UIService.Invoke(() => UIService.ShowErrorMessage(MsgResources.VMwarePlayerNotSupportedMac));
                        break;
                }
            });

            return null;
        }

        /// <summary>
        /// Resolves the VM by id and starts the console for it. It returns null without any message
        /// when VMid is empty, and returns null after showing an error when the lookup returns
        /// nothing.
        /// </summary>
        private VMwareCallResult CallVMRCWithId(VmrcConfiguration configuration)
        {
            if (!string.IsNullOrEmpty(configuration.VMid))
            {
                VMwareResult result = Client.GetVM(configuration.VMid);
                if (result != null)
                {
                    return Client.StartVMRC(result);
                }
                else
                {
                    UIService.Invoke(() =>
                    {
                        UIService.ShowErrorMessage(string.Format(MsgResources.VirtualMachineXCouldNotBeFound, configuration.VMid));
                    });
                }
            }

            return null;
        }

        /// <summary>
        /// Same flow as CallVMRCWithId but looks the VM up by display name; VMName is passed to
        /// GetVMFromName even when it is empty.
        /// </summary>
        private VMwareCallResult CallVMRCWithName(VmrcConfiguration configuration)
        {
            VMwareResult result = Client.GetVMFromName(configuration.VMName);
            if (result != null)
            {
                return Client.StartVMRC(result);
            }
            else
            {
                UIService.Invoke(() =>
                {
                    UIService.ShowErrorMessage(string.Format(MsgResources.VirtualMachineXCouldNotBeFound, configuration.VMName));
                });
            }

            return null;
        }

        /// <summary>
        /// Always throws, so this add-on provides no settings editor.
        /// </summary>
        public override ISessionEditorUserControl CreateEditor()
        {
            throw new PlatformNotSupportedException();
        }

        public override string GetDomain(string param)
        {
            return VmrcConfiguration.FromXml(param).Domain;
        }

        public override string GetHost(string param)
        {
            return VmrcConfiguration.FromXml(param).Hostname;
        }

        public override string GetPassword(string param)
        {
            return VmrcConfiguration.FromXml(param).Password;
        }

        public override string GetUserName(string param)
        {
            return VmrcConfiguration.FromXml(param).UserName;
        }

        /// <summary>
        /// Each setter round-trips the entire configuration, so every other field keeps the value
        /// it had in the incoming XML.
        /// </summary>
        public override string SetDomain(string parameters, string domain)
        {
            VmrcConfiguration configuration = VmrcConfiguration.FromXml(parameters);
            configuration.Domain = domain;
            return configuration.ToXml();
        }

        public override string SetHost(string parameters, string host)
        {
            VmrcConfiguration configuration = VmrcConfiguration.FromXml(parameters);
            configuration.Hostname = host;
            return configuration.ToXml();
        }

        public override string SetPassword(string parameters, string password)
        {
            VmrcConfiguration configuration = VmrcConfiguration.FromXml(parameters);
            configuration.Password = password;
            return configuration.ToXml();
        }

        public override string SetUserName(string parameters, string userName)
        {
            VmrcConfiguration configuration = VmrcConfiguration.FromXml(parameters);
            configuration.UserName = userName;
            return configuration.ToXml();
        }
        #endregion
    }
}
