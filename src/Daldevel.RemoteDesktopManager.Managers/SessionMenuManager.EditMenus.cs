/*
 * Sets up the session menu items of SessionMenuManager in four methods: data entry, edit,
 * favorites and Intel AMT. Each clickable item gets an icon key (SvgName, sometimes also a
 * TemplateImage or ribbon images), an internal Name, display text from UIResources, and a new
 * Command. That Command has this manager as Target and one of the manager's click methods as
 * Handler. Parent items get no Command; they get an ordered DropDownItems list of sub-items and
 * separators instead. The methods only assign properties, so every item field must already hold an
 * instance before they run, and they must run before the menus are shown for clicks to reach the
 * handlers.
 */
using System.Collections.Generic;

using AppKit;

using Core;

using Client;

using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager;
using Daldevel.Utils;


namespace Daldevel.RemoteDesktopManager.Managers
{
    public partial class SessionMenuManager: BaseMenuManager
    {
        #region Session Menu Items Init

        #region DataEntry Menus

        /// <summary>
        /// Sets up seven data-entry items: open the entry's URL, three clipboard copies (user name
        /// with password, user name alone, password alone) and three ways to run a typing macro.
        /// None of them is added to a parent here, and each has its own handler, so a new item
        /// needs its own block and its own Command.
        /// </summary>
        private void InitDataEntryMenus()
        {
            MnuDataEntryOpenUrl.SvgName = SvgNames.Web;
            // In this method only the open-URL, copy-user-name, copy-password and plain run-macro
            // items get a TemplateImage; the other three rely on SvgName alone for their icon.
            MnuDataEntryOpenUrl.TemplateImage = Daldevel.RemoteDesktopManager.Properties.Resources.URLTemplate;
            // Name is a string identifier separate from the displayed Text. Here it matches the
            // field name, but many edit items below use other strings such as TSMIEdit or
            // ctxSortEntries, so anything that looks items up by Name must use the exact strings
            // assigned in this file.
            MnuDataEntryOpenUrl.Name = "MnuDataEntryOpenUrl";
            MnuDataEntryOpenUrl.Text = UIResources.mnuDataEntryOpenUrl;
            // Each item gets its own Command instance. Target is this manager, so the Handler
            // method group runs against this SessionMenuManager's state.
            MnuDataEntryOpenUrl.Command = new Command
            {
                Target  = this,
                Handler = MnuDataEntryOpenUrl_Click
            };

            // The combined user-name-and-password copy has no TemplateImage, unlike the two
            // single-value copy items after it.
            MnuDataEntryCopyUserNameAndPassword.SvgName = SvgNames.CopyUserNamePassword;
            MnuDataEntryCopyUserNameAndPassword.Name = "MnuDataEntryCopyUserNameAndPassword";
            MnuDataEntryCopyUserNameAndPassword.Text = UIResources.mnuDataEntryCopyUserNamePassword;
            MnuDataEntryCopyUserNameAndPassword.Command = new Command
            {
                Target  = this,
                Handler = MnuDataEntryCopyUserNameAndPasswordClick
            };

            MnuDataEntryCopyUserName.SvgName = SvgNames.CopyUserName;
            MnuDataEntryCopyUserName.TemplateImage = Daldevel.RemoteDesktopManager.Properties.Resources.CopyUserNameTemplate;
            MnuDataEntryCopyUserName.Name = "MnuDataEntryCopyUserName";
            MnuDataEntryCopyUserName.Text = UIResources.mnuDataEntryCopyUserName;
            MnuDataEntryCopyUserName.Command = new Command
            {
                Target  = this,
                Handler = MnuDataEntryCopyUserName_Click
            };

            MnuDataEntryCopyPassword.SvgName = SvgNames.CopyPassword;
            MnuDataEntryCopyPassword.TemplateImage = Daldevel.RemoteDesktopManager.Properties.Resources.CopyPasswordTemplate;
            MnuDataEntryCopyPassword.Name = "MnuDataEntryCopyPassword";
            MnuDataEntryCopyPassword.Text = UIResources.mnuDataEntryCopyPassword;
            MnuDataEntryCopyPassword.Command = new Command
            {
                Target  = this,
                Handler = MnuDataEntryCopyPassword_Click
            };

            this.MnuDataEntryRunTypingMacro.SvgName = SvgNames.ExecuteMacro;
            this.MnuDataEntryRunTypingMacro.TemplateImage = Daldevel.RemoteDesktopManager.Properties.Resources.TypingMacroTemplate;
            this.MnuDataEntryRunTypingMacro.Name = "MnuDataEntryRunTypingMacro";
            // Text and TextRibbon both use the generic butExecute string, so the menu and the
            // ribbon show the same label; the two macro variants below set only Text.
            this.MnuDataEntryRunTypingMacro.Text = UIResources.butExecute;
            this.MnuDataEntryRunTypingMacro.TextRibbon = UIResources.butExecute;
            this.MnuDataEntryRunTypingMacro.Command = new Command
            {
                Target  = this,
                Handler = MnuRunTypingMacro_Click
            };

            // Embedded variant of running a macro; its handler MnuRunTypingMacroInTabPage_Click is
            // separate from the plain run item's MnuRunTypingMacro_Click, so changing one does not
            // affect the other.
            this.MnuDataEntryRunTypingMacroInTabPage.SvgName = SvgNames.Embedded;
            this.MnuDataEntryRunTypingMacroInTabPage.Name = "MnuDataEntryRunTypingMacroInTabPage";
            this.MnuDataEntryRunTypingMacroInTabPage.Text = UIResources.mnuDataEntryRunTypingMacroInTabPage;
            this.MnuDataEntryRunTypingMacroInTabPage.Command = new Command
            {
                Target  = this,
                Handler = MnuRunTypingMacroInTabPage_Click
            };

            // The from-list variant uses the SessionTool icon and is handled by
            // MnuRunTypingMacroFromList_Click.
            this.MnuDataEntryRunTypingMacroFromList.SvgName = SvgNames.SessionTool;
            this.MnuDataEntryRunTypingMacroFromList.Name = "MnuDataEntryRunTypingMacroFromList";
            this.MnuDataEntryRunTypingMacroFromList.Text = UIResources.mnuDataEntryRunTypingMacroFromList;
            this.MnuDataEntryRunTypingMacroFromList.Command = new Command
            {
                Target  = this,
                Handler = MnuRunTypingMacroFromList_Click
            };
        }

