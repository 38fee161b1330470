/*
 * Shows modal sheets for picking entries from credential vaults, for logins and for confirmations,
 * and turns each outcome into a small result object for the caller. Most methods follow one path:
 * build a view controller seeded with the inputs, run it through
 * DialogHelper.RunSheetForController, and then read the controller's properties only when the
 * returned DialogResult counts as acceptance. What counts as acceptance varies: most methods treat
 * anything other than OK as a cancel, while some treat only DialogResult.Cancel as one. Several
 * prompts run inside ThreadManager.Invoke or NSApplication's main-thread invoke and write into a
 * result object captured by the closure, which is returned afterwards. The SQLite prompts catch
 * exceptions, log them, and return null instead of a result.
 */
using System;
using AppKit;
using Core;
using Client;
using Foundation;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Newtonsoft.Json;
using Rebex;
using Daldevel.RemoteDesktopManager.Business.Entities;

using System.Collections;
using System.Runtime.InteropServices;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Rebex.Net;
using System.Runtime.InteropServices.ComTypes;
using Reader = Daldevel.RemoteDesktopManager.Business.SecretServerReader;
using Daldevel.Hub.Interoperability.Entries;

namespace Daldevel.RemoteDesktopManager.Services
{
	public partial class UIService : IUIService, IService
	{
		public string ShowSelectPasswordVaultManagerEntry()
		{
			SelectPasswordVaultManagerEntryViewController c = new SelectPasswordVaultManagerEntryViewController();
			// Returns the chosen entry's Uuid only on OK; any other dialog result, including
			// Cancel, gives null rather than an empty string.
			return (DialogHelper.RunSheetForController(c) == DialogResult.OK) ? c.Uuid : null;
		}

        public ISelectPleasantPasswordServerEntry ShowSelectPleasantPasswordServerEntry(CredentialsConnection connection)
		{
			SelectPleasantPasswordServerEntryViewController c = new SelectPleasantPasswordServerEntryViewController(connection);
			// Any result other than OK is reported as canceled, with ID and Name left unset.
			if (DialogHelper.RunSheetForController(c) != DialogResult.OK)
			{
				return new SelectPleasantPasswordServerEntry
				{
					Canceled = true

				};
			}
            return new SelectPleasantPasswordServerEntry
            {
                Canceled = false,
                ID = c.PleasantPasswordServerId,
                Name = c.PleasantPasswordServerName,
            };

		}

		public PMProToken ShowSelectPMProAccount()
		{
			SelectPMProAccountViewController c = new SelectPMProAccountViewController();
			// Null covers two cases: the sheet was not closed with OK, or it was but the
			// controller's PmProToken is null, because the ?. operator stops there.
			return (DialogHelper.RunSheetForController(c) != DialogResult.OK) ? null : c.PmProToken?.PmProToken;
		}

		public ISelectPMProEntry ShowSelectPMProEntry(CredentialsConnection connection)
		{
			SelectPMProEntryViewController c = new SelectPMProEntryViewController(connection);
			// On OK the four resource and account values are copied from the controller; otherwise
			// only Canceled is set.
			if (DialogHelper.RunSheetForController(c) != DialogResult.OK)
			{
				return new SelectPMProEntry
				{
					Canceled = true
				};
			}
			return new SelectPMProEntry
			{
				Canceled = false,
				ResourceName = c.ResourceName,
				ResourceID = c.ResourceID,
				AccountName = c.AccountName,
				AccountID = c.AccountID,
			};
		}

		public ReportDescriptor ShowSelectReport()
		{
            var c = new ReportListViewController();

            // CurrentReport is treated as a sequence, and only its first item is returned. If it
            // holds no items, FirstOrDefault gives null, so callers see null both for a cancel and
            // for an OK with nothing selected.
            return (DialogHelper.RunSheetForController(c) != DialogResult.OK) ? null : c.CurrentReport.FirstOrDefault();
		}

