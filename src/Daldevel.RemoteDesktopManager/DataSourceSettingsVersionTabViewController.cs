/*
 * Backs the version tab of the data-source settings. It binds installer paths and minimal and
 * maximal version strings, in general and Mac variants, to the shared settings model. Each getter
 * and setter picks the RDM-prefixed model field when ApplicationManager.IsRemoteDesktopManager is
 * true and the PVM-prefixed one otherwise. Writes are wrapped in will/did change calls so bound
 * controls refresh. Two actions copy SystemService.AssemblyVersion into the Mac version limits
 * through the property setters.
 */
using Client;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DataSourceSettingsVersionTabViewController")]
    public class DataSourceSettingsVersionTabViewController : BaseDataSourceSettingsViewController
    {
        public DataSourceSettingsVersionTabViewController(System.IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DataSourceSettingsVersionTabViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the nib that shares this class's name from the main bundle; the settings model is
        /// assigned afterwards through the base property.
        /// </summary>
        public DataSourceSettingsVersionTabViewController() : base(nameof(DataSourceSettingsVersionTabViewController), NSBundle.MainBundle)
        {
        }

        [Export("installationPath")]
        public string InstallationPath
        {
            get
            {
                // A missing model reads as an empty string, keeping bound fields blank instead of
                // showing null.
                if (DataSourceSettingsModel == null)
                    return string.Empty;

                if (ApplicationManager.IsRemoteDesktopManager)
                    return DataSourceSettingsModel.RDMInstallerPath;

                return DataSourceSettingsModel.PVMInstallerPath;
            }
            set
            {
                // Writes are ignored while no model is assigned, and no change notification fires
                // for them.
                if (DataSourceSettingsModel == null)
                    return;

                WillChangeValue(nameof(InstallationPath));

                // The product check runs on every write, so the same key stores into
                // RDMInstallerPath in Remote Desktop Manager and into PVMInstallerPath in the
                // other product.
                if (ApplicationManager.IsRemoteDesktopManager)
                    DataSourceSettingsModel.RDMInstallerPath = value;
                else
                    DataSourceSettingsModel.PVMInstallerPath = value;

                DidChangeValue(nameof(InstallationPath));
            }
        }

        /// <summary>
        /// Mac installer path, with the same empty-model and product rules applied to the
        /// Mac-suffixed fields.
        /// </summary>
        [Export("installationPathMac")]
        public string InstallationPathMac
        {
            get
            {
                if (DataSourceSettingsModel == null)
                    return string.Empty;

                if (ApplicationManager.IsRemoteDesktopManager)
                    return DataSourceSettingsModel.RDMInstallerPathMac;

                return DataSourceSettingsModel.PVMInstallerPathMac;
            }
            set
            {
                if (DataSourceSettingsModel == null)
                    return;

                WillChangeValue(nameof(InstallationPathMac));

                if (ApplicationManager.IsRemoteDesktopManager)
                    DataSourceSettingsModel.RDMInstallerPathMac = value;
                else
                    DataSourceSettingsModel.PVMInstallerPathMac = value;

                DidChangeValue(nameof(InstallationPathMac));
            }
        }

        /// <summary>
        /// Upper version limit stored as text exactly as entered, with no parsing or check against
        /// the minimal version.
        /// </summary>
        [Export("maximalVersion")]
        public string MaximalVersion
        {
            get
            {
                if (DataSourceSettingsModel == null)
                    return string.Empty;

                if (ApplicationManager.IsRemoteDesktopManager)
                    return DataSourceSettingsModel.RDMMaximalVersion;

                return DataSourceSettingsModel.PVMMaximalVersion;
            }
            set
            {
                if (DataSourceSettingsModel == null)
                    return;

                // The will/did pair sits after the null guard, so an early return never leaves a
                // change notification unbalanced.
                WillChangeValue(nameof(MaximalVersion));

                if (ApplicationManager.IsRemoteDesktopManager)
                    DataSourceSettingsModel.RDMMaximalVersion = value;
                else
                    DataSourceSettingsModel.PVMMaximalVersion = value;

                DidChangeValue(nameof(MaximalVersion));
            }
        }

        /// <summary>
        /// Mac upper version limit, stored in RDMMaximalVersionMac or PVMMaximalVersionMac
        /// depending on the running product.
        /// </summary>
        [Export("maximalVersionMac")]
        public string MaximalVersionMac
        {
            get
            {
                if (DataSourceSettingsModel == null)
                    return string.Empty;

                if (ApplicationManager.IsRemoteDesktopManager)
                    return DataSourceSettingsModel.RDMMaximalVersionMac;

                return DataSourceSettingsModel.PVMMaximalVersionMac;
            }
            set
            {
                if (DataSourceSettingsModel == null)
                    return;

                WillChangeValue(nameof(MaximalVersionMac));

                if (ApplicationManager.IsRemoteDesktopManager)
                    DataSourceSettingsModel.RDMMaximalVersionMac = value;
                else
                    DataSourceSettingsModel.PVMMaximalVersionMac = value;

                DidChangeValue(nameof(MaximalVersionMac));
            }
        }

        /// <summary>
        /// Lower version limit, routed by product in the same way as the other fields.
        /// </summary>
        [Export("minimalVersion")]
        public string MinimalVersion
        {
            get
            {
                if (DataSourceSettingsModel == null)
                    return string.Empty;

                if (ApplicationManager.IsRemoteDesktopManager)
                    return DataSourceSettingsModel.RDMMinimalVersion;

                return DataSourceSettingsModel.PVMMinimalVersion;
            }
            set
            {
                if (DataSourceSettingsModel == null)
                    return;

                WillChangeValue(nameof(MinimalVersion));

                if (ApplicationManager.IsRemoteDesktopManager)
                    DataSourceSettingsModel.RDMMinimalVersion = value;
                else
                    DataSourceSettingsModel.PVMMinimalVersion = value;

                DidChangeValue(nameof(MinimalVersion));
            }
        }

        /// <summary>
        /// Mac lower version limit, which the current-version button also writes.
        /// </summary>
        [Export("minimalVersionMac")]
        public string MinimalVersionMac
        {
            get
            {
                if (DataSourceSettingsModel == null)
                    return string.Empty;

                if (ApplicationManager.IsRemoteDesktopManager)
                    return DataSourceSettingsModel.RDMMinimalVersionMac;

                return DataSourceSettingsModel.PVMMinimalVersionMac;
            }
            set
            {
                if (DataSourceSettingsModel == null)
                    return;

                WillChangeValue(nameof(MinimalVersionMac));

                if (ApplicationManager.IsRemoteDesktopManager)
                    DataSourceSettingsModel.RDMMinimalVersionMac = value;
                else
                    DataSourceSettingsModel.PVMMinimalVersionMac = value;

                DidChangeValue(nameof(MinimalVersionMac));
            }
        }

        [Action("butCurrentVersionClick:")]
        void butCurrentVersion(NSObject sender)
        {
            // Goes through the setter so the value reaches the product-specific field and bindings
            // are notified. Only the Mac minimal version changes.
            MinimalVersionMac = SystemService.AssemblyVersion;
        }

        [Action("butCurrentVersionMaxClick:")]
        void butCurrentVersionMax(NSObject sender)
        {
            // Fills the Mac upper limit with the running assembly version, again through the
            // setter.
            MaximalVersionMac = SystemService.AssemblyVersion;
        }

        /// <summary>
        /// Exposes the tab's view with its concrete type; the cast throws if the nib's view is
        /// another type.
        /// </summary>
        public new DataSourceSettingsVersionTabView View => (DataSourceSettingsVersionTabView)base.View;
    }
}