        #endregion

        #region Edit Menu

        /// <summary>
        /// Sets up the single-entry edit items, the batch-edit submenu, the playlist submenu and
        /// the server-log item, then builds MnuModify's drop-down last. The drop-down arrays only
        /// fix order and membership, so an item can be listed in an array before or after its own
        /// property block.
        /// </summary>
        private void InitEditMenus()
        {
            this.MnuEditConnection.SvgName = SvgNames.Edit;
            this.MnuEditConnection.TemplateImage = Daldevel.RemoteDesktopManager.Properties.Resources.EditEntryTemplate;
            this.MnuEditConnection.Name = "TSMIEdit";
            // The shortcut is Command+Shift+E: KeyEquivalent holds the lowercase "e", and the mask
            // ORs the Command and Shift flags together. Dropping ShiftKeyMask would turn it into
            // plain Command+E.
            this.MnuEditConnection.KeyEquivalent = "e";
            this.MnuEditConnection.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask | NSEventModifierMask.ShiftKeyMask;
            this.MnuEditConnection.Text = UIResources.mnuEditConnection;
            this.MnuEditConnection.Command = new Command
                                             {
                                                 Target = this, Handler = MnuEditConnection_Click
                                             };

            // MnuProperties shares both the Edit icon and the MnuEditConnection_Click handler with
            // MnuEditConnection, so the two entries do the same thing under different labels and
            // Names. Unlike MnuEditConnection, it has no keyboard shortcut.
            this.MnuProperties.SvgName = SvgNames.Edit;
            this.MnuProperties.Name = "TSMIProperties";
            this.MnuProperties.Text = UIResources.mnuProperties;
            this.MnuProperties.Command = new Command
            {
                Target  = this,
                Handler = MnuEditConnection_Click
            };
            
            // The user-specific override edit and the local override edit below each have their
            // own icon and handler. The same pair appears again further down as batch-edit
            // sub-items, with separate batch handlers.
            this.MnuEditConnectionOverride.SvgName = SvgNames.UserSpecific;
            this.MnuEditConnectionOverride.Name = "MnuEditConnectionOverride";
            this.MnuEditConnectionOverride.Text = UIResources.mnuEditConnectionOverride;
            this.MnuEditConnectionOverride.Command = new Command
                                                     {
                                                         Target = this, Handler = MnuEditConnectionOverride_Click
                                                     };
            this.MnuEditConnectionLocalOverride.SvgName = SvgNames.LocalSpecific;
            this.MnuEditConnectionLocalOverride.Name = "MnuEditConnectionLocalOverride";
            this.MnuEditConnectionLocalOverride.Text = UIResources.mnuEditConnectionLocalOverride;
            this.MnuEditConnectionLocalOverride.Command = new Command
                                                          {
                                                              Target = this, Handler = MnuEditConnectionLocalOverride_Click
                                                          };
            
            // Set up here but not listed in MnuModify's drop-down at the end of this method, nor
            // in the batch-edit list.
            this.MnuMoveToAnotherGroup.SvgName = SvgNames.MoveFolder;
            this.MnuMoveToAnotherGroup.Name = "ctxMoveToAnotherGroup";
            this.MnuMoveToAnotherGroup.Text = UIResources.mnuMoveToAnotherGroup;
            this.MnuMoveToAnotherGroup.Command = new Command
                                                 {
                                                     Target = this, Handler = MnuMoveToAnotherGroupClick
                                                 };
            
            this.MnuCreateGroupShortcut.SvgName = SvgNames.Shortcut;
            this.MnuCreateGroupShortcut.Name = "ctxCreateShortcut";
            this.MnuCreateGroupShortcut.Text = UIResources.mnuCreateGroupShortcut;
            this.MnuCreateGroupShortcut.Command = new Command
                                                  {
                                                      Target = this, Handler = MnuCreateGroupShortcutClick
                                                  };

            // The text comes from mnuSortEntriesInTheGroup. The handler is SortEntriesClick,
            // without the Mnu prefix that most other handlers carry.
            this.MnuSortEntries.SvgName = SvgNames.Sort;
            this.MnuSortEntries.Name = "ctxSortEntries";
            this.MnuSortEntries.Text = UIResources.mnuSortEntriesInTheGroup;
            this.MnuSortEntries.Command = new Command
                                          {
                                              Target = this, Handler = SortEntriesClick
                                          };

            this.MnuDeleteConnection.SvgName = SvgNames.Delete;
            this.MnuDeleteConnection.Name = "TSMIDelete";
            // (char)127 is the ASCII DEL character, which AppKit uses as the key equivalent for
            // the Delete key. ToString turns it into the one-character string KeyEquivalent takes,
            // and with CommandKeyMask the shortcut becomes Command+Delete.
            this.MnuDeleteConnection.KeyEquivalent = ((char)127).ToString();
            this.MnuDeleteConnection.KeyEquivalentModifierMask = NSEventModifierMask.CommandKeyMask;
            this.MnuDeleteConnection.Text = UIResources.mnuDeleteConnection;
            this.MnuDeleteConnection.Command = new Command
                                               {
                                                   Target = this, Handler = MnuDeleteConnection_Click
                                               };


            
            this.MnuRenameConnection.SvgName = SvgNames.Rename;
            this.MnuRenameConnection.Name = "TSMIRename";
            this.MnuRenameConnection.Text = UIResources.mnuRenameConnection;
            this.MnuRenameConnection.Command = new Command
                                               {
                                                   Target = this, Handler = MnuRenameConnection_Click
                                               };

            // The parent and unparent items use the refactor icons and the lblParent/lblUnParent
            // label resources. Their Name strings are ctxAdOpen and ctxAdClose, so lookups by Name
            // must use those values rather than the field names.
            this.MnuParent.SvgName = SvgNames.RefactorParent;
            this.MnuParent.Name = "ctxAdOpen";
            this.MnuParent.Text = UIResources.lblParent;
            this.MnuParent.Command = new Command
                                     {
                                         Target = this, Handler = MnuParent_Click
                                     };

            this.MnuUnParent.SvgName = SvgNames.RefactorUnParent;
            this.MnuUnParent.Name = "ctxAdClose";
            this.MnuUnParent.Text = UIResources.lblUnParent;
            this.MnuUnParent.Command = new Command
                                       {
                                           Target = this, Handler = MnuUnParent_Click
                                       };

            // MnuBatchEdit is only a parent: it gets no Command, and choosing it opens the
            // drop-down built next.
            this.MnuBatchEdit.SvgName = SvgNames.EditBatch;
            this.MnuBatchEdit.Name      = "ctxBatch";
            this.MnuBatchEdit.Text = UIResources.mnuBatchEdit;

            // The array order is the displayed order: host name, change credential, reset
            // credential and reset password; then the SepBatchEdit divider; then general, session,
            // the two override edits and security group. The sub-items get their text and commands
            // in the blocks that follow.
            this.MnuBatchEdit.DropDownItems.AddRange(new IToolStripMenuItem[]
                                                     {this.MnuBatchEditChangeHostName,
                                                      this.MnuBatchEditChangeCredential,
                                                      this.MnuBatchEditResetCredential,
                                                      this.MnuBatchEditResetPassword,
                                                      this.SepBatchEdit,
                                                      this.MnuBatchEditGeneral,
                                                      this.MnuBatchEditSession,
                                                      this.MnuBatchEditConnectionOverride,
                                                      this.MnuBatchEditConnectionLocalOverride,
                                                      this.MnuBatchEditSecurityGroup});

            // Batch-edit sub-items set only Name, Text and Command. Only the two override items
            // further down also receive an SvgName.
            this.MnuBatchEditChangeHostName.Name = "ctxBatchChangeHostname";
            this.MnuBatchEditChangeHostName.Text = UIResources.mnuBatchEditChangeHostName;
            this.MnuBatchEditChangeHostName.Command = new Command
                                                      {
                                                          Target = this, Handler = MnuBatchEditChangeHostName_Click
                                                      };

            this.MnuBatchEditChangeCredential.Name = "ctxBatchChangeCredential";
            this.MnuBatchEditChangeCredential.Text = UIResources.mnuBatchEditChangeCredential;
            this.MnuBatchEditChangeCredential.Command = new Command
                                                        {
                                                            Target = this, Handler = MnuBatchEditChangeCredential_Click
                                                        };

            this.MnuBatchEditResetPassword.Name = "ctxBatchResetCredential";
            this.MnuBatchEditResetPassword.Text = UIResources.mnuBatchEditResetPassword;
            this.MnuBatchEditResetPassword.Command = new Command
                                                     {
                                                         Target = this, Handler = MnuBatchEditResetPassword_Click
                                                     };
            this.MnuBatchEditResetCredential.Name = "ctxBatchResetPassword";
            this.MnuBatchEditResetCredential.Text = UIResources.mnuBatchEditResetCredential;
            this.MnuBatchEditResetCredential.Command = new Command
                                                        {
                                                            Target = this, Handler = MnuBatchEditResetCredential_Click
                                                        };

            this.MnuBatchEditSession.Name = "ctxBatchEditSessionActions";
            this.MnuBatchEditSession.Text = UIResources.mnuBatchEditSession;
            this.MnuBatchEditSession.Command = new Command
                                               {
                                                   Target = this, Handler = MnuBatchEditSession_Click
                                               };

            // General appears before Session in the drop-down even though Session's block comes
            // first here, because the array above, not the order of these blocks, decides
            // placement.
            this.MnuBatchEditGeneral.Name = "ctxBatchEditGeneral";
            this.MnuBatchEditGeneral.Text = UIResources.mnuBatchEditGeneral;
            this.MnuBatchEditGeneral.Command = new Command
                                               {
                                                   Target = this, Handler = MnuBatchEditGeneral_Click
                                               };
            
            // MnuBatchEditBatchActions is not in MnuBatchEdit's drop-down; it goes straight into
            // MnuModify's list at the end of the method. Its SvgName is set after its Command,
            // which changes nothing since each line sets an independent property.
            this.MnuBatchEditBatchActions.Name = "ctxBatchEditBatchActions";
            this.MnuBatchEditBatchActions.Text = UIResources.mnuBatchEditBatchActions;
            this.MnuBatchEditBatchActions.Command = new Command
                                                    {
                                                        Target = this, Handler = MnuBatchEditBatchActions_Click
                                                    };

            this.MnuBatchEditBatchActions.SvgName = SvgNames.EditBatch;
            this.MnuBatchEditConnectionOverride.Name = "MnuBatchEditConnectionOverride";
            // The batch override items reuse the UserSpecific and LocalSpecific icons of the
            // single-entry override items, so each batch action matches its single-entry
            // counterpart visually.
            this.MnuBatchEditConnectionOverride.SvgName = SvgNames.UserSpecific;
            this.MnuBatchEditConnectionOverride.Text = UIResources.mnuBatchEditConnectionOverride;
            this.MnuBatchEditConnectionOverride.Command = new Command
                                                          {
                                                              Target = this, Handler = MnuBatchEditConnectionOverride_Click
                                                          };
            this.MnuBatchEditConnectionLocalOverride.Name = "MnuBatchEditConnectionLocalOverride";
            this.MnuBatchEditConnectionLocalOverride.SvgName = SvgNames.LocalSpecific;
            this.MnuBatchEditConnectionLocalOverride.Text = UIResources.mnuBatchEditConnectionLocalOverride;
            this.MnuBatchEditConnectionLocalOverride.Command = new Command
                                                               {
                                                                   Target = this, Handler = MnuBatchEditConnectionLocalOverride_Click
                                                               };
            // Last entry of the batch-edit list; it gets no SvgName.
            this.MnuBatchEditSecurityGroup.Name = "MnuBatchEditSecurityGroup";
            this.MnuBatchEditSecurityGroup.Text = UIResources.mnuBatchEditSecurityGroup;
            this.MnuBatchEditSecurityGroup.Command = new Command
                                                     {
                                                         Target = this, Handler = MnuBatchEditSecurityGroup_Click
                                                     };
            
            
            // MnuPlayList is another parent without a Command; its entries come from the drop-down
            // list that follows.
            this.MnuPlayList.SvgName = SvgNames.PlayList;
            this.MnuPlayList.Name      = "ctxPlayList";
            this.MnuPlayList.Text = UIResources.mnuPlayList;

            // Create comes first, then add-to, then the manager. Each pair is split by its own
            // separator field, SepPlayList1 and then SepPlayList2, so neither separator object is
            // listed twice.
            this.MnuPlayList.DropDownItems.AddRange(new IToolStripMenuItem[]
                                                    {this.MnuCreatePlayList,
                                                     this.SepPlayList1,
                                                     this.MnuAddToPlayList,
                                                     this.SepPlayList2,
                                                     this.MnuPlayListManager,
                                                    });


            this.MnuPlayListManager.SvgName = SvgNames.PlayList;
            this.MnuPlayListManager.Name      = "ctxPlayListManage";
            this.MnuPlayListManager.Text = UIResources.mnuPlayListManager;
            // TextRibbon uses the same resource as Text, so the ribbon label matches the menu
            // label.
            this.MnuPlayListManager.TextRibbon = UIResources.mnuPlayListManager;
            this.MnuPlayListManager.Command = new Command
                                              {
                                                  Target = this, Handler = MnuPlayListManager_Click
                                              };

            this.MnuCreatePlayList.SvgName = SvgNames.CreatePlaylist;
            this.MnuCreatePlayList.TemplateImage = Daldevel.RemoteDesktopManager.Properties.Resources.CreatePlayListTemplate;
            this.MnuCreatePlayList.Name = "TSMICreatePlayList";
            // The menu label uses the Mac-specific resource mnuCreatePlayListMac, while TextRibbon
            // keeps the general mnuCreatePlayList string, so the menu and the ribbon can show
            // different wording.
            this.MnuCreatePlayList.Text = UIResources.mnuCreatePlayListMac;
            this.MnuCreatePlayList.TextRibbon = UIResources.mnuCreatePlayList;
            // The handler name starts with a lowercase mnu; C# names are case-sensitive, so it
            // must be referenced with this exact casing.
            this.MnuCreatePlayList.Command = new Command
                                             {
                                                 Target = this, Handler = mnuCreatePlayList_Click
                                             };
            
            this.MnuAddToPlayList.SvgName = SvgNames.PlayListNew;
            this.MnuAddToPlayList.Name = "TSMIAddToPlayList";
            // The label comes from the _MultiSelect variant of the add-to-playlist resource.
            this.MnuAddToPlayList.Text = UIResources.mnuAddToPlayList_MultiSelect;
            this.MnuAddToPlayList.Command = new Command
                                            {
                                                Target = this, Handler = MnuAddToPlayList_Click
                                            };
            
            // The only item in this file given ribbon small and large images from ImageResources
            // instead of an SvgName or TemplateImage.
            this.MnuAddServerLog.RibbonSmallImage = ImageResources.RibbonInsertLogCommentSmall;
            this.MnuAddServerLog.RibbonLargeImage = ImageResources.RibbonInsertLogCommentLarge;
            this.MnuAddServerLog.Name = "FileAddComment";
            this.MnuAddServerLog.Text = UIResources.mnuAddServerLog;
            this.MnuAddServerLog.Command = new Command
                                           {
                                               Target = this, Handler = MnuAddServerLog_Click
                                           };

            this.MnuModify.Name     = "ctxModify";
            this.MnuModify.Text = UIResources.mnuEdit;
            // MnuModify collects the edit items into one drop-down: entry edit, batch actions,
            // document update and the two override edits, then the batch-edit submenu.
            // SepEditionGroup1 then separates the group shortcut and sort pair, and
            // SepEditionGroup2 separates the parent, unparent, rename and status items.
            // MnuProperties, MnuMoveToAnotherGroup, MnuDeleteConnection, MnuPlayList and
            // MnuAddServerLog are set up above but are not in this list.
            this.MnuModify.DropDownItems.AddRange(new IToolStripMenuItem[]
                                                  {
                                                     this.MnuEditConnection,
                                                     this.MnuBatchEditBatchActions,
                                                     this.MnuUpdateDocument,
                                                     this.MnuEditConnectionOverride,
                                                     this.MnuEditConnectionLocalOverride,
                                                     this.MnuBatchEdit,
                                                      this.SepEditionGroup1,
                                                      this.MnuCreateGroupShortcut,
                                                      this.MnuSortEntries,
                                                      this.SepEditionGroup2,
                                                      this.MnuParent,
                                                      this.MnuUnParent,
                                                      this.MnuRenameConnection,
                                                      this.MnuStatus
                                                  });
        }