		public ISelectRepositoryResult ShowSelectRepository(IEnumerable<RepositoryEntity> repositories)
		{
            // The repositories are copied into an array once, so the sequence is enumerated a
            // single time. The first element becomes the initial selection, which means the caller
            // must pass at least one repository, or repos[0] throws IndexOutOfRangeException.
            var repos = repositories.ToArray();
            // The using block disposes the controller only after c.Current has been read into the
            // result.
            using (SelectRepositoryViewController c = new SelectRepositoryViewController(repos, repos[0]))
            {
                if (DialogHelper.RunSheetForController(c) != DialogResult.OK)
                {
                    return new SelectRepositoryResult
                    {
                        Canceled = true
                    };
                }
                return new SelectRepositoryResult
                {
                    Canceled = false,
                    Repository = c.Current
                };
            }
            
        }

        public ISelectRoboFormPasswordEntryResult ShowSelectRobotoRepository(string roboFormEmail, string password, string roboFormUsernameKey)
		{
			return new SelectRoboFormPasswordEntryResult()
			{
				Canceled = true
			};
		}

		public ScreenConnectConnection ShowSelectScreenConnectSession(ScreenConnectServer screenConnectServer, IEnumerable<ScreenConnectSession> sessions)
		{
			SelectScreenConnectSessionViewController c = new SelectScreenConnectSessionViewController(screenConnectServer, sessions);
			// Only an explicit Cancel returns null. Any other dialog result returns
			// CurrentConnection, which may itself be null if nothing was picked.
			if (DialogHelper.RunSheetForController(c) == DialogResult.Cancel)
			{
				return null;
			}
			return c.CurrentConnection;
		}

		public int ShowSelectScreenDisplay(Core.DataTable dataTable)
		{
			// These four bindings map DataTable columns to list columns, using the ColumnConstant
			// names for both the column name and the data property, so the caller's table must
			// carry columns with those names.
			ColumnBinding[] columns = new ColumnBinding[]
			{
				new ColumnBinding
				{
					Name = ColumnConstant.DisplayNo.ToString(),
					HeaderText = UIResources.gbDisplayNo,
					DataPropertyName = ColumnConstant.DisplayNo.ToString(),
					Width = 150f
				},
				new ColumnBinding
				{
					Name = ColumnConstant.IsPrimary.ToString(),
					HeaderText = UIResources.gbIsPrimary,
					DataPropertyName = ColumnConstant.IsPrimary.ToString(),
					Width = 150f
				},
				new ColumnBinding
				{
					Name = ColumnConstant.Height.ToString(),
					HeaderText = UIResources.gbHeight,
					DataPropertyName = ColumnConstant.Height.ToString(),
					Width = 150f
				},
				new ColumnBinding
				{
					Name = ColumnConstant.Width.ToString(),
					HeaderText = UIResources.gbWidth,
					DataPropertyName = ColumnConstant.Width.ToString(),
					Width = 150f
				}
			};
			SelectScreenDisplayViewController c = new SelectScreenDisplayViewController(dataTable, columns, false);
			// Returns -1 both when the sheet is not closed with OK and when no row is current, so
			// -1 means no display was chosen.
			if (DialogHelper.RunSheetForController(c) != DialogResult.OK)
			{
				return -1;
			}
			Core.DataRow row = c.ListModel.CurrentRow;
			if (row == null)
			{
				return -1;
			}
			// DisplayNo is one-based in the table and is converted to a zero-based index. For
			// example, a row with DisplayNo "2" gives 2 - 1 = 1. The value goes through ToString
			// and Convert.ToInt32, so a non-numeric cell would throw FormatException.
			return Convert.ToInt32(row[ColumnConstant.DisplayNo.ToString()].ToString()) - 1;
		}

		public SecretServerEntry ShowSelectSecretServerEntry(CredentialsConnection credential, Reader reader)
		{
			// A reader passed in by the caller is reused; otherwise one is built from the
			// credential. If its proxy is not connected, null is returned before any sheet is
			// shown.
			Reader secretServerReader = reader ?? new SecretServerReader(credential);
			if (!secretServerReader.Proxy.IsConnected)
				return null;
			SelectSecretServerEntryViewController selectSecretServerEntryViewController = new SelectSecretServerEntryViewController(credential, secretServerReader);
			// Null comes back for a non-OK result and also for an OK with no selected entry.
			return DialogHelper.RunSheetForController(selectSecretServerEntryViewController) != DialogResult.OK || selectSecretServerEntryViewController.SelectedSecretServerEntry == null ? null : selectSecretServerEntryViewController.SelectedSecretServerEntry;
		}

