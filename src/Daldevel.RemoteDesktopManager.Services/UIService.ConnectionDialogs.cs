/*
 * Shows the connection-related dialogs of UIService on macOS through AppKit. Most methods build a
 * view controller, pass it to DialogHelper.RunSheetForController, and turn the DialogResult into a
 * return value. That value is usually the controller's selection on OK, and null or a result
 * flagged Canceled otherwise. The controller's properties are read right after
 * RunSheetForController returns, so these methods expect that call to return only once the sheet
 * has closed. A few methods hand the work to SessionMenuManager, ActionManager, OSXHelper alerts
 * or DialogHelper.RunAlert instead. Each call creates its own controller, so no dialog state is
 * shared between calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using AppKit;

namespace Daldevel.RemoteDesktopManager.Services
{
    public partial class UIService : IUIService, IService
    {
        #region Methods

        /// <summary>
        /// Returns the connection picked in the credential selector, or null for any result other
        /// than OK, Cancel included.
        /// </summary>
        public Business.Connection SelectCredential()
        {
            // The list comes from ConnectionManager's credentials and credential data entries.
            // External file manager options are offered only when PrivateConnectionManager reports
            // it is not supported.
            var form = new SelectCredentialViewController(Daldevel.RemoteDesktopManager.Managers.ConnectionManager.CredentialsAndCredentialDataEntries, showExternalFileManagers: !Daldevel.RemoteDesktopManager.Managers.PrivateConnectionManager.IsSupported);

            return DialogHelper.RunSheetForController(form) switch
            {
                DialogResult.OK => form.SelectedConnection,
                _ => null,
            };
        }

        /// <summary>
        /// Reuses the add-connection view as a picker for a credential type and returns the type
        /// and subtype of the first chosen item.
        /// </summary>
        public ICredentialTypeResult SelectCredentialType()
        {
            // CanLoadCredentialTypes is the only load flag set to true, so the view lists nothing
            // but credential types. AddOnly is on, and the general and import options are off.
            var form = new AddConnectionViewController(new Client.ConnectionItemListViewModel
            {
                CanLoadDocumentTypes = false,
                CanLoadContactTypes = false,
                CanLoadCredentialTypes = true,
                CanLoadDataEntryTypes = false,
                CanLoadDataEntryTemplates = false,
                CanLoadGroupTypes = false,
                CanLoadImportTypes = false,
                CanLoadSessionScriptToolTypes = false,
                CanLoadSessionTypes = false,
                CanLoadSyncTypes = false,
                CanLoadTemplates = false,
                CanLoadVPNTypes = false,
                CanShowGeneral = false,
                ImportOnly = false,
                IsChild = false,
                AddOnly = true
            });

            // The arms are tried in order. Cancel gives a canceled result. Any other result with
            // an empty CurrentConnections array is also treated as canceled, which keeps the [0]
            // index in the last arm in range. Every remaining result, OK or not, copies
            // CredentialType and ConnectionSubType from the first connection. For example, OK with
            // one item returns that item's credential type.
            return DialogHelper.RunSheetForController(form) switch
            {
                DialogResult.Cancel => new CredentialTypeResult
                {
                    Canceled = true,
                },
                _ when form.CurrentConnections.Length == 0 => new CredentialTypeResult
                {
                    Canceled = true,
                },
                _ => new CredentialTypeResult
                {
                    Canceled = false,
                    CredentialType = form.CurrentConnections[0].Credentials.CredentialType,
                    ConnectionSubType = form.CurrentConnections[0].Credentials.ConnectionSubType,
                }
            };
        }

        /// <summary>
        /// The username, password and uki go straight to the controller. The selected account is
        /// returned on OK, null otherwise.
        /// </summary>
        public Business.PasswordManagers.DashlaneAccount SelectDashlaneEntry(string username, string password, string uki)
        {
            var form = new SelectDashlaneEntryViewController(username, password, uki);

            return DialogHelper.RunSheetForController(form) switch
            {
                DialogResult.OK => form.SelectedAccount,
                _ => null,
            };
        }

        public Business.DataSources.BaseConnectionDataSource SelectDataSource()
        {
            // The controller is built with true as its only argument. Its DataSource is returned
            // on OK, null otherwise.
            var form = new SelectDataSourceViewController(true);

            return DialogHelper.RunSheetForController(form) switch
            {
                DialogResult.OK => form.DataSource,
                _ => null,
            };
        }

        public Business.DuoDevice SelectDuoDevice(Business.DuoDevice[] duoDevices)
        {
            var form = new DuoChooseDeviceViewController(duoDevices);

            // The device is read from the controller after the sheet closes, with no branch on the
            // dialog result.
            var dialogResult = DialogHelper.RunSheetForController(form);

            return form.SelectedDevice;
        }

        public string SelectGoToAssistComputer(string companyId, string acessToken)
        {
            var form = new SelectGoToAssistComputerViewController(companyId, acessToken);

            // The machine's MachineUuid is read from the controller's SelectedMachine once the
            // sheet has closed, with no branch on the dialog result.
            var dialogResult = DialogHelper.RunSheetForController(form);

            return form.SelectedMachine.MachineUuid;
        }

        public string SelectHost(global::Core.IWindow window = null)
        {
            var form = new SelectComputerViewController();

            // A given window is converted with ToNSWindow and passed as the sheet's parent.
            // Without a window, null is passed through.
            var nsWindow = window is null ? null : window.ToNSWindow();

            return DialogHelper.RunSheetForController(form, nsWindow) switch
            {
                DialogResult.OK => form.Computer,
                _ => null,
            };
        }

        public void SelectImportSessionList(Business.Connection[] connections, Business.Importers.CsvPasswordImporter importer = null)
        {
            // No view is built here. The call goes to SessionMenuManager with null as its first
            // argument, and the connections and the optional importer are forwarded.
            Daldevel.RemoteDesktopManager.Managers.SessionMenuManager.SelectImportSessionList(null, connections, importer);
        }

        public global::Core.ISelectPasswordSafeEntryResult SelectPasswordSafeEntry(Business.CredentialsConnection credentialsConnection)
        {
            // credentialsConnection is dereferenced before any view is shown, so it must not be
            // null.
            var form = new SelectPasswordSafeEntryViewController(credentialsConnection.PasswordSafeDatabase);

            // On OK, the password and user name are read from the controller's reader by the
            // chosen uuid, and the uuid and name are wrapped in a browse result flagged true.
            // Otherwise the result is canceled and carries a browse result flagged false.
            return DialogHelper.RunSheetForController(form) switch
            {
                DialogResult.OK => new SelectPasswordSafeEntryResult
                {
                    Canceled = false,
                    Password = form.PasswordSafeReader.GetPassword(form.PasswordSafeUuid),
                    Username = form.PasswordSafeReader.GetUserName(form.PasswordSafeUuid),
                    CredentialDynamicParameter = new Business.CredentialDynamicParameterBrowseResult(true, form.PasswordSafeUuid, form.PasswordSafeName),
                },
                _ => new SelectPasswordSafeEntryResult
                {
                    Canceled = true,
                    CredentialDynamicParameter = new Business.CredentialDynamicParameterBrowseResult(false),
                },
            };
        }

        public IRebexTargetTypeResult SelectRebexTargetType()
        {
            var form = new BatchActionConvertToPuttyRebexSetupViewController();

            // ConnectionType is read only on OK. Any other result returns Canceled with no
            // TargetType.
            return DialogHelper.RunSheetForController(form) switch
            {
                DialogResult.OK => new RebexTargetTypeResult
                {
                    Canceled = false,
                    TargetType = form.ConnectionType,
                },
                _ => new RebexTargetTypeResult
                {
                    Canceled = true,
                }
            };
        }

        public global::Core.ISelectRoboFormPasswordEntryResult SelectRoboFormPassword()
        {
            // Returns a canceled result without building any view. SelectRoboFormTwoFactorPassword
            // below does the same.
            return new SelectRoboFormPasswordEntryResult { Canceled = true };
        }

        public global::Core.ISelectRoboFormPasswordEntryResult SelectRoboFormTwoFactorPassword()
        {
            return new SelectRoboFormPasswordEntryResult { Canceled = true };
        }

        public ITerminalTargetTypeResult SelectTerminalTargetType()
        {
            var form = new BatchActionConvertToDaldevelTerminalSetupViewController();

            // Follows the same pattern as SelectRebexTargetType, but with the terminal conversion
            // setup controller.
            return DialogHelper.RunSheetForController(form) switch
            {
                DialogResult.OK => new TerminalTargetTypeResult
                {
                    Canceled = false,
                    TargetType = form.ConnectionType,
                },
                _ => new TerminalTargetTypeResult
                {
                    Canceled = true,
                }
            };
        }

        public string SelectVariable(Business.SelectVariableParameter parameter)
        {
            var form = new SelectVariablesViewController(parameter);

            // Returns the chosen variable on OK, null otherwise.
            return DialogHelper.RunSheetForController(form) switch
            {
                DialogResult.OK => form.SelectedVariable,
                _ => null,
            };
        }

        public void SetToolbarItemsVisibility()
        {
            Daldevel.RemoteDesktopManager.Managers.SessionMenuManager.SetToolbarItemsVisibility();
        }

        public void ShowAccessDenied(Business.CanSaveResult result)
        {
            // Shows nothing itself. The CanSaveResult displays its own access-denied message, so
            // result must not be null.
            result.ShowAccessDenied();
        }

        public DialogResult ShowAttachment(Business.AttachmentItem attachment, bool isNew, string filename = "")
        {
            // The using declaration disposes the controller when the method returns, which is
            // after the sheet has closed. The raw DialogResult goes back to the caller.
            using var form = new AttachmentViewController(attachment, isNew, filename);

            return DialogHelper.RunSheetForController(form);
        }

        public Business.CredentialResolverTypeDescriptors.Resolvers.AuthAnvilPasswordServerCredential ShowAuthAnvilPasswordServerMyAccountSettings(Business.CredentialsConnection connection)
        {
            var form = new AuthAnvilPasswordServerMyAccountSettingsViewController(connection);

            // Returns the credential entered on OK, null otherwise.
            return DialogHelper.RunSheetForController(form) switch
            {
                DialogResult.OK => form.Credential,
                _ => null
            };
        }

        public IAwsCreateConnectionOptionsResult ShowAwsCreateConnectionOptions(List<KeyValuePair<AwsHostType, string>> availableHostTypes)
        {
            var form = new AwsCreateConnectionOptionsViewController(availableHostTypes);

            var dialogResult = DialogHelper.RunSheetForController(form);

            // SelectedHost is copied whatever the result, while Canceled is true for anything but
            // OK, so callers should check Canceled before using SelectedHost.
            return new AwsCreateConnectionOptionsResult
            {
                Canceled = (dialogResult != DialogResult.OK),
                SelectedHost = form.SelectedHost,
            };
        }

        public DialogResult ShowAwsQuickConnect(Business.AwsInstance awsInstance, Business.Connection connection)
        {
            // Returns the raw DialogResult, so the caller decides what each result means.
            return DialogHelper.RunSheetForController(new AwsQuickConnectViewController(awsInstance, connection));
        }

        public void ShowBatchActionResults(Business.BatchActionResults batchActionResults)
        {
            // Shows the batch results in a sheet. Nothing is returned to the caller.
            var dlgResult = DialogHelper.RunSheetForController(new BatchActionResultViewController(batchActionResults));
        }

        public bool ShowChangePassword(Business.DataSources.SecuritySubDataSource securitySubDataSource, Business.Entities.UserEntity user = null, bool canCancel = true)
        {
            // CanCancel is set in the initializer, so it is in place before the sheet runs. user
            // may be null.
            var dlgResult = DialogHelper.RunSheetForController(new ChangePasswordViewController(securitySubDataSource, user) { CanCancel = canCancel });

            // True only for OK. Cancel and every other result give false.
            if (dlgResult == DialogResult.OK)
            {
                return true;
            }

            return false;
        }

        public DialogResult ShowCompareView(string html)
        {
            // Shows the given HTML, with null as the controller's second argument.
            return DialogHelper.RunSheetForController(
                new CompareViewController(html, null)
            );
        }

        public bool ShowConfirmationMessage(string message, bool defaultYesButton = false, MessageBoxIcon messageBoxIcon = MessageBoxIcon.Question)
        {
            // All ShowConfirmationMessage overloads go through
            // OSXHelper.Instance.AlertConfirmationMessage. This one passes null as the window.
            return Core.OSXHelper.Instance.AlertConfirmationMessage(message, null, defaultYesButton);
        }

        public bool ShowConfirmationMessage(string message, global::Core.IWindow inWindow, bool defaultYesButton = false)
        {
            // inWindow is converted with ToNSWindow to tie the alert to that window. Unlike
            // SelectHost, no null check is made first.
            return Core.OSXHelper.Instance.AlertConfirmationMessage(message, inWindow.ToNSWindow(), defaultYesButton);
        }

        public bool ShowConfirmationMessage(string message, string informativeText, global::Core.IWindow inWindow, bool defaultYesButton = false)
        {
            // Same as the overload above, with informativeText passed along with the message.
            return Core.OSXHelper.Instance.AlertConfirmationMessage(message, informativeText, inWindow.ToNSWindow(), defaultYesButton);
        }

        public DialogResult ShowConfirmationMessageWithButtonYesAll(string message)
        {
            // Returns OSXHelper's DialogResult unchanged, so the Yes All choice reaches the caller
            // as a DialogResult value.
            return Core.OSXHelper.Instance.ShowConfirmationMessageWithButtonYesAll(message);
        }

        public bool ShowConnectionAlreadyOpenedConfirmation(Business.Connection connection, string userName, string databaseUsername, string connectionUser, string computerName, string openedSince, string comment, string session)
        {
            // The controller gets the user name, machine name, open time, comment and connection.
            // The method returns true only when the sheet ends with OK.
            var dlgResult = DialogHelper.RunSheetForController(new AlreadyOpenedConfirmationViewController()
            {
                UserName = userName,
                MachineName = computerName,
                OpenedSince = openedSince,
                Comment = comment,
                Connection = connection
            });

            if (dlgResult != DialogResult.OK)
            {
                return false;
            }
            return true;
        }

        public IConnectionEditorResult ShowConnectionEditor(IConnectionEditorParameters connectionEditorParameters)
        {
            // The pattern match also fails for null. Any parameters that are not the concrete
            // ConnectionEditorParameters return Edited false without opening the editor.
            if (!(connectionEditorParameters is ConnectionEditorParameters parameters))
            {
                return new ConnectionEditorResult
                {
                    Edited = false,
                };
            }

            var result = new ConnectionEditorResult();

            // Every editor option is forwarded from the parameters to
            // ActionManager.EditConnection. Edited is true only when it returns OK.
            result.Edited = Daldevel.RemoteDesktopManager.Managers.ActionManager.EditConnection(parameters.Connection, parameters.IsNew, parameters.ShowSidebar, parameters.ConnectionEditMode, parameters.ShowGeneralTab, parameters.CanChangeType, parameters.IsMyDefaultPrivateKeyMode) == DialogResult.OK;

            return result;
        }

        public string ShowConnectionLogCloseConnectionCommentView(Business.Connection connection, DateTime startDate)
        {
            var form = new ConnectionLogCloseConnectionCommentViewController();

            // The end time is DateTime.Now at the moment the dialog is prepared, not a time stored
            // on the connection.
            form.LoadDataInControls(connection.NameFormatted, startDate, DateTime.Now);
            // IsRequired comes from the connection's event settings and is set before the sheet
            // runs.
            form.IsRequired = connection.Events.CloseCommentIsRequired;

            // Returns the typed comment on OK, null otherwise.
            return DialogHelper.RunSheetForController(form) switch
            {
                DialogResult.OK => form.Message,
                _ => null,
            };
        }

        public void ShowConnectionLogClosePrompt(Business.Entities.ConnectionLogEntity connectionLog)
        {
            var form = new ConnectionLogCloseConnectionCommentViewController();

            // Shows a stored log entry. The start and end times come from the log, and the message
            // is preset from ClosePrompt.
            form.LoadDataInControls(connectionLog.ConnectionName, connectionLog.StartDateTime, connectionLog.EndDateTime);
            form.Message = connectionLog.ClosePrompt;
            // ReadOnly is called before the sheet runs, so the prompt is shown but cannot be
            // edited. Nothing is returned.
            form.ReadOnly();

            var dlgResult = DialogHelper.RunSheetForController(form);
        }

        public void ShowConnectionLogEntryView(Business.Entities.ConnectionLogEntity connectionLogRow)
        {
            // Shows a single log entry in a sheet and ignores the result.
            DialogHelper.RunSheetForController(new ConnectionLogEntryViewController(connectionLogRow));
        }

        public string ShowConnectionLogOpenConnectionCommentView(Business.Connection connection)
        {
            var form = new ConnectionLogOpenConnectionCommentViewController();

            // IsRequired comes from the connection's open-comment setting. The formatted name
            // labels the view.
            form.IsRequired = connection.Events.OpenCommentIsRequired;
            form.ConnectionName = connection.NameFormatted;

            // Returns the typed comment on OK, null otherwise.
            return DialogHelper.RunSheetForController(form) switch
            {
                DialogResult.OK => form.Message,
                _ => null,
            };
        }

        public void ShowConnectionLogOpenPrompt(Business.Entities.ConnectionLogEntity connectionLog)
        {
            var form = new ConnectionLogOpenConnectionCommentViewController();

            form.Message = connectionLog.Prompt;
            // The stored Prompt is shown read-only. Nothing is returned to the caller.
            form.ReadOnly();
            form.ConnectionName = connectionLog.ConnectionName;

            var dlgResult = DialogHelper.RunSheetForController(form);
        }

        public Business.BaseConnectionOverride ShowConnectionOverrideView(Business.Connection currentConnection, Business.BaseConnectionOverride connectionOverride, ConnectionOverrideMode connectionOverrideMode)
        {
            var form = new ConnectionOverrideViewController(connectionOverride, currentConnection, connectionOverrideMode);

            // Returns the edited override on OK, null otherwise.
            return DialogHelper.RunSheetForController(form) switch
            {
                DialogResult.OK => form.ConnectionOverride,
                _ => null,
            };
        }

        public global::Core.IStatusMessageResult ShowConnectionStatusMessage(Business.Connection connection, string message)
        {
            var form = new ConnectionStatusMessageViewController();

            form.Message = message;
            // The header image is the connection's large image from ImageService, converted to an
            // NSImage.
            form.HeaderImage = Kernel.ImageService.GetLargeImage(connection).ToNSImage();

            // On OK, Message is read back from the controller, so it holds whatever the user left
            // in the field, which can differ from the message passed in.
            return DialogHelper.RunSheetForController(form) switch
            {
                DialogResult.OK => new StatusMessageResult
                {
                    Canceled = false,
                    Message = form.Message,
                },
                _ => new StatusMessageResult
                {
                    Canceled = true,
                },
            };
        }

        public Business.BaseConnectionOverride ShowCredentialOverrideView(Business.Connection currentConnection, Business.BaseConnectionOverride connectionOverride, ConnectionOverrideMode connectionOverrideMode)
        {
            // The using declaration disposes the controller at method exit. ConnectionOverride is
            // read inside the switch first, so it is taken before disposal.
            using var form = new CredentialOverrideViewController(connectionOverride, currentConnection, connectionOverrideMode);

            return DialogHelper.RunSheetForController(form) switch
            {
                DialogResult.OK => form.ConnectionOverride,
                _ => null,
            };
        }

        public string ShowDashlaneUKIValidationCodeView()
        {
            var form = new DashlaneUKIValidationCodeViewController();

            // Returns string.Empty rather than null when the sheet does not end with OK.
            return DialogHelper.RunSheetForController(form) switch
            {
                DialogResult.OK => form.ValidationCode,
                _ => string.Empty,
            };
        }

        public Business.BaseConnectionOverride ShowDataEntryOverrideView(Business.Connection currentConnection, Business.BaseConnectionOverride connectionOverride, ConnectionOverrideMode connectionOverrideMode)
        {
            var form = new DataEntryOverrideViewController(connectionOverride, currentConnection, connectionOverrideMode);

            // Returns the edited data entry override on OK, null otherwise.
            return DialogHelper.RunSheetForController(form) switch
            {
                DialogResult.OK => form.ConnectionOverride,
                _ => null,
            };
        }

        public void ShowDiagnoseMCDFOfflineCache(Business.DataSources.BaseConnectionDataSource dataSource)
        {
            // The data source is set on the controller in the initializer, before the sheet runs.
            // Nothing is returned.
            var dlgResult = DialogHelper.RunSheetForController(new DiagnoseMCDFOfflineCacheViewController()
            {
                DataSource = dataSource
            }
            );
        }

        public void ShowDiagnoseSQLiteOfflineCache(Business.DataSources.BaseConnectionDataSource dataSource, bool cache)
        {
            // Cache and DataSource are both set before the sheet runs. Nothing is returned.
            var dlgResult = DialogHelper.RunSheetForController(new DiagnoseSQLiteOfflineCacheViewController()
            {
                Cache = cache,
                DataSource = dataSource
            });
        }

        public bool ShowDownloadFreeEditionMessage()
        {
            var view = new DownloadFreeEditionMessageViewController();
            DialogHelper.RunSheetForController(view);

            // Returns the controller's IsEnterprise flag whatever way the sheet closed.
            return view.IsEnterprise;
        }

        public bool ShowDownloadProgress(string sourceUrl, string destinationPath)
        {
            var win = new DownloadProgressViewController(sourceUrl, destinationPath);
            var dialogResult = DialogHelper.RunSheetForController(win);
            // Success is judged by the controller's Canceled flag, not by the DialogResult.
            return !win.Canceled;
        }

        public IDuoAuthenticationResult ShowDuoAuthenticationLogin(Business.DuoDevice device, TwoFactorUsageMode usageMode, string accountName, Func<DuoCapability, string, string, Business.Entities.RDMSLoginInfo> getDuoAuthenticationChoice = null)
        {
            var form = new DuoAuthenticationViewController(device, usageMode);

            form.AccountName = accountName;

            // The callback is assigned only when one is given. Otherwise the controller keeps
            // whatever value it already has.
            if (getDuoAuthenticationChoice != null)
            {
                form.GetDuoAuthenticationChoice = getDuoAuthenticationChoice;
            }

            var dlgResult = DialogHelper.RunSheetForController(form);

            // On OK, IsAllowed, the login info and the passcode come from the controller. Any
            // other result is canceled with IsAllowed false.
            if (dlgResult == DialogResult.OK)
            {
                return new DuoAuthenticationResult
                {
                    Canceled = false,
                    IsAllowed = form.IsAllowed,
                    LoginInfo = form.RDMSLoginInfo,
                    Passcode = form.Passcode
                };
            }
            else
            {
                return new DuoAuthenticationResult
                {
                    Canceled = true,
                    IsAllowed = false,
                };
            }
        }

        public DuplicateAction ShowDuplicateActionMessage(string message, bool addAllOptions)
        {
            // Builds the button list in display order: Cancel, Ignore, Add, then optionally Add
            // All, then Overwrite, then optionally Overwrite All.
            var actions = new List<Tuple<string, DuplicateAction>>();
            actions.Add(new Tuple<string, DuplicateAction>(Properties.UIResources.butCancel, DuplicateAction.Cancel));
            actions.Add(new Tuple<string, DuplicateAction>(Properties.UIResources.butIgnore, DuplicateAction.Ignore));
            actions.Add(new Tuple<string, DuplicateAction>(Properties.UIResources.butAdd, DuplicateAction.CloneConnection));

            if (addAllOptions)
            {
                actions.Add(new Tuple<string, DuplicateAction>(Properties.UIResources.butAddAll, DuplicateAction.CloneConnectionAll));
            }

            actions.Add(new Tuple<string, DuplicateAction>(Properties.UIResources.butOverwrite, DuplicateAction.Overwrite));

            if (addAllOptions)
            {
                actions.Add(new Tuple<string, DuplicateAction>(Properties.UIResources.butOverwriteAll, DuplicateAction.OverwriteAll));
            }

            nint selection = 0;
            // The first three titles are passed as separate arguments and the rest as an array.
            // The returned selection is used directly as an index into actions, so it must be the
            // zero-based button position in this same order.
            selection = DialogHelper.RunAlert(NSAlertStyle.Informational, message, actions[0].Item1, actions[1].Item1, actions[2].Item1, actions.Skip(3).Select(x => x.Item1).ToArray());
            // Without the "all" options there are four buttons, and a selection of 3 gives
            // Overwrite. With them there are six, and 3 gives CloneConnectionAll, 4 gives
            // Overwrite and 5 gives OverwriteAll.
            return actions[(int)selection].Item2;
        }

        public IConnectionLogResult ShowEditConnectionLogCloseConnectionCommentView(Business.Entities.ConnectionLogEntity connectionLog)
        {
            // A null log returns a canceled result without showing any view.
            if (connectionLog == null)
            {
                return new ConnectionLogResult
                {
                    Canceled = true,
                };
            }

            var form = new ConnectionLogCloseConnectionCommentViewController();

            // Unlike ShowConnectionLogClosePrompt, ReadOnly is not called, so the stored
            // ClosePrompt can be edited and is returned on OK.
            form.LoadDataInControls(connectionLog.ConnectionName, connectionLog.StartDateTime, connectionLog.EndDateTime);
            form.Message = connectionLog.ClosePrompt;

            return DialogHelper.RunSheetForController(form) switch
            {
                DialogResult.OK => new ConnectionLogResult
                {
                    Canceled = false,
                    Message = form.Message,
                },
                _ => new ConnectionLogResult
                {
                    Canceled = true,
                }
            };
        }

        public IConnectionLogResult ShowEditConnectionLogNote(Business.Entities.ConnectionLogEntity connectionLog)
        {
            // A null log returns a canceled result without showing any view.
            if (connectionLog == null)
            {
                return new ConnectionLogResult
                {
                    Canceled = true,
                };
            }

            var form = new ConnectionLogNoteViewController();

            // The note is prefilled from the log's Comment. The edited text is returned on OK.
            form.Message = connectionLog.Comment;

            return DialogHelper.RunSheetForController(form) switch
            {
                DialogResult.OK => new ConnectionLogResult
                {
                    Canceled = false,
                    Message = form.Message,
                },
                _ => new ConnectionLogResult
                {
                    Canceled = true,
                }
            };
        }

        public IConnectionLogResult ShowEditConnectionLogOpenConnectionComment(Business.Entities.ConnectionLogEntity connectionLog)
        {
            // A null log returns a canceled result without showing any view.
            if (connectionLog == null)
            {
                return new ConnectionLogResult
                {
                    Canceled = true,
                };
            }

            var form = new ConnectionLogOpenConnectionCommentViewController();

            form.ConnectionName = connectionLog.ConnectionName;
            // The stored Prompt is shown in the open-comment view. It stays editable here, and the
            // edited message is returned on OK.
            form.Message = connectionLog.Prompt;

            return DialogHelper.RunSheetForController(form) switch
            {
                DialogResult.OK => new ConnectionLogResult
                {
                    Canceled = false,
                    Message = form.Message,
                },
                _ => new ConnectionLogResult
                {
                    Canceled = true,
                }
            };
        }

        #endregion
    }
}
