/*
 * Shows a data-source license and lets the user share its seats among users, through
 * key-value-observed properties bound in the view: product name, description, expiration label,
 * status image, and the assigned and available counts. On load it reads the users for the model's
 * serial, builds one row model per user and observes the model's "Serial" key. A serial change is
 * then checked again, with any problem shown in a label. Each row's "IsMember" key is observed,
 * and a check that overfills a finite license is reverted shortly after. Before OK closes the
 * dialog, the serial goes through the same checks, with problems shown as message boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.ProductLicense;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("LicenseInfoViewController")]
    public partial class LicenseInfoViewController : Client.BaseViewController
    {
        /// <summary>
        /// Backs the "tabs" binding. Each dictionary pairs a localized caption under "Name" with
        /// its position under "TabIndex": 0 for the general tab and 1 for the users tab.
        /// </summary>
        private readonly NSDictionary[] tabs = new[]
        {
            NSDictionary.FromObjectsAndKeys(
                new NSObject[] { new NSString(UIResources.gbGeneral), new NSNumber(0) },
                new[] { new NSString("Name"), new NSString("TabIndex") }),
            NSDictionary.FromObjectsAndKeys(
                new NSObject[] { new NSString(UIResources.gbUsers), new NSNumber(1) },
                new[] { new NSString("Name"), new NSString("TabIndex") })
        };

        /// <summary>
        /// Working copy of the user assignments. The row models in acUsers are rebuilt from it, and
        /// Users hands out a copy of it as an array.
        /// </summary>
        private readonly List<LicenseAssignmentEntity> userList = new List<LicenseAssignmentEntity>();
        /// <summary>
        /// Kept only so the Assigned setter has something to store between its change
        /// notifications; the Assigned getter recounts from userList instead of reading this field.
        /// </summary>
        private string assigned;
        private string available;
        /// <summary>
        /// Starts empty, so a label bound to errorMessage shows nothing until a check made while
        /// typing sets a message.
        /// </summary>
        private string errorMessage = string.Empty;
        private string expirationMessage;
        private NSImage isActiveImage;
        private string licenseDescription;
        private string productName;
        private readonly ISecurityManager securityManager;
        private bool newLicense;
        /// <summary>
        /// Holds every key-value observation this controller starts, both on the model and on each
        /// row; Dispose releases them before the base class is disposed.
        /// </summary>
        private readonly Client.ObservingHandler observingHandler = new Client.ObservingHandler();
        /// <summary>
        /// Used in AwakeFromNib as the index selected in acTabs.
        /// </summary>
        private readonly int tabIndex;
        private bool isValid;

        public LicenseInfoViewController(nint handle) : base(handle)
        {
            
        }
        [Export("initWithCoder:")]
        public LicenseInfoViewController(NSCoder coder) : base(coder)
        {
            
        }

        [Outlet]
        private NSArrayController acTabs { get; set; }

        [Outlet]
        private NSArrayController acUsers { get; set; }

        /// <summary>
        /// All three buttons go through AssignLicense, which edits userList and then rebuilds the
        /// rows.
        /// </summary>
        [Action("butAssignAll_Click:")]
        private void butAssignAll_Click(NSObject sender)
        {
            AssignLicense(AssignLicenseType.All);
        }

        [Action("butAssignMissing_Click:")]
        private void butAssignMissing_Click(NSObject sender)
        {
            AssignLicense(AssignLicenseType.Missing);
        }

        [Action("butClearAll_Click:")]
        private void butClearAll_Click(NSObject sender)
        {
            AssignLicense(AssignLicenseType.Clear);
        }

        [Outlet]
        private Client.HeaderView hvHeader { get; set; }

        [Export("isActiveImage")]
        public NSImage IsActiveImage
        {
            get => isActiveImage;

            set
            {
                // The WillChangeValue and DidChangeValue calls around the assignment tell the
                // bindings that "isActiveImage" changed; every settable exported property below
                // follows the same pattern with its own key.
                WillChangeValue("isActiveImage");
                isActiveImage = value;
                DidChangeValue("isActiveImage");
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Observations are released before the base dispose, so no callback runs against a
            // controller that is being torn down.
            observingHandler.Dispose();
            base.Dispose(disposing);
        }

        [Export("isValid")]
        private bool IsValid
        {
            get => isValid;

            set
            {
                WillChangeValue("isValid");
                isValid = value;
                DidChangeValue("isValid");
            }
        }

        /// <summary>
        /// Disposes each outlet that is set and then clears it, so a second call finds nothing left
        /// to release.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (this.acTabs != null)
            {
                this.acTabs.Dispose();
                this.acTabs = null;
            }

            if (this.acUsers != null)
            {
                this.acUsers.Dispose();
                this.acUsers = null;
            }

            if (this.hvHeader != null)
            {
                this.hvHeader.Dispose();
                this.hvHeader = null;
            }

            if (this.tbsvLicense != null)
            {
                this.tbsvLicense.Dispose();
                this.tbsvLicense = null;
            }

            if (this.txtSerial != null)
            {
                this.txtSerial.Dispose();
                this.txtSerial = null;
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Users for the current serial are loaded before any row model exists; RefreshUserList
            // at the end of this method turns them into rows.
            this.userList.AddRange(securityManager.GetLicenseUsers(this.Model.DataSourceLicense.Serial));

            this.acTabs.SelectionIndex = (nuint)this.tabIndex;
            this.hvHeader.Image = ImageResources.RibbonVaultLarge;
            this.hvHeader.Title = UIResources.gbLicense;

            // From here on, each new value of the model's Serial runs OnSerialChanged.
            observingHandler.StartObserving(
                this.Model,
                "Serial",
                NSKeyValueObservingOptions.New,
                this.OnSerialChanged);
            // An existing license starts valid, with its serial field locked and its labels
            // filled. A new license starts invalid, with an editable serial field and empty labels
            // until a serial passes OnSerialChanged.
            this.IsValid = !this.NewLicense;

            this.txtSerial.Enabled = this.NewLicense;
            this.ProductName = this.IsValid ? this.Model.DataSourceLicense.ProductName.ToString() : string.Empty;
            this.LicenseDescription = this.IsValid ? this.Model.DataSourceLicense.LicenseDescription : string.Empty;
            this.IsActiveImage = this.IsValid ? this.Model.DataSourceLicense.IsExpiredImage : null;

            // The expiration label is built from the license's expiration date and whether it is a
            // subscription.
            if (this.IsValid)
                this.ExpirationMessage = Kernel.RegistrationService.GetExpirationLabel(
                    this.Model.DataSourceLicense.License.ExpirationDate, this.Model.DataSourceLicense.IsSubscription);
            else
                this.ExpirationMessage = string.Empty;
            this.RefreshUserList();
        }

        /// <summary>
        /// Returning false keeps the dialog open. The checks run in order and stop at the first
        /// failure: base checks, a non-empty serial, the model's own validity, an expired
        /// subscription on a new license, and then ValidateLicense with message boxes.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            if (!base.OnBeforeOKClick())
                return false;

            if (string.IsNullOrEmpty(this.Model.Serial))
            {
                Helpers.ShowMessage(MsgResources.TheSerialIsRequired);
                return false;
            }

            if (!this.Model.IsValid)
                return false;

            // A new license that the model reports as an expired subscription is refused here
            // without a message.
            if (this.NewLicense)
                if (this.Model.IsExpired)
                    if (this.Model.IsSubscription)
                        return false;

            // The check runs on a fresh DataSourceLicense built from the typed serial, not on the
            // model's existing license object.
            var license = new DataSourceLicense() { Serial = Model.Serial };
            return this.ValidateLicense(license, ValidationLicenseAction.Prompt);
        }

        private void AssignLicense(AssignLicenseType assignLicenseType)
        {
            // Free seats are the license count minus the current members; a Count of 5 with 3
            // members gives 2.
            var unassignedLicenseSlot = this.Model.DataSourceLicense.Count - this.userList.Count(c => c.IsMember);

            switch (assignLicenseType)
            {
                case AssignLicenseType.All:
                    // An infinite license makes every user a member. For a finite one, non-members
                    // are filled in list order while seats remain. With 2 free seats and 4
                    // non-members, the counter goes 2, 1, 0, -1, so the first two become members
                    // and the last two stay out.
                    if (this.Model.DataSourceLicense.IsInfinit)
                        this.userList.ForEach(u => u.IsMember = true);
                    else
                        this.userList.Where(u => !u.IsMember).ToArray().ForEach(u => u.IsMember = unassignedLicenseSlot-- > 0);

                    break;
                case AssignLicenseType.Missing:
                    // Same seat rule as All, but users who already hold an active license for the
                    // same product are skipped.
                    if (this.Model.DataSourceLicense.IsInfinit)
                        this.userList.Where(u => !u.IsMember && !u.HasActiveLicenseForSameProduct).ToArray()
                            .ForEach(u => u.IsMember = true);
                    else
                        this.userList.Where(u => !u.IsMember && !u.HasActiveLicenseForSameProduct).ToArray()
                                .ForEach(u => u.IsMember = unassignedLicenseSlot-- > 0);

                    break;
                case AssignLicenseType.Clear:
                    // Clears every seat, whether or not the license is infinite.
                    this.userList.ForEach(u => u.IsMember = false);
                    break;
            }

            // Rows wrap the entities, so they are rebuilt to show the new IsMember values and
            // recount the seats.
            this.RefreshUserList();
        }

        /// <summary>
        /// Callback for a row's IsMember. If the license is finite, a tab is selected, and this row
        /// has just become a member that takes the member count in userList above Count, the check
        /// is undone. In every other case the assigned and available counts are refreshed.
        /// </summary>
        private void OnRefreshingReRegister(string keyPath, NSObject ofObject, NSDictionary change)
        {
            if (!this.Model.IsInfinit)
                if (this.acTabs.SelectedObjects != null)
                    if (this.acTabs.SelectedObjects.Length != 0)
                        if (ofObject is Client.Scaffolds.LicenseAssignmentEntityModel entity)
                            if (entity.IsMember)
                                if (this.Model.DataSourceLicense.Count < this.userList.Count(c => c.IsMember) && entity != null)
                                {
                                    // The revert waits 5 ms and is handed to ThreadManager.Invoke,
                                    // so the write happens after this notification returns. That
                                    // write raises this callback again with IsMember false, which
                                    // then reaches the count update.
                                    Task.Delay(5).ContinueWith(_ => ThreadManager.Invoke(() => entity.IsMember = false, false));
                                    return;
                                }

            // Setting Assigned also refreshes Available, because AssignedAmount writes it.
            this.Assigned = this.AssignedAmount();
        }

        public void RefreshUserList()
        {
            // Every refresh creates new row models, and each new model gets its own IsMember
            // observation in the loop below.
            this.acUsers.Clear();

            foreach (var item in this.userList)
                this.acUsers.AddObject(new Client.Scaffolds.LicenseAssignmentEntityModel(item));

            foreach (NSObject item in this.acUsers.ArrangedObjects())
                if (item is Client.Scaffolds.LicenseAssignmentEntityModel model)
                    observingHandler.StartObserving(model, "IsMember", NSKeyValueObservingOptions.New, this.OnRefreshingReRegister);

            this.Assigned = this.AssignedAmount();
        }

        /// <summary>
        /// Prompt, the action used on OK, shows a message box. Label, the action used while typing,
        /// puts the text into the bound error label.
        /// </summary>
        private void setValidationLicenseMessage(ValidationLicenseAction validationLicenseAction, string message)
        {
            switch (validationLicenseAction)
            {
                case ValidationLicenseAction.Prompt:
                    Helpers.ShowMessage(message);
                    break;
                case ValidationLicenseAction.Label:
                    this.ErrorMessage = message;
                    break;
            }
        }

        [Export("assigned")]
        private string Assigned
        {
            // Recounts on each read instead of returning the stored field. Each read also updates
            // Available as a side effect of AssignedAmount.
            get => this.AssignedAmount();

            set
            {
                WillChangeValue("assigned");
                this.assigned = value;
                DidChangeValue("assigned");
            }
        }

        [Export("available")]
        private string Available
        {
            get => this.available;

            set
            {
                WillChangeValue("available");
                this.available = value;
                DidChangeValue("available");
            }
        }

        [Export("errorMessage")]
        private string ErrorMessage
        {
            get => this.errorMessage;

            set
            {
                WillChangeValue("errorMessage");
                this.errorMessage = value;
                DidChangeValue("errorMessage");
            }
        }

        [Export("expirationMessage")]
        private string ExpirationMessage
        {
            get => this.expirationMessage;

            set
            {
                WillChangeValue("expirationMessage");
                this.expirationMessage = value;
                DidChangeValue("expirationMessage");
            }
        }

        [Export("licenseDescription")]
        private string LicenseDescription
        {
            get => this.licenseDescription;

            set
            {
                WillChangeValue("licenseDescription");
                this.licenseDescription = value;
                DidChangeValue("licenseDescription");
            }
        }

        [Export("model")]
        public Client.Scaffolds.DataSourceLicenseModel Model { get; }

        [Export("newLicense")]
        private bool NewLicense
        {
            get => this.newLicense;

            set
            {
                WillChangeValue("newLicense");
                this.newLicense = value;
                DidChangeValue("newLicense");
            }
        }

        [Export("productName")]
        private string ProductName
        {
            get => this.productName;

            set
            {
                WillChangeValue("productName");
                this.productName = value;
                DidChangeValue("productName");
            }
        }

        [Export("tabs")]
        private NSDictionary[] Tabs => this.tabs;

        [Outlet]
        private NSTabView tbsvLicense { get; set; }

        /// <summary>
        /// Returns a snapshot array, so changes to it do not reach userList.
        /// </summary>
        public LicenseAssignmentEntity[] Users => this.userList.ToArray();

        [Outlet]
        private NSTextField txtSerial { get; set; }

        /// <summary>
        /// Counts members and sets Available as a side effect. A finite license with Count 10 and 4
        /// members gives Available "6" and returns "4". An infinite license shows its description
        /// as Available.
        /// </summary>
        private string AssignedAmount()
        {
            var assign = this.userList.Count(c => c.IsMember);

            if (this.Model.DataSourceLicense.IsInfinit)
                this.Available = this.Model.DataSourceLicense.LicenseDescription;
            else
                this.Available = (this.Model.DataSourceLicense.Count - assign).ToString();

            return assign.ToString();
        }

        public LicenseInfoView View => (LicenseInfoView)base.View;

        /// <summary>
        /// The checks stop at the first failure and report it through the chosen action, in this
        /// order: license validity, supported product, not a free license, not an expired
        /// subscription when new, and no duplicate serial.
        /// </summary>
        private bool ValidateLicense(DataSourceLicense dataSourceLicense, ValidationLicenseAction validationLicenseAction = ValidationLicenseAction.Prompt)
        {
            if (dataSourceLicense == null)
                return false;

            if (!dataSourceLicense.IsValid)
            {
                this.setValidationLicenseMessage(validationLicenseAction, MsgResources.LicenseIsNotValid);
                return false;
            }

            // A customer-management-site license is accepted only while the current data source is
            // an RDMSConnectionDataSource. The three listed products always pass, and any other
            // product is refused.
            switch (dataSourceLicense.License.ProductName)
            {
                case ProductNames.CustomerManagementSite:
                    if (!(DataSourceManager.DataSource is RDMSConnectionDataSource))
                    {
                        this.setValidationLicenseMessage(validationLicenseAction, MsgResources.LicenseNotSupportedOrNotValid);
                        return false;
                    }

                    break;
                case ProductNames.ManagementSite:
                case ProductNames.ManagementSiteTrial:
                case ProductNames.ServiceProvider:
                    break;
                default:
                    this.setValidationLicenseMessage(validationLicenseAction, MsgResources.LicenseNotSupportedOrNotValid);
                    return false;
            }

            if (dataSourceLicense.License.IsFree)
            {
                this.setValidationLicenseMessage(validationLicenseAction, MsgResources.LicenseNotSupportedOrNotValid);
                return false;
            }

            if (this.NewLicense)
                if (dataSourceLicense.IsExpired)
                    if (dataSourceLicense.IsSubscription)
                    {
                        this.setValidationLicenseMessage(validationLicenseAction, MsgResources.LicenseIsExpired);
                        return false;
                    }

            // On a new license, users with no serial are given this serial before the duplicate
            // check below, so the stamp stays even when that check then fails.
            if (this.NewLicense)
                this.userList.Where(u => string.IsNullOrEmpty(u.Serial)).ForEach(u => u.Serial = dataSourceLicense.Serial);

            // A duplicate is another stored license with the same serial. The current license's
            // own ID is left out of the search, so it does not match itself.
            if (DataSourceManager.DataSourceSettings.Licenses.Any(c => c.Serial == dataSourceLicense.Serial && c.ID != (Model.DataSourceLicense.ID)))
            {
                this.setValidationLicenseMessage(validationLicenseAction, MsgResources.LicenseAlreadyExists);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validation runs on every serial change, and any failure goes to the error label. Labels,
        /// rows and the text field are refreshed only for a new license that passes; an existing
        /// one only updates IsValid.
        /// </summary>
        private void OnSerialChanged(string keyPath, NSObject ofObject, NSDictionary change)
        {
            var license = new DataSourceLicense() { Serial = this.Model.Serial };
            this.IsValid = this.ValidateLicense(license, ValidationLicenseAction.Label);

            if (this.IsValid)
                if (this.NewLicense)
                {
                    this.ExpirationMessage = Kernel.RegistrationService.GetExpirationLabel(
                        this.Model.DataSourceLicense.License.ExpirationDate, this.Model.DataSourceLicense.IsSubscription);
                    this.ProductName = this.Model.DataSourceLicense.ProductName.ToString();
                    this.LicenseDescription = this.Model.DataSourceLicense.LicenseDescription;
                    this.IsActiveImage = this.Model.DataSourceLicense.IsExpiredImage;
                    this.ErrorMessage = string.Empty;
                    this.RefreshUserList();
                    // Writes the model's serial back into the serial text field.
                    this.txtSerial.StringValue = this.Model.Serial;
                }

        }
        /// <summary>
        /// All fills any free seats, Missing fills them only for users without an active license
        /// for the same product, and Clear removes every member.
        /// </summary>
        private enum AssignLicenseType
        {
            All,
            Missing,
            Clear
        }

        /// <summary>
        /// Chooses how ValidateLicense reports a failure: Prompt shows a message box, Label sets
        /// errorMessage.
        /// </summary>
        private enum ValidationLicenseAction
        {
            Prompt,
            Label
        }
    }
}