		public ISelectStickyPasswordEntryResult ShowSelectStickyPasswordEntry(string username, string password, IEnumerable<Account> accountList, string accountName)
		{
            return null;
            
		}

		public ISelectTemplateResult ShowSelectTemplate(Connection[] templates, bool addBlankTemplateButton = false, bool multiSelect = false)
		{
			// When templates is null, every template from Kernel.TemplateService is listed;
			// otherwise only the given array is.
			Core.DataTable templateListDataTable = templates == null ? UIHelper.GetTemplatesDataTable(Kernel.TemplateService.Templates.ToArray()) : UIHelper.GetTemplatesDataTable(templates.ToArray());

            var columns = new ColumnBinding[]
            {
                new ImageColumnBinding
                {
                    DataPropertyName = ColumnConstant.Type.ToString(),
                    HeaderText = UIResources.gbType,
                    Name = "Type",
                    Width = 50f
                },
                new ColumnBinding
                {
                    DataPropertyName = ColumnConstant.Name.ToString(),
                    HeaderText = UIResources.gbName,
                    Name = "Name",
                    Width = 450f
                },
                new ColumnBinding
                {
                    DataPropertyName = ColumnConstant.Source.ToString(),
                    HeaderText = UIResources.gbSource,
                    Name = "Source",
                    Width = 127f
                }
            };
            var selector = new SelectFromListViewController(templateListDataTable, columns, multiSelect);

			// The optional blank-template button clears the list selection, sets the dialog result
			// to Retry and then closes the sheet through the cancel path. Because the selection is
			// cleared, a Retry result leaves CurrentRow null, so TemplateId below comes out null.
			if (addBlankTemplateButton)
                selector.AddAdditionalButton(UIResources.butBlankTemplate, (source, e) =>
				{
					selector.ListModel.CancelSelection();
					selector.DialogResult = DialogResult.Retry;
					(selector as AppKit.INSWindowController)?.AsCancelButtonController().CancelOperation(source);
				});
			selector.Width = 695f;
			DialogResult dialogResult = DialogHelper.RunSheetForController(selector);

            return new SelectTemplateResult
            {
                Result = dialogResult,
                TemplateId = (dialogResult != DialogResult.Cancel && selector.ListModel.CurrentRow != null) ? selector.ListModel.CurrentRow[ColumnConstant.Id.ToString()].ToString() : null,
                TemplateIds = new Func<Guid[]>(() => 
                {
                    var result = new List<Guid>();
                    if(multiSelect)
                    {
                        var selectedRows = selector.ListModel.RowsReadOnly.ToArray();
                        // Each selection index points into the RowsReadOnly snapshot, and each Id
                        // cell is parsed as a Guid. For example, selection indexes {0, 2} produce
                        // the Guids from rows 0 and 2 in that order.
                        for (var i = 0; i <= (int)selector.ListModel.SelectionIndexes.Count - 1; i++)
                        {
                            result.Add(new Guid(selectedRows[selector.ListModel.SelectionIndexes.ElementAt(i)][ColumnConstant.Id.ToString()].ToString()));
                        }
                    }
                    return result.ToArray();
                }).Invoke(),
            };
		}

		public ISelectTrueKeyEntryResult ShowSelectTrueKeyEntry(CredentialsConnection credentialsConnection)
		{
			SelectTrueKeyAccountViewController viewController = null;
			// NSObject.InvokeOnMainThread runs synchronously, so viewController is assigned before
			// RunSheetForController uses it on the next statement.
			NSApplication.SharedApplication.InvokeOnMainThread(() =>
			{
				viewController = new SelectTrueKeyAccountViewController
				{
					CredentialsConnection = credentialsConnection
				};
                viewController.ServerURL = "";
            });
			// A cancel is reported both for a non-OK result and for an OK with no selected
			// account.
			if (DialogHelper.RunSheetForController(viewController) != DialogResult.OK || viewController.SelectedAccount == null)
			{
				return new SelectTrueKeyEntryResult
				{
					Canceled = true
				};
			}

			return new SelectTrueKeyEntryResult
			{
				Canceled = false,
				SelectedAccount = viewController.SelectedAccount,
			};
		}

