/*
 * Each public method here opens one dialog: it builds a view controller, fills in defaults, shows
 * it as a sheet through DialogHelper.RunSheetForController, and turns the outcome into a value for
 * the caller. Most methods check the result against DialogResult.OK and copy the controller's
 * properties into a result object. A cancel is reported in different ways depending on the method:
 * a Canceled flag, null, -1, string.Empty, a callback, or a UserCancelConnectionException. Several
 * refactoring dialogs also write the user's checkbox choices to OptionManager.OptionExtension, and
 * only when OK was pressed. The string overload of ShowSelectCredentialsFromList gathers
 * candidates and then calls the array overload, which shows the picker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AppKit;
using Core;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Services
{
	public partial class UIService : IUIService, IService
	{
			/// <summary>
			/// Opens the convert-to-web wizard with a resource title and connectionName filled in.
			/// Any result other than OK returns only Canceled=true; OK returns the name, possibly
			/// edited, and the group choice.
			/// </summary>
			public IRefactoringConvertToResult ShowRefactoringConvertToWebEntry(string connectionName)
			{
				RefactoringConvertEntryViewController refactoringConvertEntryViewController;
				refactoringConvertEntryViewController = new RefactoringConvertEntryViewController();
				refactoringConvertEntryViewController.Title = UIResources.FrmRefactoringConvertEntry_WizardTitle_Web;
				// The group checkbox starts checked on every call, whatever choice was stored on
				// an earlier run.
				refactoringConvertEntryViewController.KeepInTheSameGroup = true;
				refactoringConvertEntryViewController.EntryName = connectionName;
				if (DialogHelper.RunSheetForController(refactoringConvertEntryViewController) != DialogResult.OK)
				{
					return new RefactoringConvertToResult()
					{
						Canceled = true
					};
				}
				// This is stored only on the OK path, so dismissing the sheet leaves the saved
				// choice unchanged.
				OptionManager.OptionExtension.RefactoringConvertEntryKeepGroupFolder = refactoringConvertEntryViewController.KeepInTheSameGroup;
				return new RefactoringConvertToResult()
				{
					Canceled = false,
					EntryName = refactoringConvertEntryViewController.EntryName,
					KeepInTheSameGroup = refactoringConvertEntryViewController.KeepInTheSameGroup
				};
			}

			/// <summary>
			/// Lets the user pick a template and choose which fields to keep. On OK the choices are
			/// both stored and returned; on cancel only Canceled is set and every other field keeps
			/// its default.
			/// </summary>
			public IConvertWithTemplateResult ShowRefactoringConvertWithTemplate()
			{
				RefactoringSelectTemplateViewController refactoringSelectTemplateViewController;
				refactoringSelectTemplateViewController = new RefactoringSelectTemplateViewController();
				if (DialogHelper.RunSheetForController(refactoringSelectTemplateViewController) != DialogResult.OK)
				{
					return new ConvertWithTemplateResult()
					{
						Canceled = true
					};
				}
				// Nine checkbox values are copied into OptionExtension before the result is built.
				// Option names do not all mirror controller names (KeepCredentials goes to
				// RefactoringApplyTemplateCredentials, KeepGroup to
				// RefactoringApplyTemplateGroupFolder), so match them by hand when adding a field.
				// TemplateID is returned but never stored.
				OptionManager.OptionExtension.RefactoringApplyTemplateAddTemplateSubConnections = refactoringSelectTemplateViewController.AddTemplateSubConnections;
				OptionManager.OptionExtension.RefactoringApplyTemplateClearSubConnections = refactoringSelectTemplateViewController.ClearCurrentSubConnections;
				OptionManager.OptionExtension.RefactoringApplyTemplateCredentials = refactoringSelectTemplateViewController.KeepCredentials;
				OptionManager.OptionExtension.RefactoringApplyTemplateDescription = refactoringSelectTemplateViewController.KeepDescription;
				OptionManager.OptionExtension.RefactoringApplyTemplateGroupFolder = refactoringSelectTemplateViewController.KeepGroup;
				OptionManager.OptionExtension.RefactoringApplyTemplateHost = refactoringSelectTemplateViewController.KeepHost;
				OptionManager.OptionExtension.RefactoringApplyTemplateInformation = refactoringSelectTemplateViewController.KeepInformation;
				OptionManager.OptionExtension.RefactoringApplyTemplateVPN = refactoringSelectTemplateViewController.KeepVPN;
				OptionManager.OptionExtension.RefactoringApplyTemplateCustomImage = refactoringSelectTemplateViewController.KeepCustomImage;
				return new ConvertWithTemplateResult()
				{
					Canceled = false,
					TemplateID = refactoringSelectTemplateViewController.TemplateID,
					AddTemplateSubConnections = refactoringSelectTemplateViewController.AddTemplateSubConnections,
					ClearCurrentSubConnections = refactoringSelectTemplateViewController.ClearCurrentSubConnections,
					KeepHost = refactoringSelectTemplateViewController.KeepHost,
					KeepCredentials = refactoringSelectTemplateViewController.KeepCredentials,
					KeepDescription = refactoringSelectTemplateViewController.KeepDescription,
					KeepGroup = refactoringSelectTemplateViewController.KeepGroup,
					KeepVPN = refactoringSelectTemplateViewController.KeepVPN,
					KeepInformation = refactoringSelectTemplateViewController.KeepInformation,
					KeepCustomImage = refactoringSelectTemplateViewController.KeepCustomImage
				};
			}

			/// <summary>
			/// Follows the same sheet-and-map pattern as the template picker, but nothing is
			/// persisted. The caller gets the type descriptor and detail ID only when the result is
			/// OK.
			/// </summary>
			public IConvertWithTypeResult ShowRefactoringConvertWithType()
			{
				RefactoringSelectTypeViewController refactoringSelectTypeViewController;
				refactoringSelectTypeViewController = new RefactoringSelectTypeViewController();
				if (DialogHelper.RunSheetForController(refactoringSelectTypeViewController) != DialogResult.OK)
				{
					return new ConvertWithTypeResult()
					{
						Canceled = true
					};
				}
				return new ConvertWithTypeResult()
				{
					Canceled = false,
					SelectedTypeDescriptor = refactoringSelectTypeViewController.SelectedConnectionTypeDescriptor,
					SelectedDetailID = refactoringSelectTypeViewController.SelectedDetailID
				};
			}

			/// <summary>
			/// Unlike most methods here, a cancel returns null rather than a result object with
			/// Canceled set, so callers must test for null.
			/// </summary>
			public IExtractCredentialResult ShowRefactoringExtractCredentialEntry(Connection connection)
			{
				RefactoringExtractCredentialEntryViewController refactoringExtractCredentialEntryViewController;
				refactoringExtractCredentialEntryViewController = new RefactoringExtractCredentialEntryViewController();
				// The suggested name is the connection name, an underscore, then a resource
				// string; a connection named "Web01" opens with "Web01_" followed by that text.
				// connection is dereferenced here, before the sheet, so a null argument throws
				// NullReferenceException.
				refactoringExtractCredentialEntryViewController.NewCedentialEntryName = (new StringBuilder()).Append(connection.Name).Append("_").Append(UIResources.org_role_Credential).ToString();
				// The same-group checkbox is seeded from the general LoadCredentialsInSessions
				// option, not from the RefactoringExtractCredentialInSameGroup value written
				// below.
				refactoringExtractCredentialEntryViewController.CreateCredentialInSameGroup = OptionManager.Options.LoadCredentialsInSessions;
				if (DialogHelper.RunSheetForController(refactoringExtractCredentialEntryViewController) != DialogResult.OK)
				{
					return null;
				}
				// Both checkbox values are remembered only after OK; the entry name is returned
				// but not stored.
				OptionManager.OptionExtension.RefactoringExtractCredentialInSameGroup = refactoringExtractCredentialEntryViewController.CreateCredentialInSameGroup;
				OptionManager.OptionExtension.RefactoringExtractCredentialShowMatchingSessions = refactoringExtractCredentialEntryViewController.ApplyToAllMatchingSession;
				return new ExtractCredentialResult()
				{
					NewCredentialEntryName = refactoringExtractCredentialEntryViewController.NewCedentialEntryName,
					ApplyToAllMatchingSession = refactoringExtractCredentialEntryViewController.ApplyToAllMatchingSession,
					CreateCredentialInSameGroup = refactoringExtractCredentialEntryViewController.CreateCredentialInSameGroup
				};
			}

			/// <summary>
			/// Shows the given connections with checkboxes under a resource title. It returns null
			/// when the sheet was not confirmed; on OK it returns the controller's
			/// CheckedConnections as is.
			/// </summary>
			public Connection[] ShowRefactoringMatchingEntryList(Connection[] matchingConnections)
			{
				SelectConnectionsWithCheckBoxViewController selectConnectionsWithCheckBoxViewController;
				selectConnectionsWithCheckBoxViewController = new SelectConnectionsWithCheckBoxViewController(matchingConnections);
				selectConnectionsWithCheckBoxViewController.Title = UIResources.lblMatchingEntrieslist;
				if (DialogHelper.RunSheetForController(selectConnectionsWithCheckBoxViewController) != DialogResult.OK)
				{
					return null;
				}
				return selectConnectionsWithCheckBoxViewController.CheckedConnections;
			}

			/// <summary>
			/// The default name follows the same scheme as credential extraction: connection name,
			/// underscore, resource text. Returns the edited name on OK and null otherwise, and
			/// throws before showing anything if connection is null.
			/// </summary>
			public string ShowRefactoringNewVPNEntry(Connection connection)
			{
				RefactoringNewVPNEntryViewController refactoringNewVPNEntryViewController;
				refactoringNewVPNEntryViewController = new RefactoringNewVPNEntryViewController();
				refactoringNewVPNEntryViewController.NewVPNEntryName = (new StringBuilder()).Append(connection.Name).Append("_").Append(UIResources.gw_vpn_Tunnel).ToString();
				if (DialogHelper.RunSheetForController(refactoringNewVPNEntryViewController) != DialogResult.OK)
				{
					return null;
				}
				return refactoringNewVPNEntryViewController.NewVPNEntryName;
			}

			/// <summary>
			/// The candidate parents go to the controller's constructor. On OK, CurrentConnection
			/// becomes NewParent, together with the VPN and credential inheritance flags.
			/// </summary>
			public IRefactoringSelectParentResult ShowRefactoringSelectConnectionForParent(Connection[] availableParents)
			{
				RefactoringSelectConnectionForParentViewController refactoringSelectConnectionForParentViewController;
				refactoringSelectConnectionForParentViewController = new RefactoringSelectConnectionForParentViewController(availableParents);
				if (DialogHelper.RunSheetForController(refactoringSelectConnectionForParentViewController) != DialogResult.OK)
				{
					return new RefactoringSelectParentResult()
					{
						Canceled = true
					};
				}
				return new RefactoringSelectParentResult()
				{
					Canceled = false,
					NewParent = refactoringSelectConnectionForParentViewController.CurrentConnection,
					UseInheritedVPN = refactoringSelectConnectionForParentViewController.UseInheritedVPN,
					UseParentCredentials = refactoringSelectConnectionForParentViewController.UseParentCredentials
				};
			}

			/// <summary>
			/// Returns whether the sheet ended with OK and reports the controller's HasChanged
			/// through hasChanges.
			/// </summary>
			public bool ShowRegistrationOption(out bool hasChanges)
			{
				RegistrationOptionViewController registrationOptionViewController;
				registrationOptionViewController = new RegistrationOptionViewController();
				var dialogResult = DialogHelper.RunSheetForController(registrationOptionViewController);
				// This is read before the result is tested, so hasChanges reflects edits even when
				// the sheet was cancelled; an out parameter has to be assigned on every path
				// anyway.
				hasChanges = registrationOptionViewController.HasChanged;
				return dialogResult == DialogResult.OK;
			}

			public void ShowRequiredInstall(string message, string url, IImage image)
			{
			}

			/// <summary>
			/// Tests for OK first, the reverse of most methods here. Both branches still return a
			/// result object, and Password is filled only when Canceled is false.
			/// </summary>
			public IResetPasswordResult ShowResetPassword()
			{
				ResetPasswordViewController resetPasswordViewController;
				resetPasswordViewController = new ResetPasswordViewController();
				if (DialogHelper.RunSheetForController(resetPasswordViewController) == DialogResult.OK)
				{
					return new ResetPasswordResult()
					{
						Canceled = false,
						Password = resetPasswordViewController.Password
					};
				}
				return new ResetPasswordResult()
				{
					Canceled = true
				};
			}

			/// <summary>
			/// Both overloads pass straight through to MessageHelper; the second also forwards
			/// defaultRetryButton.
			/// </summary>
			public bool ShowRetryMessage(string message)
			{
				return MessageHelper.ShowRetryMessage(message);
			}

			public bool ShowRetryMessage(string message, bool defaultRetryButton)
			{
				return MessageHelper.ShowRetryMessage(message, defaultRetryButton);
			}

			/// <summary>
			/// Returns the typed password on OK and null otherwise, so a cancel can be told apart
			/// from any string the controller returns, including an empty one.
			/// </summary>
			public string ShowRoyalTSPasswordDialog()
			{
				RoyalTSImportPasswordViewController royalTSImportPasswordViewController;
				royalTSImportPasswordViewController = new RoyalTSImportPasswordViewController();
				if (DialogHelper.RunSheetForController(royalTSImportPasswordViewController) != DialogResult.OK)
				{
					return null;
				}
				return royalTSImportPasswordViewController.Password;
			}

			/// <summary>
			/// The sheet opens filled in with the supplied email and password. On OK the possibly
			/// edited values come back; the cancel result carries neither.
			/// </summary>
			public IS3LoginResult ShowS3Login(string email, string password)
			{
				S3LoginViewController s3LoginViewController;
				s3LoginViewController = new S3LoginViewController()
				{
					Email = email,
					Password = password
				};
				if (DialogHelper.RunSheetForController(s3LoginViewController) == DialogResult.OK)
				{
					return new S3LoginResult()
					{
						Email = s3LoginViewController.Email,
						Password = s3LoginViewController.Password,
						Canceled = false
					};
				}
				return new S3LoginResult()
				{
					Canceled = true
				};
			}

			/// <summary>
			/// Forwards to DialogHelper.ShowSavePanel with a null last argument. The chosen path
			/// reaches the caller only through fileSelected, and asynchronous defaults to true.
			/// </summary>
			public void ShowSavePanel(string[] extensions, string defaultFileName, bool allowOtherExtensions, bool canCreateDirectories, Action<string> fileSelected, bool asynchronous = true)
			{
				DialogHelper.ShowSavePanel(extensions, defaultFileName, allowOtherExtensions, canCreateDirectories, fileSelected, asynchronous, null);
			}

			/// <summary>
			/// Passes the exception to MessageHelper and returns whatever button result it reports.
			/// </summary>
			public DialogResult ShowSchemaError(Exception ex)
			{
				return MessageHelper.ShowSchemaError(ex);
			}

			/// <summary>
			/// oneTimePasswordOnly goes to the controller's constructor. On OK the login name,
			/// password and one-time password are returned; a cancel returns only Canceled=true.
			/// </summary>
			public IScreenConnectLoginResult ShowScreenConnectLogin(bool oneTimePasswordOnly)
			{
				ScreenConnectLoginViewController screenConnectLoginViewController;
				screenConnectLoginViewController = new ScreenConnectLoginViewController(oneTimePasswordOnly);
				if (DialogHelper.RunSheetForController(screenConnectLoginViewController) == DialogResult.OK)
				{
					return new ScreenConnectLoginResult()
					{
						Canceled = false,
						Username = screenConnectLoginViewController.LoginName,
						Password = screenConnectLoginViewController.Password,
						OneTimePassword = screenConnectLoginViewController.OneTimePassword
					};
				}
				return new ScreenConnectLoginResult()
				{
					Canceled = true
				};
			}

			/// <summary>
			/// Returns the controller's Credential on OK and null for any other result.
			/// </summary>
			public SecretServerCredential ShowSecretServerPasswordView(string organization, string domain, string username, bool useRadius)
			{
				SecretServerPasswordViewController secretServerPasswordViewController;
				secretServerPasswordViewController = new SecretServerPasswordViewController(organization, domain, username, useRadius);
				if (DialogHelper.RunSheetForController(secretServerPasswordViewController) == DialogResult.OK)
				{
					return secretServerPasswordViewController.Credential;
				}
				return null;
			}

			/// <summary>
			/// Both paths report the controller's IsConnected, so a caller learns whether a
			/// connection was made even when the user backed out of choosing an entry.
			/// </summary>
			public IAuthAnvilEntryResult ShowSelectAuthAnvilEntry(CredentialsConnection credentialsConnection)
			{
				SelectAuthAnvilPasswordServerEntryViewController selectAuthAnvilPasswordServerEntryViewController;
				selectAuthAnvilPasswordServerEntryViewController = new SelectAuthAnvilPasswordServerEntryViewController(credentialsConnection);
				if (DialogHelper.RunSheetForController(selectAuthAnvilPasswordServerEntryViewController) != DialogResult.OK)
				{
					// For any result other than OK, the connection state is still returned, paired
					// with a browse result built from false and no entry data.
					bool isConnected = selectAuthAnvilPasswordServerEntryViewController.IsConnected;
					return new AuthAnvilEntryResult()
					{
						IsConnected = isConnected,
						CredentialDynamicParameter = new CredentialDynamicParameterBrowseResult(false)
					};
				}
				// On OK the browse result is built from true plus the selected password's GUID and
				// name.
				bool connected = selectAuthAnvilPasswordServerEntryViewController.IsConnected;
				string passwordGuid = selectAuthAnvilPasswordServerEntryViewController.PasswordGuid;
				return new AuthAnvilEntryResult()
				{
					IsConnected = connected,
					CredentialDynamicParameter = new CredentialDynamicParameterBrowseResult(true, passwordGuid, selectAuthAnvilPasswordServerEntryViewController.PasswordName)
				};
			}

			/// <summary>
			/// Collects candidate entries from one of three sources, then passes them to the array
			/// overload below, which shows the picker and throws on cancel.
			/// </summary>
			public Connection ShowSelectCredentialsFromList(string groupName, bool promptFromPrivateVault, bool isPrivateVaultSearch)
			{
				Connection[] connectionArray;
				if (promptFromPrivateVault)
				{
					// Private vault, normal browse: the group's entries from
					// FindConnectionsInGroup, kept only if they are credential entries, credential
					// folders, groups or credential data entries.
					if (!isPrivateVaultSearch)
					{
						connectionArray = (from x in PrivateConnectionManager.FindConnectionsInGroup(groupName)
                                           where x.ConnectionType == ConnectionType.CredentialEntry || x.ConnectionType == ConnectionType.CredentialFolder || x.ConnectionType == ConnectionType.Group || x.ConnectionType == ConnectionType.CredentialDataEntry
                                           select x).ToArray<Connection>();
					}
					else
					{
						// Private vault search: every credential and credential data entry whose
						// Group starts with groupName, compared after lower-casing both sides.
						// With groupName "Prod", groups "production" and "PROD\Db" match, but
						// "Dev\Prod" does not.
						connectionArray = (from x in PrivateConnectionManager.CredentialsAndCredentialDataEntries
										   where x.Group.ToLower().StartsWith(groupName.ToLower())
										   select x).ToArray<Connection>();
					}
				}
				else
				{
					// Shared source: the same group lookup on ConnectionManager, but the filter
					// admits public folders instead of credential data entries.
					connectionArray = (from x in ConnectionManager.FindConnectionsInGroup(groupName)
                                       where x.ConnectionType == ConnectionType.CredentialEntry || x.ConnectionType == ConnectionType.CredentialFolder || x.ConnectionType == ConnectionType.Group || x.ConnectionType == ConnectionType.PublicFolder
                                       select x).ToArray<Connection>();
				}
				return ShowSelectCredentialsFromList(connectionArray, groupName, promptFromPrivateVault, isPrivateVaultSearch);
			}

			/// <summary>
			/// Inputs and both outputs travel in a CredentialsSelectionContext. Its Show runs
			/// through Kernel.UIService.Invoke, and its fields are read as soon as Invoke returns,
			/// so Show is expected to have finished by then.
			/// </summary>
			public Connection ShowSelectCredentialsFromList(Connection[] connections, string groupName, bool promptFromPrivateVault, bool isPrivateVaultSearch)
			{
				CredentialsSelectionContext selectionContext = new CredentialsSelectionContext();
				selectionContext.GroupName = groupName;
				selectionContext.IsPrivateVaultSearch = isPrivateVaultSearch;
				selectionContext.PromptFromPrivateVault = promptFromPrivateVault;
				selectionContext.Connections = connections;
				// The outputs start as null and false; only what Show sets on the context changes
				// them.
				selectionContext.SelectedConnection = null;
				selectionContext.Canceled = false;
				Kernel.UIService.Invoke(new Action(selectionContext.Show));
				// A cancel is raised as UserCancelConnectionException instead of being returned. A
				// null return therefore means Canceled stayed false while no connection was set.
				if (selectionContext.Canceled)
				{
					throw new UserCancelConnectionException();
				}
				return selectionContext.SelectedConnection;
			}

			public Connection ShowSelectCredentialsFromListReturnConnection(string group, bool showCredentialsFromPrivateVault = false, bool isPrivateVaultSearch = false)
			{
				return null;
			}

			/// <summary>
			/// connections is copied with ToArray before loading, so a null array throws
			/// ArgumentNullException there.
			/// </summary>
			public Connection ShowSelectEntry(Connection[] connections)
			{
				SelectEntryViewController selectEntryViewController;
				selectEntryViewController = new SelectEntryViewController();
				selectEntryViewController.LoadConnectionList(connections.ToArray<Connection>());
				// Only Cancel short-circuits here, so any other dialog result is accepted if
				// something is selected; a null or empty selection also returns null.
				if (DialogHelper.RunSheetForController(selectEntryViewController) == DialogResult.Cancel || ArrayUtils.IsNullOrEmpty(selectEntryViewController.SelectedNodes))
				{
					return null;
				}
				// Returns the Connection stored in the Tag of the first selected node; any further
				// selected nodes are ignored.
				return (Connection)selectEntryViewController.SelectedNodes[0].Tag;
			}

			/// <summary>
			/// Shorthand for the overload below with no parent window.
			/// </summary>
			public void ShowSelectExportMode(bool isXml, string fileName, Action<IExportModeResult> processResult)
			{
				ShowSelectExportMode(isXml, fileName, processResult, null);
			}

			/// <summary>
			/// Runs in two steps: the export-mode sheet first, then a save panel. The outcome
			/// reaches processResult through ExportModeContext rather than as a return value.
			/// </summary>
			public void ShowSelectExportMode(bool isXml, string fileName, Action<IExportModeResult> processResult, IWindow window)
			{
				// A null window is passed on as a null NSWindow to both the sheet and the panel.
				NSWindow nSWindow = null;
				if (window != null)
				{
					nSWindow = window.ToNSWindow();
				}
				// The context keeps the callback and the controller together; its OnFileSelected
				// method is what the save panel below calls back.
				ExportModeContext exportModeContext = new ExportModeContext(processResult, new SelectExportModeViewController());
				if (DialogHelper.RunSheetForController(exportModeContext.Controller, nSWindow) != DialogResult.OK)
				{
					// For any result other than OK, the callback runs at once with Canceled=true
					// and no save panel is shown.
					exportModeContext.ProcessResult(new ExportModeResult()
					{
						Canceled = true
					});
					return;
				}
				string[] filter = null;
				// XML exports use the XML connection filter; every other export uses the
				// application descriptor's default filter.
				if (!isXml)
				{
					filter = ApplicationManager.Descriptor.DefaultFilter;
				}
				else
				{
					filter = FilterConsts.XML_CONNECTION_FILTER;
				}
				// Uses the overload that takes a window, so the panel uses the same NSWindow as
				// the sheet. The true and false sit where the wrapper above passes
				// allowOtherExtensions and canCreateDirectories.
				DialogHelper.ShowSavePanel(filter, fileName, true, false, exportModeContext.OnFileSelected, nSWindow, true, null);
			}

			public void ShowSelectFromObjectList(string title, IEnumerable<object> list, Action<object> result)
			{
			}

			/// <summary>
			/// Shows the strings in a one-column table and returns the chosen one, or string.Empty
			/// when cancelled.
			/// </summary>
			public string ShowSelectFromStringList(string header, string headerTitle, string[] list)
			{
				DataTable dataTable;
				ColumnBinding[] columnBindingArray;
				SelectFromListViewController selectFromListViewController;
				dataTable = new DataTable();
				// The single column is named by header, and the binding below points at it through
				// DataPropertyName. A header of "Server" gives column "Server", shown by a binding
				// named "colServer" that is 600 wide.
				dataTable.Columns.Add(header);
				// Rows are added in list order, so a row's index equals the string's index in
				// list; the return below depends on that.
				foreach (string item in list)
				{
					dataTable.Rows.Add(new object[] { item });
				}
				columnBindingArray = new ColumnBinding[] { new ColumnBinding()
				{
					DataPropertyName = header,
					HeaderText = headerTitle,
					Name = string.Concat("col", header),
					Width = 600f
				} };
				selectFromListViewController = new SelectFromListViewController(dataTable, columnBindingArray, false);
				// Anything but Cancel counts as a choice, and the first selected index, cast to
				// int, indexes back into list. With list {"a","b","c"} and the second row
				// selected, FirstIndex is 1 and "b" is returned.
				if (DialogHelper.RunSheetForController(selectFromListViewController) != DialogResult.Cancel)
				{
					return list[(int)selectFromListViewController.ListModel.SelectionIndexes.FirstIndex];
				}
				return string.Empty;
			}

			/// <summary>
			/// Builds the picker from an account list and an account name. It returns the entry
			/// title and UUID on OK and only Canceled=true otherwise.
			/// </summary>
			public ISelectLastPassResult ShowSelectLastPassEntry(IEnumerable<LastPassManagement.Account> accountList, string accountName)
			{
				SelectLastPassEntryViewController selectLastPassEntryViewController;
				selectLastPassEntryViewController = new SelectLastPassEntryViewController(accountList, accountName);
				if (DialogHelper.RunSheetForController(selectLastPassEntryViewController) == DialogResult.OK)
				{
					return new SelectLastPassResult()
					{
						Canceled = false,
						Name = selectLastPassEntryViewController.LastPassEntryTitle,
						UuId = selectLastPassEntryViewController.LastPassEntryUuid
					};
				}
				return new SelectLastPassResult()
				{
					Canceled = true
				};
			}

			/// <summary>
			/// Maps the result the same way as the overload above; only the controller's
			/// constructor input differs.
			/// </summary>
			public ISelectLastPassResult ShowSelectLastPassEntry(CredentialsConnection credentialsConnection)
			{
				SelectLastPassEntryViewController selectLastPassEntryViewController;
				selectLastPassEntryViewController = new SelectLastPassEntryViewController(credentialsConnection);
				if (DialogHelper.RunSheetForController(selectLastPassEntryViewController) == DialogResult.OK)
				{
					return new SelectLastPassResult()
					{
						Canceled = false,
						Name = selectLastPassEntryViewController.LastPassEntryTitle,
						UuId = selectLastPassEntryViewController.LastPassEntryUuid
					};
				}
				return new SelectLastPassResult()
				{
					Canceled = true
				};
			}

			/// <summary>
			/// The result counts as cancelled when the sheet is not OK, and also when OK was
			/// pressed with no item selected. A result that is not cancelled therefore always comes
			/// from a selected item's Name and Id.
			/// </summary>
			public ISelectOnePasswordEntryResult ShowSelectOnePasswordEntry(CredentialsConnection credentialsConnection)
			{
				SelectOnePasswordEntryViewController selectOnePasswordEntryViewController;
				selectOnePasswordEntryViewController = new SelectOnePasswordEntryViewController(credentialsConnection);
				if (DialogHelper.RunSheetForController(selectOnePasswordEntryViewController) != DialogResult.OK || selectOnePasswordEntryViewController.SelectedKeyChainItem == null)
				{
					return new SelectOnePasswordEntryResult()
					{
						Canceled = true
					};
				}
				return new SelectOnePasswordEntryResult()
				{
					Canceled = false,
					Name = selectOnePasswordEntryViewController.SelectedKeyChainItem.Name,
					UuId = selectOnePasswordEntryViewController.SelectedKeyChainItem.Id
				};
			}

			/// <summary>
			/// Same as the overload above, except the controller starts from a database string and
			/// a keychain instead of a credentials connection.
			/// </summary>
			public ISelectOnePasswordEntryResult ShowSelectOnePasswordEntry(string database, OnePassword.Keychain keyChain)
			{
				SelectOnePasswordEntryViewController selectOnePasswordEntryViewController;
				selectOnePasswordEntryViewController = new SelectOnePasswordEntryViewController(database, keyChain);
				if (DialogHelper.RunSheetForController(selectOnePasswordEntryViewController) != DialogResult.OK || selectOnePasswordEntryViewController.SelectedKeyChainItem == null)
				{
					return new SelectOnePasswordEntryResult()
					{
						Canceled = true
					};
				}
				return new SelectOnePasswordEntryResult()
				{
					Canceled = false,
					Name = selectOnePasswordEntryViewController.SelectedKeyChainItem.Name,
					UuId = selectOnePasswordEntryViewController.SelectedKeyChainItem.Id
				};
			}

			/// <summary>
			/// The vaults go to the controller. As with the keychain picker, OK without a
			/// SelectedAccount is reported as cancelled.
			/// </summary>
			public ISelectOnePasswordWebEntryResult ShowSelectOnePasswordWebEntry(OnePassword.Vault[] vaults)
			{
				SelectOnePasswordWebEntryViewController selectOnePasswordWebEntryViewController;
				selectOnePasswordWebEntryViewController = new SelectOnePasswordWebEntryViewController(vaults);
				if (DialogHelper.RunSheetForController(selectOnePasswordWebEntryViewController) != DialogResult.OK || selectOnePasswordWebEntryViewController.SelectedAccount == null)
				{
					return new SelectOnePasswordWebEntryResult()
					{
						Canceled = true
					};
				}
				return new SelectOnePasswordWebEntryResult()
				{
					Canceled = false,
					Account = selectOnePasswordWebEntryViewController.SelectedAccount
				};
			}

			/// <summary>
			/// requestUserResult is assigned only when non-null; otherwise the controller keeps its
			/// own value.
			/// </summary>
			public ISelectPassPortalEntryResult ShowSelectPassPortalEntry(string url, string username, string password, string passphrase, PassPortalRequestUserResult requestUserResult)
			{
				SelectPassPortalPasswordViewController selectPassPortalPasswordViewController;
				selectPassPortalPasswordViewController = new SelectPassPortalPasswordViewController(url, username, password, passphrase);
				if (requestUserResult != null)
				{
					selectPassPortalPasswordViewController.RequestUserResult = requestUserResult;
				}
				// This picker uses ShowDialog(null) instead of a sheet. On OK, six fields are
				// copied from PassPortalPassword, which is dereferenced without a null check.
				if (selectPassPortalPasswordViewController.ShowDialog(null) != DialogResult.OK)
				{
					return new SelectPassPortalEntryResult()
					{
						Canceled = true
					};
				}
				return new SelectPassPortalEntryResult()
				{
					Canceled = false,
					ID = selectPassPortalPasswordViewController.PassPortalPassword.Id,
					Username = selectPassPortalPasswordViewController.PassPortalPassword.Username,
					Description = selectPassPortalPasswordViewController.PassPortalPassword.Description,
					ClientID = selectPassPortalPasswordViewController.PassPortalPassword.ClientId,
					ClientName = selectPassPortalPasswordViewController.PassPortalPassword.ClientName,
					CredentialName = selectPassPortalPasswordViewController.PassPortalPassword.CredentialName
				};
			}

			/// <summary>
			/// Same shape as the account-list picker above: title and UUID on OK, Canceled=true
			/// otherwise.
			/// </summary>
			public ISelectPasswordBoxEntryResult ShowSelectPasswordBoxEntry(IEnumerable<PasswordBoxManagement.Account> accountList, string accountName)
			{
				SelectPasswordBoxEntryViewController selectPasswordBoxEntryViewController;
				selectPasswordBoxEntryViewController = new SelectPasswordBoxEntryViewController(accountList, accountName);
				if (DialogHelper.RunSheetForController(selectPasswordBoxEntryViewController) == DialogResult.OK)
				{
					return new SelectPasswordBoxEntryResult()
					{
						Canceled = false,
						Name = selectPasswordBoxEntryViewController.PasswordBoxEntryTitle,
						UuId = selectPasswordBoxEntryViewController.PasswordBoxEntryUuid
					};
				}
				return new SelectPasswordBoxEntryResult()
				{
					Canceled = true
				};
			}

			/// <summary>
			/// Builds the controller from a credentials connection; the result mapping matches the
			/// overload above.
			/// </summary>
			public ISelectPasswordBoxEntryResult ShowSelectPasswordBoxEntry(CredentialsConnection credentialsConnection)
			{
				SelectPasswordBoxEntryViewController selectPasswordBoxEntryViewController;
				selectPasswordBoxEntryViewController = new SelectPasswordBoxEntryViewController(credentialsConnection);
				if (DialogHelper.RunSheetForController(selectPasswordBoxEntryViewController) == DialogResult.OK)
				{
					return new SelectPasswordBoxEntryResult()
					{
						Canceled = false,
						Name = selectPasswordBoxEntryViewController.PasswordBoxEntryTitle,
						UuId = selectPasswordBoxEntryViewController.PasswordBoxEntryUuid
					};
				}
				return new SelectPasswordBoxEntryResult()
				{
					Canceled = true
				};
			}

			/// <summary>
			/// A null sequence becomes an empty array so the controller always gets an array; any
			/// other sequence is read once here into an array.
			/// </summary>
			public ISelectPasswordListEntryResult ShowSelectPasswordListEntry(IEnumerable<PasswordListItem> passwords)
			{
				SelectPasswordListEntryViewController selectPasswordListEntryViewController;
				PasswordListItem[] passwordListItemArray;
				if (passwords != null)
				{
					passwordListItemArray = passwords.ToArray<PasswordListItem>();
				}
				else
				{
					passwordListItemArray = new PasswordListItem[0];
				}
				selectPasswordListEntryViewController = new SelectPasswordListEntryViewController(passwordListItemArray);
				// On OK the controller's CurrentItem is returned as is, without a null check.
				if (DialogHelper.RunSheetForController(selectPasswordListEntryViewController) == DialogResult.OK)
				{
					return new SelectPasswordListEntryResult()
					{
						Canceled = false,
						Result = selectPasswordListEntryViewController.CurrentItem
					};
				}
				return new SelectPasswordListEntryResult()
				{
					Canceled = true
				};
			}

			/// <summary>
			/// Returns the selected password's ID, or -1 both on cancel and on OK with no current
			/// password, so callers cannot tell those two apart. showClear is set on the controller
			/// before it is shown.
			/// </summary>
			public int ShowSelectPasswordstatePasswordEntry(CredentialsConnection credentialsConnection, bool showClear = false)
			{
				int passwordID;
				SelectPasswordstatePasswordEntryViewController selectPasswordstatePasswordEntryViewController;
				selectPasswordstatePasswordEntryViewController = new SelectPasswordstatePasswordEntryViewController(credentialsConnection);
				selectPasswordstatePasswordEntryViewController.ShowClear = showClear;
				if (DialogHelper.RunSheetForController(selectPasswordstatePasswordEntryViewController) == DialogResult.OK)
				{
					RDMPassword currentPassword = selectPasswordstatePasswordEntryViewController.CurrentPassword;
					passwordID = currentPassword != null ? currentPassword.PasswordID : -1;
					return passwordID;
				}
				return -1;
			}

			/// <summary>
			/// Works like the method above, but for password lists: the list ID on OK with a
			/// current list, -1 otherwise.
			/// </summary>
			public int ShowSelectPasswordstatePasswordListEntry(CredentialsConnection credentialsConnection, bool showClear = false)
			{
				int passwordListID;
				SelectPasswordstatePasswordListEntryViewController selectPasswordstatePasswordListEntryViewController;
				selectPasswordstatePasswordListEntryViewController = new SelectPasswordstatePasswordListEntryViewController(credentialsConnection);
				selectPasswordstatePasswordListEntryViewController.ShowClear = showClear;
				if (DialogHelper.RunSheetForController(selectPasswordstatePasswordListEntryViewController) == DialogResult.OK)
				{
					RDMPasswordList currentPasswordList = selectPasswordstatePasswordListEntryViewController.CurrentPasswordList;
					passwordListID = currentPasswordList != null ? currentPasswordList.PasswordListID : -1;
					return passwordListID;
				}
				return -1;
			}
		
	}
}