        #endregion

        #region Favorite Menus

        /// <summary>
        /// Sets up the two items that flag and unflag an entry as a local favorite. Each has its
        /// own handler, and the icons differ: FlagFavorite to add, Favorites to remove.
        /// </summary>
        private void InitFavoriteMenus()
        {
            this.MnuAddToLocalFavorites.SvgName = SvgNames.FlagFavorite;
            this.MnuAddToLocalFavorites.Name = "MnuAddToLocalFavorites";
            this.MnuAddToLocalFavorites.Text = UIResources.mnuFlagAsFavorite;
            this.MnuAddToLocalFavorites.Command = new Command
                                                  {
                                                      Target = this, Handler = MnuAddToLocalFavorites_Click
                                                  };

            this.MnuRemoveFromLocalFavorites.SvgName = SvgNames.Favorites;
            this.MnuRemoveFromLocalFavorites.Name = "MnuRemoveFromLocalFavorites";
            this.MnuRemoveFromLocalFavorites.Text = UIResources.mnuUnflagFavorite;
            this.MnuRemoveFromLocalFavorites.Command = new Command
                                                       {
                                                           Target = this,
                                                           Handler = MnuRemoveFromLocalFavorites_Click
                                                       };
        }

        #endregion

        #region Intelligent AMT Menus