		public ISelectedZohoVaultEntry ShowSelectZohoVaulEntry(string userName, string password, string passphrase)
		{
			SelectZohoVaultEntryViewController dialog = new SelectZohoVaultEntryViewController(userName, password, passphrase);
			// Only on OK is the current account copied; any other result yields Canceled with no
			// account.
			if (DialogHelper.RunSheetForController(dialog) != DialogResult.OK)
			{
				return new SelectedZohoVaultEntry
				{
					Canceled = true
				};
			}
			return new SelectedZohoVaultEntry
			{
				Canceled = false,
				Account = dialog.CurrentAccount
			};
		}

		public ISelectKeeperEntry ShowSelectKeeperEntry(string userName, string password)
		{
			SelectKeeperCredentialsViewController dialog = new SelectKeeperCredentialsViewController(userName, password);
            // Any result other than OK is a cancel; on OK the Keeper record credentials are copied
            // into SelectedEntry.
            if (DialogHelper.RunSheetForController(dialog) != DialogResult.OK)
                return new SelectKeeperEntry
                {
                    Canceled = true
                };
            return new SelectKeeperEntry
            {
                Canceled = false,
                SelectedEntry = dialog.KeeperRecordCredentials
            };
		}

		public ISelectDaldevelHubEntry ShowSelectDaldevelHubEntry(HubVault hubVault)
		{
			using (SelectDaldevelHubEntryViewController dialog = new SelectDaldevelHubEntryViewController(hubVault))
			{
				// The whole result is built inside the using block, so SelectedHubEntry is read
				// before the controller is disposed.
				return DialogHelper.RunSheetForController(dialog) != DialogResult.OK ? new SelectDaldevelHubEntry { Canceled = true } : new SelectDaldevelHubEntry { Canceled = false, SelectedEntry = dialog.SelectedHubEntry };
			}
		}

		public ISharePasswordResult ShowSharePasswordPrompt()
		{
			PromptSharePasswordViewController c = new PromptSharePasswordViewController();
			// The passphrase is copied only on OK; any other result gives a canceled result with
			// no passphrase.
			return DialogHelper.RunSheetForController(c) == DialogResult.OK ? (ISharePasswordResult)new SharePasswordResult
			{
				Canceled = false,
				Passphrase = c.Passphrase
			} : new SharePasswordResult
			{
				Canceled = true
			};
		}

        public void ShowSilentErrorMessage(string message)
        {
            // The message goes through ThreadManager.Invoke and is shown as a timed message with
            // an OK button and no icon.
            ThreadManager.Invoke(() =>
            {
                DialogHelper.ShowMessageTimer(message, MessageBoxButtons.OK, MessageBoxIcon.None);
                
            }, false);
        }

		public ISkipStopReplaceResult ShowSkipStopReplace(string name, bool showApplyToAll)
		{
			SkipStopReplaceViewController stopReplaceViewController = new SkipStopReplaceViewController(name, showApplyToAll);
			// The returned action and apply-to-all flag are read from the controller whatever the
			// dialog result was, so the controller's Action alone tells the caller what was
			// chosen.
			DialogResult dialogResult = DialogHelper.RunSheetForController(stopReplaceViewController);
			return new SkipStopReplaceResult()
			{
				Action = stopReplaceViewController.Action,
				ApplyToAll = stopReplaceViewController.ApplyToAll
			};
		}

		public ISQLiteLoginResult ShowSQLiteChangePassword(bool hideNoPassword = false)
		{
			try
			{
				SQLiteChangePasswordViewController sqLiteChangePasswordViewController = new SQLiteChangePasswordViewController(hideNoPassword);
				// Only an explicit Cancel counts as canceled here; any other result returns the
				// entered password.
				if (DialogHelper.RunSheetForController(sqLiteChangePasswordViewController) == DialogResult.Cancel)
					return new SQLiteLoginResult()
					{
						Cancel = true
					};
				return new SQLiteLoginResult()
				{
					Cancel = false,
					Password = sqLiteChangePasswordViewController.Password
				};
			}
			catch (Exception ex)
			{
				Kernel.LogService.LogError(ex);
				return null;
			}
		}

		public ISQLiteLoginResult ShowSQLiteLogin()
		{
			try
			{
				// The result starts out canceled. The delegate then overwrites Cancel and, when
				// the sheet is not canceled, sets Password; the same object is returned after
				// Invoke.
				SQLiteLoginResult sqLiteLoginResult = new SQLiteLoginResult()
				{
					Cancel = true
				};
                ThreadManager.Invoke(() =>
                {
                    DialogResult result;
                    // The controller is disposed when the using block ends, so Password is copied
                    // out before that happens. On a cancel it returns early and Password stays
                    // unset.
                    using (SQLiteLoginViewController sqLiteLoginViewController = new SQLiteLoginViewController(false))
                    {
                        result = DialogHelper.RunSheetForController(sqLiteLoginViewController);
                        sqLiteLoginResult.Cancel = result == DialogResult.Cancel;
                        if (sqLiteLoginResult.Cancel)
                            return;
                        sqLiteLoginResult.Password = sqLiteLoginViewController.Password;
                    }
                }, false);

				return sqLiteLoginResult;
			}
			catch (Exception ex)
			{
				Kernel.LogService.LogError(ex);
				return null;
			}
		}

		public ISQLServerLoginResult ShowSQLServerLogin(string userName, bool userNameEditable, string database, string domain, bool integratedSecurity, bool isOfflinePrompt = false, bool isUnlockMode = false, bool RememberCredentialsVisible = true)
		{
			// As with the SQLite login, the result starts out canceled and is filled in by the
			// delegate passed to ThreadManager.Invoke.
			SQLServerLoginResult sqlServerLoginResult = new SQLServerLoginResult()
			{
				Cancel = true
			};
			ThreadManager.Invoke(() =>
            {
                // The controller is seeded with the caller's user name, whether it can be edited,
                // the database, the domain, the integrated-security choice and the offline-prompt
                // flag.
                using (SQLServerLoginViewController sqlServerLoginViewController = new SQLServerLoginViewController(false)
                {
                    UserNameText = userName,
                    UserNameEditable = userNameEditable,
                    Database = database,
                    Domain = domain,
                    IntegratedSecurity = integratedSecurity,
                    IsOfflinePrompt = isOfflinePrompt
                })
                {
                    // Only an explicit Cancel stops the copy. Any other result copies six fields
                    // from the controller, so the user's edits to the database and domain replace
                    // the values passed in.
                    sqlServerLoginResult.Cancel = DialogHelper.RunSheetForController(sqlServerLoginViewController) == DialogResult.Cancel;
                    if (sqlServerLoginResult.Cancel)
                        return;
                    sqlServerLoginResult.IntegratedSecurity = sqlServerLoginViewController.IntegratedSecurity;
                    sqlServerLoginResult.UserName = sqlServerLoginViewController.UserName;
                    sqlServerLoginResult.Password = sqlServerLoginViewController.Password;
                    sqlServerLoginResult.RememberCredentials = sqlServerLoginViewController.RememberCredentials;
                    sqlServerLoginResult.Database = sqlServerLoginViewController.Database;
                    sqlServerLoginResult.Domain = sqlServerLoginViewController.Domain;
                }
            }, false);
			return sqlServerLoginResult;
		}

		public ISSHLoginResult ShowSshLogin(string userName)
		{
			SshLoginViewController loginViewController = new SshLoginViewController();
			loginViewController.UserName = userName;
			// Only Cancel counts as canceled; any other result returns the user name and password
			// from the controller, which may differ from the name passed in.
			if (DialogHelper.RunSheetForController(loginViewController) == DialogResult.Cancel)
			{
				return new SSHLoginResult
				{
					Cancel = true
				};
			}
			return new SSHLoginResult()
			{
				UserName = loginViewController.UserName,
				Password = loginViewController.Password,
				Cancel = false
			};
		}

		public int ShowSSHServerAuthenticationDialog(int code, string fingerprint)
		{
			return 4;
		}