        /// <summary>
        /// Builds the Intel AMT menu tree only when ApplicationManager.IsRemoteDesktopManager is
        /// true. Otherwise it returns at once, and every AMT item keeps whatever state it had
        /// before the call, with no text, icon, command or drop-down assigned here.
        /// </summary>
        private void InitIntelAMTMenus()
        {
            if (!ApplicationManager.IsRemoteDesktopManager)
            {
                return;
            }


            this.MnuIntelAMT.SvgName = SvgNames.IntelAMT;
            this.MnuIntelAMT.Name = "MnuIntelAMT";
            this.MnuIntelAMT.Text = UIResources.mnuIntelAMT;
            // The top-level AMT drop-down holds reboot, power up, power down and the remote-reboot
            // submenu, in that order; MnuIntelAMT itself gets no Command.
            this.MnuIntelAMT.DropDownItems.AddRange(new IToolStripMenuItem[]
                                                {
                                                    this.MnuIntelAMTReboot,
                                                    this.MnuIntelAMTPowerUp,
                                                    this.MnuIntelAMTPowerDown,
                                                    this.MnuIntelAMTRemoteReboot
                                                });

            // The KVM item and the web-interface item below are set up here but are not in
            // MnuIntelAMT's drop-down list.
            this.MnuIntelAMTOpenKVM.SvgName = SvgNames.View;
            this.MnuIntelAMTOpenKVM.Name = "MnuIntelAMTOpenKVM";
            this.MnuIntelAMTOpenKVM.Text = UIResources.mnuIntelAMTOpenKVM;
            this.MnuIntelAMTOpenKVM.Command = new Command
                                              {
                                                  Target = this, Handler = MnuIntelAMTOpenKVM_Click
                                              };
            this.MnuIntelAMTWebInterface.SvgName = SvgNames.Web;
            this.MnuIntelAMTWebInterface.Name = "MnuIntelAMTWebInterface";
            this.MnuIntelAMTWebInterface.Text = UIResources.mnuIntelAMTWebInterface;
            this.MnuIntelAMTWebInterface.Command = new Command
                                                   {
                                                       Target = this, Handler = MnuIntelAMTWebInterface_Click
                                                   };

            // This reboot item uses MnuIntelAMTReboot_Click, a different handler from the
            // MnuIntelAMTRemoteReboot_Click used by the plain entry in the remote-reboot submenu.
            this.MnuIntelAMTReboot.SvgName = SvgNames.Restart;
            this.MnuIntelAMTReboot.Name = "MnuIntelAMTReboot";
            this.MnuIntelAMTReboot.Text = UIResources.mnuIntelAMTReboot;
            this.MnuIntelAMTReboot.Command = new Command
                                             {
                                                 Target = this, Handler = MnuIntelAMTReboot_Click
                                             };

            this.MnuIntelAMTPowerUp.SvgName = SvgNames.Run;
            this.MnuIntelAMTPowerUp.Name = "MnuIntelAMTPowerUp";
            this.MnuIntelAMTPowerUp.Text = UIResources.mnuIntelAMTPowerUp;
            this.MnuIntelAMTPowerUp.Command = new Command
                                              {
                                                  Target = this, Handler = MnuIntelAMTPowerUp_Click
                                              };

            this.MnuIntelAMTPowerDown.SvgName = SvgNames.Shutdown;
            this.MnuIntelAMTPowerDown.Name = "MnuIntelAMTPowerDown";
            this.MnuIntelAMTPowerDown.Text = UIResources.mnuIntelAMTPowerDown;
            this.MnuIntelAMTPowerDown.Command = new Command
                                                {
                                                    Target = this, Handler = MnuIntelAMTPowerDown_Click
                                                };

            // MnuIntelAMTRemoteReboot is a parent without a Command. Its drop-down offers a plain
            // remote reboot followed by four reboot targets: BIOS, floppy redirection, CD
            // redirection and PXE.
            this.MnuIntelAMTRemoteReboot.Name = "MnuIntelAMTRemoteReboot";
            this.MnuIntelAMTRemoteReboot.Text = UIResources.mnuIntelAMTRemoteReboot;
            this.MnuIntelAMTRemoteReboot.DropDownItems.AddRange(new IToolStripMenuItem[]
                                                            {
                                                                this.MnuIntelAMTRemoteReboot2,
                                                                this.MnuIntelAMTRemoteRebootToBIOS,
                                                                this.MnuIntelAMTRemoteRebootToRedirectFloppy,
                                                                this.MnuIntelAMTRemoteRebootToRedirectCD,
                                                                this.MnuIntelAMTRemoteRebootToPXE
                                                            });

            // MnuIntelAMTRemoteReboot2 is the clickable plain-reboot entry inside the submenu. It
            // reuses the parent's mnuIntelAMTRemoteReboot text and is wired to
            // MnuIntelAMTRemoteReboot_Click, so the first line of the submenu carries the same
            // label as the submenu itself.
            this.MnuIntelAMTRemoteReboot2.Name = "MnuIntelAMTRemoteReboot2";
            this.MnuIntelAMTRemoteReboot2.Text = UIResources.mnuIntelAMTRemoteReboot;
            this.MnuIntelAMTRemoteReboot2.Command = new Command
                                                    {
                                                        Target = this, Handler = MnuIntelAMTRemoteReboot_Click
                                                    };

            // The four targeted reboot items get no icons, and each maps to its own handler.
            this.MnuIntelAMTRemoteRebootToBIOS.Name = "MnuIntelAMTRemoteRebootToBIOS";
            this.MnuIntelAMTRemoteRebootToBIOS.Text = UIResources.mnuIntelAMTRemoteRebootToBIOS;
            this.MnuIntelAMTRemoteRebootToBIOS.Command = new Command
                                                         {
                                                             Target = this, Handler = MnuIntelAMTRemoteRebootToBIOS_Click
                                                         };

            this.MnuIntelAMTRemoteRebootToRedirectFloppy.Name = "MnuIntelAMTRemoteRebootToRedirectFloppy";
            this.MnuIntelAMTRemoteRebootToRedirectFloppy.Text = UIResources.mnuIntelAMTRemoteRebootToRedirectFloppy;
            this.MnuIntelAMTRemoteRebootToRedirectFloppy.Command = new Command
                                                                   {
                                                                       Target = this, Handler = MnuIntelAMTRemoteRebootToRedirectFloppy_Click
                                                                   };

            this.MnuIntelAMTRemoteRebootToRedirectCD.Name = "MnuIntelAMTRemoteRebootToRedirectCD";
            this.MnuIntelAMTRemoteRebootToRedirectCD.Text = UIResources.mnuIntelAMTRemoteRebootToRedirectCD;
            this.MnuIntelAMTRemoteRebootToRedirectCD.Command = new Command
                                                               {
                                                                   Target = this, Handler = MnuIntelAMTRemoteRebootToRedirectCD_Click
                                                               };

            this.MnuIntelAMTRemoteRebootToPXE.Name = "MnuIntelAMTRemoteRebootToPXE";
            this.MnuIntelAMTRemoteRebootToPXE.Text = UIResources.mnuIntelAMTRemoteRebootToPXE;
            this.MnuIntelAMTRemoteRebootToPXE.Command = new Command
                                                        {
                                                            Target = this, Handler = MnuIntelAMTRemoteRebootToPXE_Click
                                                        };
        }

        #endregion
        #endregion

    }
}