		public IStickyPasswordLoginResult ShowStickyPasswordLogin()
		{
			return null;

		}

		public bool ShowSyncOfflineChanges(List<OfflineChange> changes, bool showGoOffline)
		{
			// Returns true only when the sheet closes with OK. ShowGoOffline is set on the
			// controller before the sheet runs.
			return DialogHelper.RunSheetForController(new SyncOfflineChangesViewController(changes)
			{
				ShowGoOffline = showGoOffline
			}) == DialogResult.OK;
		}

		public ISystemMessageResult ShowSystemMessage(string message)
		{
			SystemMessageViewController viewController = new SystemMessageViewController();
            viewController.Message = message;
			DialogResult dialogResult = DialogHelper.RunSheetForController(viewController);
			// Only the don't-show-again flag is returned; the dialog result itself is not passed
			// on.
			return new SystemMessageResult
			{
                DontShowMessageAgain = viewController.DontShowMessageAgain
			};
		}

		public ITeamPassCredentialSelectionResult ShowTeamPassCredentialsSelection(string host, string apikey, string username, bool usePersonal)
		{
			SelectTeamPassEntryViewController dialog = new SelectTeamPassEntryViewController(host, apikey, username);

			// The host and API key are passed both to the constructor and to SetupTeamPass before
			// the sheet runs.
			dialog.SetupTeamPass(host, apikey);

			if (DialogHelper.RunSheetForController(dialog) == DialogResult.OK)
			{
				// Only a leaf node yields credentials. Its ID is used to fetch the item, which
				// supplies the login and password, while the account name and ID come from the
				// selected node.
				if (dialog.SelectedCredential.Leaf)
				{
					TeamPassManagement.TeamPassItem _item = dialog.SelectedCredentialItem(dialog.SelectedCredential.ID);

					return new TeamPassCredentialSelectionResult
					{
						Cancel = false,
						AccountName = dialog.SelectedCredential.Name,
						AccountID = dialog.SelectedCredential.ID,
						Login = _item.Login,
						Password = _item.Password
					};
				}
			}
			// A non-OK result and an OK on a non-leaf node both end here, as canceled with empty
			// account name and ID rather than null.
			return new TeamPassCredentialSelectionResult
			{
				Cancel = true,
				AccountName = string.Empty,
				AccountID = string.Empty
			};

		}

		public string ShowTextFieldDialog(string title, string defaultValue = null, IWindow window = null)
		{
			// The call is passed through to ClientUIHelper, with the optional window forwarded as
			// the fourth argument.
			return ClientUIHelper.ShowTextFieldDialog(title, defaultValue, null, window);
		}

		public string ShowTextFieldSheetAlert(string title, string message, Func<string, bool> predicate, string initialText, bool secure = false)
		{
			return string.Empty;
		}

		public bool ShowTimedMessage(string message, int seconds)
		{
			// The return value comes straight from ClientUIHelper.ShowTimedMessage, with the
			// duration given in seconds.
			return ClientUIHelper.ShowTimedMessage(message, seconds);
		}
    
		public void ShowTrueKeyUI(CredentialsConnection credentialsConnection, Action<IOpenTrueKeyResult> done)
		{
            // This is the callback form of the TrueKey picker. The controller is built on the main
            // thread, and the sheet is then run through ThreadManager.InvokeAsync, so this method
            // returns before the user answers.
            NSApplication.SharedApplication.InvokeOnMainThread(() => 
            {
                SelectTrueKeyAccountViewController viewController = new SelectTrueKeyAccountViewController
                {
                    CredentialsConnection = credentialsConnection
                };
                ThreadManager.InvokeAsync(() =>
                {
                    // The done callback is called once on each path. It reports a cancel for a
                    // non-OK result or a missing account; otherwise it receives the selected
                    // account's name and password.
                    if(DialogHelper.RunSheetForController(viewController) != DialogResult.OK || viewController.SelectedAccount == null)
                    {
                        done(new OpenTrueKeyResult { Canceled = true });
                        return;
                    }
                    done(new OpenTrueKeyResult
                    {
                        Canceled = false,
                        Username = viewController.SelectedAccount.AccountName,
                        Password = viewController.SelectedAccount.Password,
                    });
                });
            });
		}

        public DialogResult ShowUnableToConnectToDataSource(
            BaseConnectionDataSource connectionDataSource,
            string message, 
            bool offlineModeAvailable = true)
        {
            // This overload hides the details area and passes the message through unchanged. It
            // returns the sheet's raw DialogResult.
            return DialogHelper.RunSheetForController(new ConnectionErrorViewController()
            {
                ConnectionDataSource = connectionDataSource,
                Message = message,
                CanShowDetails = false,
                OfflineModeAvailable = offlineModeAvailable
            });
        }

        public DialogResult ShowUnableToConnectToDataSource(
            BaseConnectionDataSource connectionDataSource, 
            Exception ex, 
            string message, bool offlineModeAvailable = true, bool largeMode = false)
        {
            var updateAvailableViewController = new ConnectionErrorViewController
            {
                ConnectionDataSource = connectionDataSource,
                Message = !string.IsNullOrEmpty(message) ? message : connectionDataSource.GetConnectionErrorMessage(ex, false),
                Exception = ex,
                Details = ex.ToString(),
                OfflineModeAvailable = offlineModeAvailable
            };
            var result = DialogHelper.RunSheetForController(updateAvailableViewController);

            // A Cancel from the sheet is reported to the caller as Yes, so this overload never
            // returns Cancel; every other result is passed through.
            if (result == DialogResult.Cancel)
                return DialogResult.Yes;
            return result;

        }

        public IUserLoginResult ShowUserLogin(string userName, string domain, string password)
		{
			UserLoginViewController viewController = new UserLoginViewController()
			{
				UserName = userName,
				Domain = domain,
				Password = password
			};
			// The controller is prefilled with the given user name, domain and password. On OK the
			// values are read back, so any edits the user made replace the inputs.
			if (DialogHelper.RunSheetForController(viewController) != DialogResult.OK)
			{
				return new UserLoginResult
				{
					Cancel = true
				};
			}
			return new UserLoginResult
			{
				Cancel = false,
				UserName = viewController.UserName,
				Domain = viewController.Domain,
				Password = viewController.Password
			};
		}

		public IUserLoginResult ShowUserLogin(string password)
		{
			UserLoginPasswordOnlyViewController onlyViewController = new UserLoginPasswordOnlyViewController()
			{
				Password = password
			};
			// This password-only variant sets only Password in the result; UserName and Domain
			// stay unset.
			if (DialogHelper.RunSheetForController(onlyViewController) != DialogResult.OK)
			{
				return new UserLoginResult
				{
					Cancel = true

				};
			}
			return new UserLoginResult()
			{
				Cancel = false,
				Password = onlyViewController.Password
			};
		}

		public void ShowValidationMessage(string message)
		{
			ClientUIHelper.ShowValidationMessage(message);
		}


		public IUserLoginResult ShowVNCLogin(string host, bool allowSetUser, string user = null, bool isARD = false)
		{
			VNCLoginViewController viewController = new VNCLoginViewController(allowSetUser, isARD)
			{
				Host = host,
				User = user
			};

			// On OK the controller's User is returned as UserName, along with Domain and Password.
			// Any other result is a cancel.
			if (DialogHelper.RunSheetForController(viewController) == DialogResult.OK)
			{
				return new UserLoginResult
				{
					Cancel = false,
					Domain = viewController.Domain,
					Password = viewController.Password,
					UserName = viewController.User
				};
			}
			return new UserLoginResult
			{
				Cancel = true

			};
		}

		public DialogResult ShowVPNAutocloseConfirmation(Connection connection)
		{
			// The result starts as OK and is replaced by the confirmation dialog's answer inside
			// the delegate passed to ThreadManager.Invoke.
			DialogResult result = DialogResult.OK;
			ThreadManager.Invoke(() =>
            {
                // The message embeds the connection's Name, so connection must not be null.
                result = DialogHelper.ShowConfirmMessage("Are you sure you want to close this VPN connection " + connection.Name + "?" + Environment.NewLine + "Warning: Connections using this tunnel might not be accessible anymore.");
            }, false);
			return result;
		}
    }

}
