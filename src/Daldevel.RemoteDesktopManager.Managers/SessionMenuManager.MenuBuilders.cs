/*
 * Builds the menu items for session import and export, file and help commands, and actions on the
 * selected session. Each public method creates a MenuItemEx or BaseMenuItem, wires its Click
 * handler and, where needed, GetEnabled, GetImage, Subscribe or Unsubscriber callbacks, then
 * returns it; nothing runs until the menu queries or the user clicks it. Most file imports follow
 * one path: a read-only guard in some of them, a picker opened with
 * FileExplorerHelper.GetFilesName (a configure callback, then a result callback), an importer, a
 * warning when nothing is found, SelectImportSessionList, and finally a source refresh. Handlers
 * share the Source, DataSource, ConnectionManager.DataSource, mw, ActionManager and
 * PopupWindowManager.Instance of the enclosing manager, and they read them when clicked, not when
 * built. A small value type, EmbeddedConnectionConnected, carries the state of one opened
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Daldevel.FreeRDP;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Importers;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Microsoft.Win32;
using Client;
using RemoteDesktopManager.AddOn;
using static Daldevel.RemoteDesktopManager.Views.PreferenceGeneralController;
using System.Security;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public partial class SessionMenuManager : BaseMenuManager
    {
        #region Import

        /// <summary>
        /// Clicking this item only asks the current Source, used as an IConnectionSource, to
        /// refresh its view with false; the item itself holds no discovery logic and keeps no
        /// state.
        /// </summary>
        public MenuItemEx AddtNewSessionNetWork()
        {
            var importmenu = new MenuItemEx { Text = Properties.MsgResources.NewSessionNetworkDiscovery };
            importmenu.Click += delegate
            {
                ((IConnectionSource)Source).RefreshView(false);
            };
            return importmenu;
        }

        /// <summary>
        /// Asks for a target file name first and only then gathers the sessions to export, writing
        /// them with FSMRdpImporter.Export; an empty selection or a blank file name ends the click
        /// without writing anything or showing a message.
        /// </summary>
        public MenuItemEx ExportToFSMButton()
        {
            var menu = new MenuItemEx { Text = Properties.MsgResources.FSM };
            menu.Click += delegate
            {
                CSVFileNameViewController controller = new CSVFileNameViewController();

                // Only Cancel stops here; any other dialog result, not just OK, continues to the
                // export steps.
                if (DialogHelper.RunSheetForController(controller) != Client.DialogResult.Cancel)
                {
                    var collection = SelectExportSessionList();
                    // A zero-length selection returns silently, before the file name is even read.
                    if (collection.Length <= 0)
                        return;
                    string fileName = controller.CvsFileName;
                    // A null or empty file name also ends the click without a warning.
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        var item = new FSMRdpImporter();
                        item.Export(fileName, collection);
                    }
                }
            };
            return menu;
        }

        /// <summary>
        /// Creates the password import item, which loads credentials from a spreadsheet or CSV file
        /// through ConnectionManager; the file type alone decides which importer runs.
        /// </summary>
        public MenuItemEx ImportPassword()
        {
            var importmenu = new MenuItemEx { Text = Properties.MsgResources.Password };
            importmenu.Click += delegate
                                    {
                                        // Because && binds tighter than ||, this reads DataSource
                                        // == null || (!IsSaving && IsReadOnly): a read-only source
                                        // that is saving at that moment is still let through. A
                                        // blocked click refreshes the read-only status on the
                                        // source and returns before any file dialog opens.
                                        if (ConnectionManager.DataSource == null || !ConnectionManager.DataSource.IsSaving && ConnectionManager.DataSource.IsReadOnly)
                                        {
                                            ((GenericConnectionSource)Source).UpdateReadOnlyStatus();
                                            return;
                                        }

                                        // GetFilesName takes two callbacks: the first configures
                                        // the picker before it is shown, the second receives the
                                        // chosen paths. Multiselect is allowed, but only
                                        // fileNames[0] is read below, so any extra files are
                                        // ignored.
                                        FileExplorerHelper.GetFilesName(mw,
                                            controller =>
                                            {
                                                controller.FileTypeFilters.Add(Properties.MsgResources.AllFiles, new List<string> { "*.*" });
                                                controller.AllowMultiselect = true;
                                            }, fileNames =>
                                            {
                                                // A cancelled picker yields null or an empty array;
                                                // both end the import quietly.
                                                if (fileNames == null || fileNames.Length == 0)
                                                    return;

                                                string fileName = fileNames[0];
                                                // The extension is lower-cased before each
                                                // comparison below, so ".XLSX" or ".Csv" match as
                                                // well.
                                                string extension = FileUtils.GetExtension(fileName);

                                                // ReSharper disable once PossibleNullReferenceException
                                                if (extension.ToLower() == ".xls" || extension.ToLower() == ".xlsx")
                                                {
                                                    // Importer failures become a warning captioned
                                                    // Password instead of leaving the click handler;
                                                    // nothing is imported in that case.
                                                    try
                                                    {
                                                        ConnectionManager.ImportXlsPassword(fileName);
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Core.QuestionMessageDialog.ShowWarningMessage(ex.Message, Properties.MsgResources.Password);
                                                    }
                                                }
                                                else if (extension.ToLower() == ".csv")
                                                {
                                                    // CSV files need an explicit confirmation first;
                                                    // only Cancel aborts, any other answer goes on to
                                                    // the import.
                                                    var choice = Core.QuestionMessageDialog.ShowQuestionMessage(
                                                      Properties.MsgResources.ImportCredentialInfo,
                                                      Properties.MsgResources.Password,
                                                      Client.DialogResult.OK, Client.DialogResult.Cancel);

                                                    if (choice == Client.DialogResult.Cancel)
                                                        return;

                                                    try
                                                    {
                                                        // The column array fixes the expected CSV layout:
                                                        // the first column is read as Folder, then User,
                                                        // Password and Name, in that order. Changing this
                                                        // order changes how every imported row is mapped.
                                                        ConnectionManager.ImportCsvPassword(fileName, new[]
                                                        { 
                                                            CsvPasswordImporter.CsvColumn.Folder,
                                                            CsvPasswordImporter.CsvColumn.User,
                                                            CsvPasswordImporter.CsvColumn.Password,
                                                            CsvPasswordImporter.CsvColumn.Name
                                                        });

                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Core.QuestionMessageDialog.ShowWarningMessage(ex.Message, Properties.MsgResources.Password);
                                                    }
                                                }
                                            });
                                    };
            return importmenu;
        }

        /// <summary>
        /// Builds a submenu of third-party JSON importers from the external import settings. The
        /// settings are loaded once, when the menu is built, so later edits to them only appear
        /// after the menu is created again.
        /// </summary>
        public MenuItemEx ImportJson()
        {
            var setting = new ImportSettings();
            setting.LoadExternalSettings();

            // CreateMenu gets the setting keys and a callback that receives each key together with
            // the menu item created for it; the callback fills that item with children.
            return BaseManager.CreateMenu(setting.ImportSetting.Keys,
                (importerKey, menuItem) =>
                {
                    string[] config = setting.ImportSetting[importerKey];
                    // Each entry must hold a format name plus at least one description name; a
                    // shorter array leaves that key's item without children. Example: {"Fmt", "a",
                    // "b"} gives a "Fmt" submenu with two entries, built from a.json and b.json.
                    if (config.Length < 2)
                        return;

                    string formatName = config[0];
                    // ArrayUtils.Skip drops the first element, the format name, leaving only the
                    // description names.
                    var jsonDescriptions = ArrayUtils.Skip(config, 1);

                    var formatMenu = new MenuItemEx { Text = formatName } as BaseMenuItem;
                    menuItem.Children.Add(formatMenu);

                    foreach (var ha in jsonDescriptions)
                    {
                        // Description files are read while the menu is built, from
                        // Settings/ThirdParty under the parent of IoFolderPath, with ".json"
                        // appended to the entry: entry "a" becomes
                        // {IoFolderPath}/../Settings/ThirdParty/a.json.
                        var description = Kernel.ConnectionService.GetJsonDescriptionFromFile(
                            $"{ConnectionInfoHelper.IoFolderPath}/../Settings/ThirdParty/{ha}.json", Properties.MsgResources.GenericAll);

                        // The visible text of each entry is the Name read from its description
                        // file, not the entry string from the settings.
                        var mi = new BaseMenuItem { Text = description.Name };
                        ToolStripMenuItem item = mi;
                        formatMenu.Children.Add(item);
                        // foreach gives every iteration its own description variable, so each
                        // click handler keeps the description of its own entry.
                        item.Click += delegate (object sender, EventArgs e)
                        {
                            // Same read-only guard as the password import: the click stops unless
                            // the data source exists and is either saving or writable.
                            if (ConnectionManager.DataSource == null || !ConnectionManager.DataSource.IsSaving && ConnectionManager.DataSource.IsReadOnly)
                            {
                                ((GenericConnectionSource)Source).UpdateReadOnlyStatus();
                                return;
                            }

                            FileExplorerHelper.GetFilesName(mw,
                                controller =>
                                {
                                    // The description's own filter is added first, with an
                                    // all-files filter after it as a fallback.
                                    controller.FileTypeFilters.Add(description.Description, description.Extensions);
                                    controller.FileTypeFilters.Add(Properties.MsgResources.AllFiles, new List<string> { "*.*" });
                                    controller.AllowMultiselect = true;
                                    controller.CheckFileExist = true;
                                },
                                fileNames =>
                                {
                                    if (fileNames == null || fileNames.Length == 0)
                                        return;
                                    string fileName = fileNames[0];

                                    // The chosen description drives how ImportConnection parses
                                    // the file, so one file can give different results under
                                    // different entries.
                                    Business.Connection[] connections = Kernel.ConnectionService.ImportConnection(fileName, description);

                                    if (ArrayUtils.IsNullOrEmpty(connections))
                                    {
                                        // An empty or null result shows a warning that ends with
                                        // the file path and stops before any selection dialog
                                        // opens.
                                        QuestionMessageDialog.ShowWarningMessage(string.Concat(Properties.MsgResources.NoSessionFound, " ", fileName));
                                        return;
                                    }

                                    // The clicked entry is passed as the menu context to the
                                    // selection step; the source is updated only when that step
                                    // returns true.
                                    bool ret = SelectImportSessionList((sender as ToolStripMenuItem), connections);
                                    if (ret)
                                        Source.AfterSourceUpdated(true);
                                });
                        };
                    }
                });
        }

        /// <summary>
        /// Creates the DropBear import entry, whose Click is wired straight to the ImportDropBear
        /// handler.
        /// </summary>
        public MenuItemEx ImportJsonDropbear()
        {
            var importmenu = new MenuItemEx { Text = Properties.MsgResources.DropBear };
            // Each & becomes &&, the usual escape for a literal ampersand in menu text, so the
            // character is shown instead of being read as a mnemonic marker.
            importmenu.Text = importmenu.Text.Replace("&", "&&");
            importmenu.Click += ImportDropBear;
            return importmenu;
        }

        /// <summary>
        /// Imports sessions from an RDCMan file. RDCMImporter supplies the picker filters, only the
        /// first chosen file is read, and an empty result warns with the file path.
        /// </summary>
        public MenuItemEx ImportRDCMan()
        {
            var importmenu = new MenuItemEx { Text = Properties.MsgResources.RDCManager };
            importmenu.Click += (sender, e) =>
                {
                    FileExplorerHelper.GetFilesName(mw,
                        x =>
                        {
                            RDCMImporter.GetFileFilter(x.FileTypeFilters);
                            x.CheckFileExist = true;
                        },
                        fileNames =>
                        {
                            if (fileNames == null || fileNames.Length == 0)
                                return;

                            Business.Connection[] list = RDCMImporter.Import(fileNames[0]);
                            if (ArrayUtils.IsNullOrEmpty(list))
                            {
                                QuestionMessageDialog.ShowWarningMessage(string.Concat(Properties.MsgResources.NoSessionFound, " ", fileNames[0]));
                                return;
                            }

                            // Only the selection step and the source update sit inside this try;
                            // their exceptions are logged silently and the user sees nothing.
                            try
                            {
                                if (SelectImportSessionList(sender as ToolStripMenuItem, list))
                                    Source.AfterSourceUpdated(true);
                            }
                            catch (Exception ex)
                            {
                                LogService.LogSilentError(ex);
                            }
                        });
                };
            return importmenu;
        }

        /// <summary>
        /// Imports a RoyalTS document, choosing one of three importers by the file extension; the
        /// picker offers only files with RoyalDocumentExtension.
        /// </summary>
        public MenuItemEx ImportRoyalTS()
        {
            var importmenu = new MenuItemEx { Text = Properties.MsgResources.RoyalTs };
            importmenu.Click += delegate (object sender, EventArgs e)
            {
                FileExplorerHelper.GetFilesName(mw,
                    controller =>
                    {
                        // The filter pattern is built by putting "*" in front of
                        // RoyalDocumentExtension.
                        controller.FileTypeFilters.Add(Properties.MsgResources.RoyalTsImportFileType, new List<string> { $"*{BaseRoyalTsImporter.RoyalDocumentExtension}" });
                        controller.CheckFileExist = true;
                    },
                    fileNames =>
                    {
                        if (fileNames == null || fileNames.Length == 0)
                            return;

                        string fileName = fileNames[0];
                        // A picker that returns an empty first path is treated the same as a
                        // cancel.
                        if (string.IsNullOrEmpty(fileName))
                            return;

                        Business.Connection[] connections;
                        string ext = FileUtils.GetExtension(fileName);
                        // The checks use Contains on the lower-cased extension and run in order,
                        // so an extension matching both constants goes to the V2 importer; an
                        // extension matching neither, or an empty one, falls through to
                        // RoyalTSImporter.
                        if (!string.IsNullOrEmpty(ext) && ext.ToLower().Contains(BaseRoyalTsImporter.RoyalDocumentExtension))
                        {
                            connections = RoyalTSV2Importer.Import(fileName);
                        }
                        else if (!string.IsNullOrEmpty(ext) && ext.ToLower().Contains(Business.Importers.RoyalTSV3Importer.RoyalDocumentExtensionV3))
                        {
                            connections = RoyalTSV3Importer.Import(fileName);
                        }
                        else
                        {
                            connections = RoyalTSImporter.Import(fileName);
                        }

                        // Whichever importer ran, an empty or null result warns with the file path
                        // and stops.
                        if (ArrayUtils.IsNullOrEmpty(connections))
                        {
                            QuestionMessageDialog.ShowWarningMessage(Properties.MsgResources.NoSessionFound + " " + fileName);
                            return;
                        }

                        var ret = SelectImportSessionList(sender as IToolStripMenuItem, connections);
                    });
            };
            return importmenu;
        }

        /// <summary>
        /// Overridable entry that passes the first chosen file to ImportRDCManFree; it shares its
        /// picker filters with ImportRDCMan.
        /// </summary>
        public virtual MenuItemEx ImportRDCManagerFreeRemoteDesktopManager()
        {
            var importmenu = new MenuItemEx { Text = Core.Resources.RDCManFree };
            importmenu.Text = importmenu.Text.Replace("&", "&&");
            importmenu.Click += (sender, e) =>
                {
                    FileExplorerHelper.GetFilesName(mw,
                        x =>
                        {
                            RDCMImporter.GetFileFilter(x.FileTypeFilters);
                            x.CheckFileExist = true;
                        },
                        fileNames =>
                        {
                            // Null, empty, or whitespace-only first paths all end the click before
                            // ImportRDCManFree is reached.
                            if (fileNames == null || fileNames.Length == 0 || string.IsNullOrWhiteSpace(fileNames[0]))
                            {
                                return;
                            }
                            ImportRDCManFree(fileNames[0]);
                        });
                };
            return importmenu;
        }

        /// <summary>
        /// Imports Jump Desktop sessions from any chosen file; JumpDesktopImporter does all parsing
        /// and the picker applies no format filter.
        /// </summary>
        public MenuItemEx ImportJumpDeskop()
        {
            var importmenu = new MenuItemEx { Text = Properties.MsgResources.JumpDesktop };
            importmenu.Click += delegate (object sender, EventArgs e)
            {
                FileExplorerHelper.GetFilesName(mw,
                    controller =>
                    {
                        controller.FileTypeFilters.Add(Properties.MsgResources.AllFiles, new List<string> { "*.*" });
                        controller.CheckFileExist = true;
                    },
                    fileNames =>
                    {
                        if (fileNames == null || fileNames.Length == 0)
                            return;

                        if (string.IsNullOrEmpty(fileNames[0]))
                            return;
                        try
                        {
                            // Both the import and the selection step run inside the try, so an
                            // exception from either is logged silently without a message to the
                            // user.
                            var connections = JumpDesktopImporter.Import(fileNames[0]);

                            if (ArrayUtils.IsNullOrEmpty(connections))
                                QuestionMessageDialog.ShowWarningMessage(Properties.MsgResources.NoSessionFound + " " + fileNames[0]);

                            if (SelectImportSessionList(sender as MenuItemEx, connections))
                                Source.AfterSourceUpdated(true);
                        }
                        catch (Exception ex)
                        {
                            LogService.LogSilentError(ex);
                        }
                    });
            };
            return importmenu;
        }

        /// <summary>
        /// Overridable variant of the Jump Desktop import: it escapes &amp; in its text, stops
        /// after the empty-result warning through the else branch, and refreshes the view with
        /// RefreshView(true) instead of AfterSourceUpdated.
        /// </summary>
        public virtual MenuItemEx ImportJDeskopFreeRemoteDesktopManager()
        {
            var importmenu = new MenuItemEx { Text = Properties.MsgResources.JumpDesktop };
            importmenu.Text = importmenu.Text.Replace("&", "&&");
            importmenu.Click += delegate (object sender, EventArgs e)
            {
                FileExplorerHelper.GetFilesName(mw,
                    controller =>
                    {
                        controller.FileTypeFilters.Add(Properties.MsgResources.AllFiles, new List<string> { "*.*" });
                        controller.CheckFileExist = true;
                    },
                    fileNames =>
                    {
                        if (fileNames == null || fileNames.Length == 0)
                            return;

                        if (string.IsNullOrEmpty(fileNames[0]))
                            return;
                        try
                        {
                            var connections = JumpDesktopImporter.Import(fileNames[0]);

                            if (ArrayUtils.IsNullOrEmpty(connections))
                            {
                                QuestionMessageDialog.ShowWarningMessage(Properties.MsgResources.NoSessionFound + " " + fileNames[0]);
                            }
                            else
                            {
                                // The view is refreshed only when the selection step reports that
                                // sessions were taken.
                                if (SelectImportSessionList((sender as Client.ToolStripMenuItem), connections))
                                    ((IConnectionSource)Source).RefreshView(true);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogService.LogSilentError(ex);
                        }
                    });
            };
            return importmenu;
        }

        /// <summary>
        /// Builds the custom import submenu the same way ImportJson does, but from CustomSetting,
        /// and refreshes with RefreshView(true) after a successful selection.
        /// </summary>
        public MenuItemEx ImportTreeView()
        {
            var setting = new ImportSettings();
            setting.LoadExternalSettings();

            return BaseManager.CreateMenu(setting.CustomSetting.Keys,
                (importerKey, menuItem) =>
                {
                    string[] config = setting.CustomSetting[importerKey];
                    // Entries with fewer than two strings get no submenu: one format name and at
                    // least one description name are required.
                    if (config.Length < 2)
                        return;

                    string formatName = config[0];
                    var jsonDescriptions = ArrayUtils.Skip(config, 1);

                    var formatMenu = new MenuItemEx { Text = formatName } as BaseMenuItem;
                    menuItem.Children.Add(formatMenu);

                    foreach (var ha in jsonDescriptions)
                    {
                        var description = Kernel.ConnectionService.GetJsonDescriptionFromFile(
                            $"{ConnectionInfoHelper.IoFolderPath}/../Settings/ThirdParty/{ ha}.json", Properties.MsgResources.GenericAll);

                        var mi = new BaseMenuItem { Text = description.Name };
                        ToolStripMenuItem item = mi;
                        formatMenu.Children.Add(item);
                        item.Click += delegate (object sender, EventArgs e)
                                          {
                                              // Same read-only guard as the other imports: the
                                              // click stops unless the data source exists and is
                                              // either saving or writable.
                                              if (ConnectionManager.DataSource == null || !ConnectionManager.DataSource.IsSaving && ConnectionManager.DataSource.IsReadOnly)
                                              {
                                                  ((GenericConnectionSource)Source).UpdateReadOnlyStatus();
                                                  return;
                                              }

                                              FileExplorerHelper.GetFilesName(mw,
                                                  controller =>
                                                      {
                                                          controller.FileTypeFilters.Add(description.Description, description.Extensions);
                                                          controller.FileTypeFilters.Add(Properties.MsgResources.AllFiles, new List<string> { "*.*" });
                                                          controller.AllowMultiselect = true;
                                                          controller.CheckFileExist = true;
                                                      },
                                                  fileNames =>
                                                      {
                                                          if (fileNames == null || fileNames.Length == 0)
                                                              return;
                                                          string fileName = fileNames[0];

                                                          // Parsing depends entirely on the description of the
                                                          // clicked entry, so each entry can read a different
                                                          // file layout.
                                                          var connections = Kernel.ConnectionService.ImportConnection(fileName, description);

                                                          if (ArrayUtils.IsNullOrEmpty(connections))
                                                          {
                                                              QuestionMessageDialog.ShowWarningMessage(string.Concat(Properties.MsgResources.NoSessionFound, " ", fileName));
                                                              return;
                                                          }

                                                          bool ret = this.SelectImportSessionList(sender as ToolStripMenuItem, connections);
                                                          if (ret)
                                                              ((IConnectionSource)this.Source).RefreshView(true);
                                                      });
                                          };
                    }
                });
        }

        /// <summary>
        /// Imports sessions from an mRemote file picked through an all-files filter.
        /// </summary>
        public MenuItemEx ImportMRemoteMenu()
        {
            var importmenu = new MenuItemEx { Text = Properties.MsgResources.MRemote };
            importmenu.Click += delegate (object sender, EventArgs e)
            {
                FileExplorerHelper.GetFilesName(mw,
                    controller =>
                    {
                        controller.FileTypeFilters.Add(Properties.MsgResources.AllFiles, new List<string> { "*.*" });
                        controller.CheckFileExist = true;
                    },
                    fileNames =>
                    {
                        if (fileNames == null || fileNames.Length == 0)
                            return;

                        string fileName = fileNames[0];
                        if (string.IsNullOrEmpty(fileName))
                            return;
                        Business.Connection[] connections;
                        bool isPortInName = false;
                        try
                        {
                            // The importer also reports through isPortInName whether ports were
                            // found inside names; that case shows a warning, but the imported
                            // connections are still used.
                            connections = MRemoteImporter.Import(fileName, out isPortInName);

                            if (isPortInName)
                                QuestionMessageDialog.ShowWarningMessage(Properties.MsgResources.PortOnName);
                        }
                        catch (Exception ex)
                        {
                            // A parse failure is logged, then reported with the invalid-file
                            // message in a question dialog, and the import ends with no
                            // connections.
                            LogService.LogSilentError(ex);
                            QuestionMessageDialog.ShowQuestionMessage(Properties.MsgResources.InvalidMRemotenFile, Properties.MsgResources.MRemote);
                            return;
                        }


                        // An empty or null result warns with the file path and stops before the
                        // selection step.
                        if (ArrayUtils.IsNullOrEmpty(connections))
                        {
                            QuestionMessageDialog.ShowWarningMessage(Properties.MsgResources.NoSessionFound + " " + fileName);
                            return;
                        }

                        var ret = SelectImportSessionList(sender as ToolStripMenuItem, connections);
                    });
            };
            return importmenu;
        }

        /// <summary>
        /// Imports SecureCRT sessions after the same read-only guard as the other imports.
        /// </summary>
        public MenuItemEx ImportSecureCrt()
        {
            var importmenu = new MenuItemEx { Text = Properties.MsgResources.SecureCrt };
            importmenu.Click += delegate (object sender, EventArgs e)
                                    {
                                        if (ConnectionManager.DataSource == null || !ConnectionManager.DataSource.IsSaving && ConnectionManager.DataSource.IsReadOnly)
                                        {
                                            ((GenericConnectionSource)Source).UpdateReadOnlyStatus();
                                            return;
                                        }

                                        FileExplorerHelper.GetFilesName(mw,
                                            controller =>
                                            {
                                                controller.FileTypeFilters.Add(Properties.MsgResources.AllFiles, new List<string> { "*.*" });
                                                controller.CheckFileExist = true;
                                            },
                                            fileNames =>
                                            {
                                                if (fileNames == null || fileNames.Length == 0)
                                                    return;

                                                string fileName = fileNames[0];
                                                if (string.IsNullOrEmpty(fileName))
                                                    return;
                                                Business.Connection[] connections = null;
                                                try
                                                {
                                                    // Importer exceptions are logged and end the click
                                                    // without any message; an empty result then gets the
                                                    // usual no-session warning with the file path.
                                                    connections = SecureCrtImporter.Import(fileName);
                                                }
                                                catch (Exception ex)
                                                {
                                                    LogService.LogSilentError(ex);
                                                    return;
                                                }

                                                if (ArrayUtils.IsNullOrEmpty(connections))
                                                {
                                                    QuestionMessageDialog.ShowWarningMessage(Properties.MsgResources.NoSessionFound + " " + fileName);
                                                    return;
                                                }

                                                // The selection step is called with the clicked item
                                                // as context; no refresh is made afterwards.
                                                SelectImportSessionList((sender as ToolStripMenuItem), connections);
                                            });
                                    };
            return importmenu;
        }

        /// <summary>
        /// Despite the item text, the click reads a connection list through DbImportViewController
        /// and hands the sessions the user picks, processed through the given action, to
        /// ServerManager.Export under the chosen database name.
        /// </summary>
        public MenuItemEx ImportServerInfo(Action<Business.Connection> action)
        {
            var importServer = new MenuItemEx { Text = Properties.MsgResources.LegacyServer };
            importServer.Click += delegate
            {
                if (ConnectionManager.DataSource == null || !ConnectionManager.DataSource.IsSaving && ConnectionManager.DataSource.IsReadOnly)
                {
                    ((GenericConnectionSource)Source).UpdateReadOnlyStatus();
                    return;
                }

                var controller = new DbImportViewController();
                // Only an OK result proceeds; Cancel or any other result ends the click.
                if (DialogHelper.RunSheetForController(controller) == Client.DialogResult.OK)
                {
                    // This SelectImportSessionList overload takes the controller's list and the
                    // action and returns the chosen sessions; a count of zero ends the click.
                    var collection = SelectImportSessionList(controller.ConnectionList, action);
                    if (collection.Count == 0)
                        return;
                    string dbName = controller.DBName;
                    ServerManager serverManager = new ServerManager();
                    // A blank database name skips the export, so the ServerManager instance
                    // created above is then left unused.
                    if (!string.IsNullOrEmpty(dbName))
                    {
                        serverManager.Export(dbName, collection);
                    }
                }
            };

            return importServer;
        }
        #endregion

        #region Export

        /// <summary>
        /// Exports the sessions from SelectExportSessionList to a file name chosen in a save
        /// dialog, through MRemoteExporter.
        /// </summary>
        public MenuItemEx ExportMRemote()
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.MRemote_mrXml2 };
            mi.Click += delegate (object sender, EventArgs e)
                            {
                                FileExplorerHelper.SetFileName(mw,
                                    controller =>
                                    {
                                        controller.FileTypeFilters.Add(Properties.MsgResources.MRemote_mrXml, new List<string> { ".mrxml" });
                                    },
                                    fileName =>
                                    {
                                        // A cancelled save dialog gives a null or empty name, and
                                        // nothing is exported.
                                        if (!string.IsNullOrEmpty(fileName))
                                        {
                                            MRemoteExporter.Export(fileName, SelectExportSessionList());
                                        }
                                    });
                            };

            return mi;
        }

        
        /// <summary>
        /// Server export that mirrors the FSM export flow: file name dialog first, then the session
        /// list, with the same silent exits for an empty list or a blank name.
        /// </summary>
        public MenuItemEx ExportDaldevelServer()
        {
            var mi = new MenuItemEx { Text = "Daldevel Server" };
            mi.Click += delegate
            {
                CSVFileNameViewController controller = new CSVFileNameViewController();

                if (DialogHelper.RunSheetForController(controller) != Client.DialogResult.Cancel)
                {
                    var collection = SelectExportSessionList();
                    if (collection.Length <= 0)
                        return;
                    string fileName = controller.CvsFileName;
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        // The fully qualified name selects the ServerManager from the ApiWrapper
                        // namespace, a different type from the ServerManager used in
                        // ImportServerInfo.
                        var item = new Daldevel.Server.ApiWrapper.ServerHelper.ServerManager();
                        item.Export(fileName, collection);
                    }
                }
            };

            return mi;
        }

        #endregion

        #region File Menu

        /// <summary>
        /// Opens the command line generator as a non-modal sheet, with a fresh controller on every
        /// click; the Tag keeps the DataSource value read when the item was built.
        /// </summary>
        public MenuItemEx CommandLine()
        {
            var menuItem = new MenuItemEx { Text = Properties.MsgResources.CommandLineGenerator, Tag = DataSource };
            menuItem.Click += delegate
                                  {
                                      DialogHelper.RunSheetForNonModalController(new Daldevel.RemoteDesktopManager.Business.CommandLine.CommandLineGenratorViewController());
                                  };

            return menuItem;
        }

        /// <summary>
        /// Opens the SFTP browser as a non-modal sheet, seeded with an RDPFileEntity that is
        /// created with a fixed name on each click.
        /// </summary>
        public MenuItemEx RebexClient()
        {
            var menuItem = new MenuItemEx { Text = Properties.MsgResources.MenuItemRadadSFTPBrowser, Tag = DataSource };
            menuItem.Click += delegate
            {
                DialogHelper.RunSheetForNonModalController(new RebexClientViewController(new Daldevel.RemoteDesktopManager.Business.Entities.RDPFileEntity("$ExternalClient")));
            };

            return menuItem;
        }

        /// <summary>
        /// Opens quick navigation: an already registered search popup is shown in search-all mode,
        /// otherwise the main window creates the quick search window.
        /// </summary>
        public MenuItemEx QuickNavigationButton()
        {
            var menu = new Daldevel.RemoteDesktopManager.MenuItemEx { Text = Properties.MsgResources.QuickNavigation };
            menu.Click += (sender, e) =>
            {
                if (PopupWindowManager.Instance.ContainsPopup(typeof(DialogSearchWindow)))
                    PopupWindowManager.Instance.ShowPopUp(typeof(DialogSearchWindow), DialogSearchWindow.SearchAll);
                else
                {
                    mw.QuickSearchWindow();
                }
            };

            return menu;
        }

        /// <summary>
        /// Starts the new data source wizard and, on success, adds the data source file it
        /// produced.
        /// </summary>
        public MenuItemEx NewDataSourceFromControllerStandalone()
        {
            var menu = new Daldevel.RemoteDesktopManager.MenuItemEx { Text = Properties.MsgResources.NewDatabaseGeneric };
            menu.Click += (sender, e) =>
            {
                var dataSourceViewController = new WizardNewDataSourceViewController();

                // Cancelled is read right after construction and before the sheet is shown, so a
                // controller that cancels itself while initializing never opens.
                if (!dataSourceViewController.Cancelled)
                {
                    var result = DialogHelper.RunSheetForController(dataSourceViewController);
                    if (result != Client.DialogResult.Cancel)
                    {
                        // The previous data source state is copied from DialogHelper before
                        // AddDataSource runs; this happens even when no path comes back.
                        DataSourceManager.PreviousDataSourceState = DialogHelper.PreviousDataSourceState;

                        // A wizard that finishes without a JSON path counts as a failure; the
                        // error is shown through Kernel.SafeInvoke instead of being called
                        // directly.
                        if (!string.IsNullOrEmpty(dataSourceViewController.DataSourceJsonFullPath))
                        {
                            AddDataSource(dataSourceViewController.DataSourceJsonFullPath, dataSourceViewController.Portable);
                        }
                        else
                        {
                            Kernel.SafeInvoke(() => QuestionMessageDialog.ShowErrorMessage(Properties.MsgResources.UnableToCreateNewDataSource));
                        }
                    }
                }
            };

            return menu;
        }

        /// <summary>
        /// Runs the import data source wizard with the same flow as
        /// NewDataSourceFromControllerStandalone, plus an optional store pull afterwards.
        /// </summary>
        public MenuItemEx ImportDataSourceFromControllerStandalone()
        {
            var menu = new Daldevel.RemoteDesktopManager.MenuItemEx { Text = Properties.MsgResources.ImportDataSource };
            menu.Click += (sender, e) =>
            {
                var dataSourceViewController = new WizardImportViewController();

                if (!dataSourceViewController.Cancelled)
                {
                    var result = DialogHelper.RunSheetForController(dataSourceViewController);

                    if (result != Client.DialogResult.Cancel)
                    {
                        DataSourceManager.PreviousDataSourceState = DialogHelper.PreviousDataSourceState;

                        if (!string.IsNullOrEmpty(dataSourceViewController.DataSourceJsonFullPath))
                        {
                            AddDataSource(dataSourceViewController.DataSourceJsonFullPath, dataSourceViewController.Portable);

                            // PullStore acts on DataSourceManager.CurrentDataSource as it stands
                            // after AddDataSource returns, and only when the wizard asked for it.
                            if (dataSourceViewController.PullStore)
                                PullStore(DataSourceManager.CurrentDataSource);
                        }
                        else
                        {
                            Kernel.SafeInvoke(() => QuestionMessageDialog.ShowErrorMessage(Properties.MsgResources.UnableToCreateNewDataSource));
                        }
                    }
                }
            };

            return menu;
        }

        /// <summary>
        /// Creates a two-state toggle that mirrors ActionManager.Loop and clears the data source
        /// loop flag when the item is unsubscribed.
        /// </summary>
        public MenuItemEx SessionManagerSupportLoop()
        {
            var mi = new MenuItemMultiState<bool> { Text = "$Loop" };

            mi.Click +=
                delegate
                    {
                        // The item state flips first and is then written to ActionManager.Loop, so
                        // after each click both hold the same value.
                        mi.State = !mi.State;

                        ActionManager.Loop = mi.State;
                    };

            // The subscription callback reads ActionManager.Loop back, so changes made elsewhere
            // are shown by the item.
            mi.Subscribe(() => ActionManager.Loop);

            mi.Unsubscriber +=
                delegate
                {
                    // Without a data source the unsubscribe handler does nothing; otherwise it
                    // clears Loop on the data source at once.
                    if (ConnectionManager.DataSource != null)
                    {
                        ConnectionManager.DataSource.Loop = false;

                        // The reopen and refresh are deferred with DelayBeginInvoke, and the
                        // lambda reads ConnectionManager.DataSource again when it finally runs,
                        // not the instance checked above.
                        mw.DelayBeginInvoke(() =>
                        {
                            ConnectionManager.DataSource.OpenRecentManager(DialogHelper.Parent);
                            Source.AfterSourceUpdated();
                        });
                    }
                };

            return mi;
        }

        /// <summary>
        /// Toggles the preferences popup: a registered and visible popup is hidden, in every other
        /// case it is shown anchored to this item.
        /// </summary>
        public MenuItemEx Preference()
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.GenericPreferences };
            mi.Click +=
                (sender, args) =>
                {
                    if (PopupWindowManager.Instance.ContainsPopup(typeof(PreferencesTabbedViewController)) &&
                        PopupWindowManager.Instance.IsPopupShown(typeof(PreferencesTabbedViewController)))
                        PopupWindowManager.Instance.HidePopup(typeof(PreferencesTabbedViewController));
                    else
                        PopupWindowManager.Instance.ShowPopUp(typeof(PreferencesTabbedViewController), mi);

                    // The main menu is refreshed after either branch, so items tied to the popup
                    // state match the new state.
                    mw.UpdateMainMenu();
                };

            return mi;
        }

        /// <summary>
        /// Overridable reporting entry that opens the report sheet only when ActionManager reports
        /// the latest version; otherwise the user gets a warning and nothing opens.
        /// </summary>
        public virtual MenuItemEx Reporting()
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.Reporting, Image = Images.GetImage("Icon_GenericReport_16") };
            mi.Click += (sender, args) =>
            {
                if (!ActionManager.IsLatestVersion)
                {
                    QuestionMessageDialog.ShowWarningMessage(Properties.MsgResources.ReportingNewVersionMessage);
                    return;
                }

                // The report sheet is run inside CustomThreadedDialog.Create, and the click
                // compares the DialogResult it returns with Cancel.
                if (CustomThreadedDialog.Create(() => DialogHelper.RunSheetForController(new ReportViewController())) == Client.DialogResult.Cancel)
                    return;
            };

            return mi;
        }

        #endregion

        /// <summary>
        /// Applies one background image to connections the user picks. The image is loaded before
        /// the selection dialog opens, so a bad file stops the click before any list is shown.
        /// </summary>
        public MenuItemEx AllSessionImage(Action<Business.Connection> action)
        {
            var importmenu = new MenuItemEx { Text = Properties.MsgResources.Image };
            importmenu.Click += delegate (object sender, EventArgs e)
            {
                FileExplorerHelper.GetFileName(mw,
                    controller =>
                    {
                        // The picker offers only .bmp, .jpg and .png files and requires the chosen
                        // file to exist.
                        controller.FileTypeFilters.Add(Properties.MsgResources.Image, new List<string> { "*.bmp", "*.jpg", "*.png" });
                        controller.CheckFileExist = true;
                    },
                    fileName =>
                    {
                        if (!string.IsNullOrEmpty(fileName))
                        {
                            Image image;
                            try
                            {
                                // A load failure is shown as an error with the Import caption and
                                // ends the click before any connection is touched.
                                image = Image.FromFile(fileName);
                            }
                            catch (Exception exc)
                            {
                                QuestionMessageDialog.ShowErrorMessage(exc.Message, Properties.MsgResources.MainMenuItemImport);
                                return;
                            }

                            var items = new ImportItemCollection();

                            // The candidates come from GetSelectedConnectionsOrAll; every one
                            // starts checked, and the Tag keeps the connection so that picked rows
                            // can be mapped back to it.
                            foreach (Business.Connection connection in ((IConnectionSource)Source).GetSelectedConnectionsOrAll())
                            {
                                var idray = new ImportItem
                                {
                                    Name = connection.Name,
                                    Hostname = connection.HostOrSubItemName,
                                    Tag = connection,
                                    IsChecked = true
                                };
                                items.Add(idray);
                            }

                            var controller = new ImportItemsViewController(items);
                            // Any result other than OK discards the choice, and no connection is
                            // changed.
                            if (DialogHelper.RunSheetForController(controller) != Client.DialogResult.OK)
                                return;

                            foreach (ImportItem item in controller.SelectedImportItems)
                            {
                                var connection = (Business.Connection)item.Tag;
                                // Every picked connection receives the same Image instance, not a
                                // copy of it.
                                connection.BackgroundImage = image;

                                // The callback is optional and runs once per picked connection,
                                // before the single source update below.
                                action?.Invoke(connection);
                            }

                            ((IConnectionSource)Source).AfterSourceUpdated();
                        }
                    });
            };

            return importmenu;
        }

        #region About Dialog

        /// <summary>
        /// Toggles the about popup the same way the preferences item does, then refreshes the main
        /// menu.
        /// </summary>
        public MenuItemEx AboutDialog()
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.About + FreeRDP.AppNameLink + "..." };
            mi.Click += delegate
                            {
                                if (PopupWindowManager.Instance.ContainsPopup(typeof(SplashScreenViewController)) &&
                                   PopupWindowManager.Instance.IsPopupShown(typeof(SplashScreenViewController)))
                                    PopupWindowManager.Instance.HidePopup(typeof(SplashScreenViewController));
                                else
                                    PopupWindowManager.Instance.ShowPopUp(typeof(SplashScreenViewController), mi);


                                mw.UpdateMainMenu();
                            };

            return mi;
        }

        public MenuItemEx CopyDebugInfo()
        {
            // The item text is built once, when the menu is created, from the application name and
            // the device identifier.
            var mi = new MenuItemEx { Text = Properties.MsgResources.CopyToClipboard + ":" + Kernel.CurrentApplicationName + " " + Kernel.LocalDevice.IdentifierHumanReadable };
            mi.Click += delegate
            {
                // The clipboard gets a comma-separated record of label and value pairs: "Debug
                // Info,<app> <version>,ComputerID,<device id>,OS,<OS
                // name>,<RuntimeInformation.OSDescription>". Any comma inside a value shifts the
                // fields for whoever splits the record.
                Clipboard.Text = "Debug Info," + Kernel.CurrentApplicationName + " " + Kernel.CurrentApplicationVersion.ToString() + ",ComputerID," + Kernel.LocalDevice.IdentifierHumanReadable + ",OS," + Xamarin.Mac.Core.ProcessHelper.GetOsName() + "," + RuntimeInformation.OSDescription;
            };

            return mi;
        }

        /// <summary>
        /// Shows the documentation popup; when it is not registered yet, the item is passed as its
        /// anchor.
        /// </summary>
        public MenuItemEx AboutUserGuideMenuItem()
        {
            var help = new MenuItemEx { Text = Properties.MsgResources.UserGuide };
            help.Click += delegate (object sender, EventArgs e)
            {
                if (PopupWindowManager.Instance.ContainsPopup(typeof(DocumentationViewController)))
                    PopupWindowManager.Instance.ShowPopUp(typeof(DocumentationViewController));
                else
                    PopupWindowManager.Instance.ShowPopUp(typeof(DocumentationViewController), help);

            };

            return help;
        }

        public MenuItemEx AboutReleaseNoteMenuItem()
        {
            // Uses the Action property instead of a Click handler; the release note location from
            // ManualRepository is opened with Process.Start.
            return new MenuItemEx { Text = Properties.MsgResources.HistoryReleaseNote, Action = () => Process.Start(ManualRepository.HistoryReleaseNote) };
        }

        /// <summary>
        /// Toggles the shortcuts popup: it is hidden when already registered and visible, and
        /// otherwise shown anchored to this item.
        /// </summary>
        public MenuItemEx AboutShortcutMenuItem()
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.Shortcuts };
            mi.Click += (sender, e) =>
             {
                 if (PopupWindowManager.Instance.ContainsPopup(typeof(ShortcutViewController)) && PopupWindowManager.Instance.IsPopupShown(typeof(ShortcutViewController)))
                     PopupWindowManager.Instance.HidePopup(typeof(ShortcutViewController));
                 else
                     PopupWindowManager.Instance.ShowPopUp(typeof(ShortcutViewController), mi);
             };

            return mi;
        }

        #endregion


        /// <summary>
        /// Builds the control center entry. The user and security group controllers are created and
        /// wired once, at build time, and every click reuses the same pair in a new
        /// ControlCenterViewController.
        /// </summary>
        public MenuItemEx ControlCenter()
        {
            var manageUsersViewController = new ManageUsersViewController();
            var securityGroupsViewController = new SecurityGroupsViewController();

            // The group controller saves its state through the source manager's persister, except
            // in the standard view, where the current Source acts as the persister.
            if (!ConnectionSourceManager.Instance.IsShowForStandard)
            {
                securityGroupsViewController.StatePersister = ConnectionSourceManager.Instance.SourceStatePersister;
            }
            else
            {
                securityGroupsViewController.StatePersister = Source;
            }

            // The group view asks for the first user selected in the users grid each time it needs
            // one; with no selection, or a selection that is not an RdmUser, it gets null.
            securityGroupsViewController.GetRdmUserAction = () => manageUsersViewController.UserGrid.SelectedItems.FirstOrDefault() as RdmUser;
            manageUsersViewController.SecurityGroupsViewController = securityGroupsViewController;

            // These values are read when the menu is built; a null data source leaves the security
            // group null thanks to ?., and a data source switched later is not picked up by these
            // controllers.
            securityGroupsViewController.DataSource = ConnectionManager.DataSource;
            securityGroupsViewController.SecurityGroup = ConnectionManager.DataSource?.LoggedInUserGroup;
            manageUsersViewController.DataSource = ConnectionManager.DataSource;

            var menuItem = new Daldevel.RemoteDesktopManager.MenuItemEx { Text = Properties.MsgResources.ControlCenter, Tag = DataSource };
            menuItem.Click += delegate
                                    {
                DialogHelper.RunSheetForNonModalController(new ControlCenterViewController(securityGroupsViewController, manageUsersViewController));
            };


            // The item is enabled only when a data source exists and SecurityManager says the
            // current user is an administrator.
            menuItem.GetEnabled += delegate
                                       {
                                           if (DataSource != null && SecurityManager.IsAdministrator())
                                           {
                                               return true;
                                           }
                                           return false;
                                       };

            return menuItem;
        }
        /// <summary>
        /// Imports FSM sessions through MASCImportViewController after the usual read-only guard,
        /// and refreshes the source when the selection step takes sessions.
        /// </summary>
        public MenuItemEx ImportFromFSM()
        {
            var importmenu = new MenuItemEx { Text = Properties.MsgResources.FSM };
            importmenu.Click += delegate
            {
                if (ConnectionManager.DataSource == null || !ConnectionManager.DataSource.IsSaving && ConnectionManager.DataSource.IsReadOnly)
                {
                    ((GenericConnectionSource)Source).UpdateReadOnlyStatus();
                    return;
                }

                var controller = new MASCImportViewController();
                if (DialogHelper.RunSheetForController(controller) == Client.DialogResult.OK)
                {
                    var collection = controller.GetConnectionsFromFileName();
                    // Only a null collection gets the no-session warning, which here has no file
                    // name; an empty non-null collection goes on to the selection step.
                    if (collection == null)
                    {
                        QuestionMessageDialog.ShowWarningMessage(Properties.MsgResources.NoSessionFound);
                        return;
                    }

                    bool ret = SelectImportSessionList(collection);
                    if (ret)
                        Source.AfterSourceUpdated(true);
                }
            };
            return importmenu;
        }


        #region Session Menu

        /// <summary>
        /// Toggles the search popup. An existing registered popup is reused in search-all mode;
        /// otherwise a new window is built, filtered to the type of the selected connection.
        /// </summary>
        public MenuItemEx AllSessionSearch()
        {
            DialogSearchWindow dlg = null;
            var mi = new MenuItemEx { Text = Properties.MsgResources.SearchGeneric };
            mi.GetImage += () => Images.GetImage("Icon_GenericSearch_16");

            mi.Click +=
                delegate
                    {
                        if (PopupWindowManager.Instance.ContainsPopup(typeof(DialogSearchWindow)) && PopupWindowManager.Instance.IsPopupShown(typeof(DialogSearchWindow)))
                            PopupWindowManager.Instance.HidePopup(typeof(DialogSearchWindow));
                        else
                        {
                            if (PopupWindowManager.Instance.ContainsPopup(typeof(DialogSearchWindow)))
                            {
                                PopupWindowManager.Instance.ShowPopUp(typeof(DialogSearchWindow), DialogSearchWindow.SearchAll);
                            }
                            else
                            {
                                // The new window searches the selected data source, fixes its
                                // group filter to the connection type name of the selected node
                                // and hides that filter, so the user cannot change it; the item is
                                // the anchor.
                                dlg = new DialogSearchWindow
                                {
                                    Source = Source.SelectedDataSource,
                                    GroupFilter = ((Business.Connection)Source.SelectedNode).ConnectionType.Name,
                                    HideGroupFilter = true,
                                    PopupRelativeElement = mi
                                };

                                PopupWindowManager.Instance.ShowPopUp(dlg);
                            }

                            // The main menu is refreshed only after a popup is shown, not in the
                            // branch that hides it.
                            mw.UpdateMainMenu();
                        }
                    };

            // Unsubscribing hides the popup, the subscription reports whether it is visible, and
            // the item is enabled only while a connection is selected.
            mi.Unsubscriber += () => PopupWindowManager.Instance.HidePopup(typeof(DialogSearchWindow));
            mi.Subscribe(delegate { return PopupWindowManager.Instance.IsPopupShown(typeof(DialogSearchWindow)); });
            mi.GetEnabled += () => Source.SelectedConnection != null;

            return mi;
        }

        /// <summary>
        /// Checks out the selected connection after any pending cleanup, then passes it to the
        /// caller's action.
        /// </summary>
        public MenuItemEx AllSessionCheckOut(Action<Business.Connection> action)
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.GenericSessionCheckOut };
            mi.GetImage += () => Images.GetImage((Images.GenericUserLock16_Name));
            mi.Click += delegate
                            {
                                // A failed cleanup of the current selection cancels the whole
                                // click.
                                if (!ActionManager.TryCleanupSelectedConnection())
                                    return;

                                Business.Connection connection = ((Business.Connection)Source.SelectedConnection);

                                // The data source refreshes its connection before the checked-out
                                // test below, so the test uses refreshed state.
                                DataSource.RefreshConnection();

                                // A connection that is already checked out, or that the user
                                // cannot edit, is left alone and the action is not called.
                                if (!connection.CheckedOut && ConnectionManager.CanEdit(connection))
                                {
                                    connection.CheckOut();
                                    action(connection);
                                }
                            };

            // Enabled only when a connection is selected and not checked out, the source is
            // persistent with session check-out turned on, and the user can edit the connection.
            mi.GetEnabled += delegate
                                 {
                                     return Source.SelectedConnection != null && !((Business.Connection)Source.SelectedConnection).CheckedOut &&
                                         Source is IPersistentConnectionSource && ((IPersistentConnectionSource)Source).IsSessionCheckOutEnabled &&
                                         ConnectionManager.CanEdit(Source.SelectedConnection as Business.Connection);
                                 };

            return mi;
        }

        /// <summary>
        /// Checks the selected connection back in after the caller's action has run on it.
        /// </summary>
        public MenuItemEx AllSessionCheckIn(Action<Business.Connection> action)
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.GenericSessionCheckIn };
            mi.GetImage += () => Images.GetImage((Images.GenericUserLock16_Name));

            mi.Click +=
                delegate
                    {
                        // Order matters: the action still sees the checked-out connection, then
                        // CheckIn runs, then the source is told the connection changed.
                        action((Business.Connection)Source.SelectedConnection);
                        ((Business.Connection)Source.SelectedConnection).CheckIn();
                        Source.PostUpdateConnection((Business.Connection)Source.SelectedConnection);
                    };
            mi.GetEnabled +=
                delegate
                    {
                        // Enabled when the selected connection is checked out and the logged-in
                        // user is either the user who checked it out or an administrator; with no
                        // selection it is disabled.
                        return Source.SelectedConnection == null
                                   ? false
                                   : ((((Business.Connection)Source.SelectedConnection).CheckOutUser == DataSource.LoggedInUser ||
                                      ConnectionManager.DataSource.IsAdministrator(DataSource.LoggedInUser))
                                      && ((Business.Connection) Source.SelectedConnection).CheckedOut);
                    };

            return mi;
        }

        /// <summary>
        /// Replaces credentials on the connections from GetSelectedConnectionsOrAll after a
        /// confirmation and a batch dialog that is prefilled from the first of them.
        /// </summary>
        public MenuItemEx AllSessionCredentialGestion()
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.CredentialResolverEdit };

            mi.GetImage += () => Images.GetImage((Images.GenericUserLock16_Name));

            mi.Click +=
                delegate
                    {
                        var connections = Source.GetSelectedConnectionsOrAll();

                        // More than one connection gives a message formatted with the count, for
                        // example 3, while a single connection uses the fixed single-connection
                        // text; anything but Yes ends the click.
                        if (CustomMessageDialog.ShowYesNoMessage(connections.Length > 1 ? String.Format(Properties.MsgResources.DoYouWantToChangeCurrentCredentialsOn, connections.Length, connections.ToString().ToLower()) : Properties.MsgResources.CredentialChangeConnection, Properties.MsgResources.CredentialChangeWarningConnection,
                           true) != Client.DialogResult.Yes)
                            return;

                        var controller = new BatchEditChangeCredentialViewController();

                        // The dialog starts with the first connection's user name, password,
                        // domain (only when its credentials implement IWithDomain) and credential
                        // references; leaving it with anything but OK ends the click before any
                        // change.
                        if (connections.Length > 0)
                        {
                            controller.UserName = connections.First().Credentials.UserName;
                            controller.Password = connections.First().Credentials.Password;
                            controller.Domain = (connections.First().Credentials as IWithDomain)?.Domain;
                            controller.CredentialConnectionID = connections.First().CredentialConnectionID;
                            controller.CredentialConnectionGroup = connections.First().CredentialConnectionGroup;
                            controller.CredentialDynamicValue = connections.First().CredentialDynamicValue;
                            controller.CredentialDynamicDescription = ((Business.Connection)connections.First()).CredentialDynamicDescription;
                            controller.CredentialPrivateVaultSearchString = connections.First().CredentialPrivateVaultSearchString;

                            if (DialogHelper.RunSheetForController(controller) != Client.DialogResult.OK)
                                return;
                        }

                        // The same values are written to every connection, whatever each one held
                        // before.
                        foreach (Business.Connection connection in connections)
                        {
                            bool credentialChanged = connection.SetCredentials(controller.UserName, controller.Password, controller.Domain);

                            connection.CredentialConnectionID = controller.CredentialConnectionID;
                            connection.CredentialConnectionGroup = controller.CredentialConnectionGroup;

                            connection.CredentialDynamicValue = controller.CredentialDynamicValue;
                            connection.CredentialDynamicDescription = controller.CredentialDynamicDescription;
                            connection.CredentialPrivateVaultSearchString = controller.CredentialPrivateVaultSearchString;

                            // When a dynamic credential value is set, the credential connection ID
                            // is replaced by the dialog's dynamic connection ID, overriding the ID
                            // assigned two lines earlier.
                            if (!string.IsNullOrEmpty(connection.CredentialDynamicValue))
                            {
                                connection.CredentialConnectionID = controller.CredentialDynamicConnectionID;
                            }
                        }


                        ((IConnectionSource)Source).AfterSourceUpdated(true);
                    };


            // Limited to administrators, and only while GetSelectedConnectionsOrAll returns at
            // least one connection.
            mi.GetEnabled += delegate
                                 {
                                     return SecurityManager.IsAdministrator() && ((IConnectionSource)Source).GetSelectedConnectionsOrAll().Length > 0;
                                 };



            return mi;
        }

        /// <summary>
        /// Assigns the security group chosen in a batch dialog to the connections from
        /// GetSelectedConnectionsOrAll.
        /// </summary>
        public MenuItemEx AllSessionSecurityGroupGestion()
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.SecurityGroupGestionGeneric };
            // GetImage is assigned with = here, replacing any earlier handler, whereas the other
            // items add theirs with +=.
            mi.GetImage = () => Core.Images.Resources.GenericLock_16;
            mi.Click += delegate
                            {
                                var controller = new BatchEditSecurityGroupViewController();
                                controller.DataSource = Source.DataSource;
                                // The dialog starts at the logged-in user's own group.
                                controller.SecurityGroup = DataSource.LoggedInUserGroup;
                                if (DialogHelper.RunSheetForController(controller) != Client.DialogResult.OK)
                                    return;

                                // Only an OK result reaches this line, and every connection gets
                                // the same group before one update call.
                                Source.GetSelectedConnectionsOrAll().ForEach(aConnection => aConnection.SecurityGroup = controller.SecurityGroup);
                                ((IConnectionSource)Source).AfterSourceUpdated();
                            };


            // Enabled when security group management is on for the data source, at least one
            // connection is returned, and the current user may manage the current nodes.
            mi.GetEnabled +=
                delegate
                    {
                        return ConnectionManager.DataSource.IsSecurityGroupManagementEnabled &&
                               ((IConnectionSource)Source).GetSelectedConnectionsOrAll().Length > 0 && ((GenericConnectionSource)Source).CanCurrentUserManageCurrentNodes();
                    };

            return mi;
        }
        
        
        /// <summary>
        /// Copies the selected connection's password, then always runs connection cleanup.
        /// </summary>
        public MenuItemEx AllSessionCopyPassword()
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.CopyPassword };
            mi.GetImage += () => Images.GetImage(Images.Generic_Copy_16_Name);
            mi.Click += delegate
                            {
                                var connection = ((Business.Connection)Source.SelectedConnection);
                                // Copy failures are only written to the debug log, so cleanup
                                // still runs after a failed copy and the user sees no message.
                                try
                                {
                                    ActionManager.CopyPassword(connection);
                                }
                                catch (Exception ex)
                                {
                                    LogService.LogDebug(ex);
                                }

                                ActionManager.CleanupConnection(connection, "User clicked Copy Password menu");
                            };
            // The enabled state is decided entirely by ActionManager.CanCopyPassword for the
            // selected connection.
            mi.GetEnabled += delegate
                             {
                                 return ActionManager.CanCopyPassword((Business.Connection)Source.SelectedConnection);
                             };

            return mi;
        }

        /// <summary>
        /// Copies the user name with the same pattern as the password copy: failures logged at
        /// debug level, cleanup always run, and enablement decided by ActionManager.
        /// </summary>
        public MenuItemEx AllSessionCopyUsername()
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.CopyUserName };
            mi.GetImage += () => Images.GetImage(Images.Generic_Copy_16_Name);
            mi.Click += delegate
                            {
                                var connection = ((Business.Connection)Source.SelectedConnection);

                                try
                                {
                                    ActionManager.CopyUserName(connection);
                                }
                                catch (Exception ex)
                                {
                                    LogService.LogDebug(ex);
                                }

                                ActionManager.CleanupConnection(connection, "User clicked Copy Username menu");
                            };
            mi.GetEnabled += delegate
                             {
                                 return ActionManager.CanCopyUserName((Business.Connection)Source.SelectedConnection);
                             };

            return mi;
        }

        /// <summary>
        /// Copies user name and password together, following the same log, cleanup and enablement
        /// pattern as the two copy items above.
        /// </summary>
        public MenuItemEx AllSessionCopyUsernameAndPassword()
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.UsernamePassword };
            mi.GetImage += () => Images.GetImage(Images.Generic_Copy_16_Name);
            mi.Click += delegate
                            {
                                var connection = ((Business.Connection)Source.SelectedConnection);

                                try
                                {
                                    ActionManager.CopyUserNameAndPassword(connection);
                                }
                                catch (Exception ex)
                                {
                                    LogService.LogDebug(ex);
                                }

                                ActionManager.CleanupConnection(connection, "User clicked Copy Password And User menu");
                            };
            mi.GetEnabled += delegate
                             {
                                 return ActionManager.CanCopyUserNameAndPassword((Business.Connection)Source.SelectedConnection);
                             };

            return mi;
        }

        /// <summary>
        /// Sets one new host name on every connection from GetSelectedConnectionsOrAll, inside a
        /// data source batch.
        /// </summary>
        public MenuItemEx AllSessionChangeHostname(Action<Business.Connection> action)
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.ChangeHostname };
            mi.Click += delegate
                            {
                                if (!ActionManager.TryCleanupSelectedConnection())
                                    return;
                                var controller = new BatchEditChangeHostNameViewController();
                                controller.DataSource = Source.DataSource;

                                var connections = Source.GetSelectedConnectionsOrAll();
                                // The dialog is prefilled with the first connection's host; with
                                // no connections it starts with whatever default the controller
                                // has.
                                if (connections.Length > 0)
                                    controller.HostName = ((Business.Connection)connections.First()).Host;

                                if (DialogHelper.RunSheetForController(controller) != Client.DialogResult.OK)
                                    return;

                                // A second warning follows the dialog; only No aborts, any other
                                // answer goes on to change every connection.
                                if (CustomMessageDialog.ShowYesNoMessage(Properties.MsgResources.BatchEditConnectionChangeHostnameMessage, Properties.MsgResources.Warning, true) == Client.DialogResult.No)
                                    return;


                                try
                                {
                                    // EndBatch sits in finally, so the batch is closed even when
                                    // the host change or the action throws partway through the
                                    // list.
                                    Source.DataSource.BeginBatch();
                                    foreach (Business.Connection connection in connections)
                                    {
                                        // The port is read before Host is assigned and written
                                        // back only when positive. Example: port 3390 is restored
                                        // to 3390 after the change, while 0 is left as the Host
                                        // setter leaves it.
                                        int port = connection.HostPort;
                                        connection.Host = controller.HostName;

                                        if (port > 0)
                                            connection.HostPort = port;

                                        action(connection);
                                    }
                                }
                                finally
                                {
                                    Source.DataSource.EndBatch();
                                }
                            };

            // Enabled when connections are returned, the selected connection allows host override,
            // and the source is not a persistent source of the DaldevelServer type.
            mi.GetEnabled += delegate
                             {
                                 return Source.GetSelectedConnectionsOrAll().Length > 0 && ((Business.Connection)Source.SelectedConnection)?.IsHostOverrideEnabled == true &&
                                        !((Source is IPersistentConnectionSource) &&
                                        ((IPersistentConnectionSource)Source).PersistentSourceType == PersistentSourceType.DaldevelServer);
                             };

            return mi;
        }

        /// <summary>
        /// Edits a connection and, when the edit is accepted, commits it against a snapshot taken
        /// before editing, then offers to spread the changes to linked or dynamic connections.
        /// </summary>
        public virtual MenuItemEx AllSessionEditThisSessionMenuItem(Func<Business.Connection> getConnection, Func<Business.Connection, bool> action)
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.EditSessionGeneric };
            mi.GetImage += () => Images.Get(ConnectionManager.GetWorkingIcon((Business.Connection)Source.SelectedConnection));
            mi.Click += delegate
                            {
                                // The edited connection comes from getConnection, not from the
                                // selection; a null result ends the click.
                                var connection = getConnection();
                                if (connection == null)
                                    return;

                                if (!ActionManager.TryCleanupSelectedConnection())
                                    return;

                                // The clone is the pre-edit snapshot; it is handed to the cached
                                // check-in and serves as the old state for the link type and
                                // dynamic updates below.
                                var savedData = (Business.Connection)connection.Clone();
                                // The action returns true only when the edit is to be kept; false
                                // skips all of the follow-up steps.
                                if (action(connection))
                                {
                                    Source.DataSource.CheckInCachedConnection(connection, savedData);
                                    
                                    Source.AfterSourceUpdated(true);
                                    if (connection.LinkType == LinkType.Shared)
                                    {
                                        // Connections with a shared link type ask whether to
                                        // update the linked ones; only Yes starts that update.
                                        if (MessageBoxService.ShowYesNoMessage(Properties.MsgResources.EditConnectionFullLinkTypeQuestion, Properties.MsgResources.EditSessionGeneric,
                                           true) == Client.DialogResult.Yes)
                                            ConnectionManager.UpdateLinkTypes(savedData);
                                    }

                                    if (connection.ConnectionType.DynamicType == ConnectionType.Dynamic)
                                    {
                                        // For dynamic connection types the user is asked whether
                                        // to apply the new settings to every dynamic connection,
                                        // with both the new and the saved state passed.
                                        if (QuestionMessageHelper.QuestionYesNo(Properties.MsgResources.ApplyConnectionSettingsToAllDynamicConnections, Properties.MsgResources.Warning) == Client.DialogResult.Yes)
                                            ConnectionManager.UpdateDynamicConnections(connection, savedData);
                                    }
                                    // The edited connection is selected again after the updates,
                                    // so the view points back at it.
                                    Source.AfterSelect(connection);
                                }
                                
                            };


            // Enablement checks the current selection, which can differ from the connection
            // getConnection returns on a click.
            mi.GetEnabled += delegate
                             {
                                 return ((Business.Connection)Source.SelectedConnection) != null;
                             };

            return mi;
        }
        
        
        
        public MenuItemEx AllSessionConnectAll()
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.GenericAllConnectAll };
            // Connects every visible connection through ActionManager with its default argument.
            mi.Click += delegate { ActionManager.ConnectAllVisible(); };

            return mi;
        }

        public MenuItemEx AllSessionConnectAllUngroupedTabOnly()
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.GenericAllConnectAllWithoutGroup };
            mi.Click += delegate
                            {
                                // Same call as the previous item, but with true passed to
                                // ConnectAllVisible.
                                ActionManager.ConnectAllVisible(true);
                            };

            return mi;
        }

        #endregion

        #region External Tools
        /// <summary>
        /// The four external tool builders differ only in the two flags passed to
        /// GenerateExternalToolMenu: the first is true for the viewer variants, the second for the
        /// sub-tool variants.
        /// </summary>
        public BaseMenuItem AllSessionExternalMenuViewerTool()
        {
            return GenerateExternalToolMenu(true, false);
        }


        public BaseMenuItem AllSessionExternalMenuViewerSubTool()
        {
            return GenerateExternalToolMenu(true, true);
        }

        public BaseMenuItem AllSessionExternalMenuSessionTool()
        {
            return GenerateExternalToolMenu(false, false);
        }

        public BaseMenuItem AllSessionExternalMenuSessionSubTool()
        {
            return GenerateExternalToolMenu(false, true);
        }
        #endregion


        public MenuItemEx AllSessionSendCommand()
        {
            // The Tag holds the source through a WeakReference, so the item does not keep it
            // alive; the click sends its Target, which is null once the source has been collected.
            var mi = new MenuItemEx { Text = Properties.MsgResources.SendCommand, Tag = new WeakReference(Source) };
            mi.Click += delegate (object sender, EventArgs e)
                            {
                                ExecuteCommand(((WeakReference)((IMenuItemEx)sender).Tag).Target);
                            };

            return mi;
        }

        /// <summary>
        /// Copies the remote session details of the selected connection and then cleans it up.
        /// </summary>
        public MenuItemEx AllSessionRemoteSession()
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.CopyRemoteSessionDetails };
            mi.Click += delegate
                            {
                                var connection = ((Business.Connection)Source.SelectedConnection);
                                // The copy is outside the try, so its exceptions propagate; only a
                                // failing cleanup is caught and logged at debug level.
                                ActionManager.CopyRemoteSession(connection);
                                try
                                {
                                    ActionManager.CleanupConnection(connection, "User clicked Copy Remote Session menu");
                                }
                                catch (Exception ex)
                                {
                                    LogService.LogDebug(ex);
                                }

                            };
            mi.GetEnabled += delegate
                             {
                                 return ActionManager.CanCopyRemoteSession((Business.Connection)Source.SelectedConnection);
                             };

            return mi;
        }

        /// <summary>
        /// Duplicates the selected connection into the same data source and selects the copy.
        /// </summary>
        public MenuItemEx AllSessionDuplicate()
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.DuplicateImage };
            mi.Click += delegate
                            {
                                Business.Connection Connection1 = ((Business.Connection)Source.SelectedConnection);
                                if (Connection1 == null)
                                    return;
                                try
                                {
                                    Business.Connection clone = Connection1.Clone();

                                    // The clone is added with its own SharedTemplate, so a
                                    // templated connection stays tied to the same template.
                                    ConnectionManager.AddConnection(Source.DataSource, clone, clone.SharedTemplate);

                                    Source.AfterSourceUpdated(true);
                                    Source.AfterSelect(clone);
                                }
                                catch (InvalidOperationException e)
                                {
                                    Core.QuestionMessageDialog.ShowWarningMessage(e.Message);
                                }
                            };

            mi.GetEnabled += delegate
                             {
                                 // Enabled only when the selected tree node is itself a
                                 // Connection, not just when some connection is selected.
                                 return Source.SelectedConnection != null && Source.SelectedTreeNode is Business.Connection;
                             };

            return mi;
        }

        /// <summary>
        /// Shows information for the selected connection; both the action and the enabled test go
        /// through ActionManager.
        /// </summary>
        public MenuItemEx ConnectionInfo()
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.ConnectionInfo + "..." };
            mi.Click += delegate
                            {
                                ActionManager.ConnectionInfo((Business.Connection)Source.SelectedConnection);
                            };

            mi.GetEnabled += delegate
                             {
                                 return ActionManager.CanConnectionInfo((Business.Connection)Source.SelectedConnection);
                             };

            return mi;
        }



        /// <summary>
        /// Creates a new connection of the default type, lets the source prepare it, then passes it
        /// to the caller's action.
        /// </summary>
        public MenuItemEx AllSessionAddNewSession(Func<Business.Connection, Business.Connection> action)
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.AddNewSessionLight + "..." };
            mi.GetImage += () => Daldevel.RemoteDesktopManager.Images.Resources.Action_Add_16;

            mi.Click += delegate
            {
                try
                {
                    if (!ActionManager.TryCleanupSelectedConnection())
                        return;

                    // The connection takes its type from ConnectionInfoHelper.Instance and
                    // inherits the preferred data source name from Kernel.
                    var connection = new Daldevel.RemoteDesktopManager.Business.Connection(ConnectionInfoHelper.Instance.GetDefaultConnectionType(), false)
                    {
                        PreferredDataSourceName = Kernel.PreferredDataSourceName
                    };

                    // PostCreateConnection runs before the action, so the action gets the
                    // connection as the source has prepared it.
                    Source.PostCreateConnection(connection);
                    action(connection);
                }
                catch (InvalidOperationException e)
                {
                    Core.QuestionMessageDialog.ShowWarningMessage(e.Message);
                }
            };

            mi.GetEnabled += delegate
            {
                // Enabled when nothing is selected, or when the selected tree node is a connection
                // of a dynamic type.
                return Source.SelectedConnection == null || (Source.SelectedTreeNode is Business.Connection && ((Business.Connection)Source.SelectedTreeNode).ConnectionType.DynamicType == ConnectionType.Dynamic);
            };

            return mi;
        }


        #region Advanced

        /// <summary>
        /// Runs the caller's view switch on every connection tied to the clicked item; multi-select
        /// is enabled.
        /// </summary>
        public MenuItemEx AdvancedEmbeddedViewSwitch(Func<Business.Connection, ConnectionView> action)
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.AdvancedEmbeddedViewSwitch, IsMultiSelectEnabled = true };
            mi.GetImage += () => Images.Get(ConnectionManager.GetWorkingIcon((Business.Connection)Source.SelectedConnection));
            mi.Click += delegate (object sender, EventArgs e)
            {
                // AsParallel().ForAll runs the action on several threads at once with no set
                // order, so the action must tolerate concurrent calls.
                ActionManager.GetMenuItemConnections((MenuItemEx)sender).AsParallel().ForAll(x => action(x));
            };

            // Enabled while the item has at least one connection, as reported by
            // ActionManager.GetMenuItemConnections.
            mi.GetEnabled += () => ActionManager.GetMenuItemConnections(mi).Any();

            return mi;
        }

        #endregion

        /// <summary>
        /// Edits the selected connection through the source; failures are logged and shown as a
        /// warning instead of escaping the click.
        /// </summary>
        public MenuItemEx EditConnection()
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.PreferencesEdit };
            mi.Click += delegate
                            {
                                try
                                {
                                    Source.EditConnection();
                                }
                                catch (Exception ex)
                                {
                                    LogService.LogSilentError(ex);
                                    Core.QuestionMessageDialog.ShowWarningMessage(ex.Message);
                                }
                            };


            mi.GetEnabled += delegate
                             {
                                 // Requires a selected connection that ConnectionManager allows
                                 // the user to edit.
                                 return Source.SelectedConnection != null && ConnectionManager.CanEdit((Business.Connection)Source.SelectedConnection);
                             };

            return mi;
        }

        public MenuItemEx OpenMultipleSessions()
        {
            // Uses the Action property with OpenMultipleSessions_Click and allows multi-select.
            return new MenuItemEx { Text = Properties.MsgResources.OpenMultipleSessions, Action = OpenMultipleSessions_Click, IsMultiSelectEnabled = true };
        }

        public MenuItemEx DeleteSelectSession()
        {
            // Deletes the current selection through DeleteSelection_Click; enabled whenever a
            // connection is selected.
            var mi = new MenuItemEx { Text = Properties.MsgResources.DeleteSessionGeneric, IsMultiSelectEnabled = true };

            mi.Click += delegate (object sender, EventArgs e)
            {
                ((IMenuItemEx)sender).Visible = false;
                // The clicked item is hidden while the deletion runs and made visible again right
                // after it returns.
                DeleteSelection_Click();
                ((IMenuItemEx)sender).Visible = true;
            };

            mi.GetEnabled += delegate
            {
                return Source.SelectedConnection != null;
            };

            return mi;
        }

        /// <summary>
        /// Toggles hiding sessions that are not web terminal sessions in the connection source
        /// manager; it is always enabled.
        /// </summary>
        public MenuItemEx HideNonWebTerminalSession()
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.HideNonWebterminalSession };

            mi.Click += delegate (object sender, EventArgs e)
                        {
                            // MultiState flips first; true sets the hide flag and removes the
                            // nodes, false clears the flag and adds them back, so the flag is set
                            // before the nodes change.
                            mi.MultiState = !mi.MultiState;

                            if (mi.MultiState)
                            {
                                ConnectionSourceManager.Instance.HideNonWebTerminalSession = true;
                                ConnectionSourceManager.Instance.RemoveAllNonSpicyDirectNodes();
                            }
                            else
                            {
                                ConnectionSourceManager.Instance.HideNonWebTerminalSession = false;
                                ConnectionSourceManager.Instance.AddAllNonSpicyDirectNodes();
                            }
                        };

            mi.GetEnabled += delegate
                            {
                                return true;
                            };

            return mi;
        }


        /// <summary>
        /// Opens every connection returned by getConnections, asking first when there are many.
        /// </summary>
        public MenuItemEx AllSessionView(Func<IList<Business.Connection>> getConnections)
        {
#pragma warning disable 618
            // The BtnAllSessionViewEmbedded resource is marked obsolete; warning 618 is suppressed
            // only for this line.
            var mi = new MenuItemEx { Text = Properties.MsgResources.BtnAllSessionViewEmbedded };
#pragma warning restore 618

            mi.Click += delegate
                        {
                            try
                            {
                                var connections = getConnections();
                                // Fewer than five connections open right away, and the
                                // short-circuit means no dialog is created. At five or more a
                                // warning with the count in its caption, for example 7, must be
                                // answered Yes.
                                if (connections.Count < 5 || new CustomMessageDialog(Properties.MsgResources.AlertConnectionThresholdOpening)
                                    {
                                        Message2 = Properties.MsgResources.AlertLotConnectionThresholdOpening,
                                        Caption = string.Format(Properties.MsgResources.AlertConnectionThresholdOpeningTitleTrimmed, connections.Count),
                                        StandardButtons = StandardButtons.All,
                                        IconType = WindowIcon.Warning
                                    }.ShowModal() == Client.DialogResult.Yes)
                                {
                                    foreach (var con in connections)
                                    {
                                        // Each connection is opened with OpenConnectionMode.Force,
                                        // and the source is told about it straight after.
                                        Kernel.ActionManager.Connect(con, OpenConnectionMode.Force);
                                        Source.AfterOpen(con);
                                    }
                                }

                            }
                            finally
                            {
                                // The menu is refreshed in finally, so it also runs when the user
                                // declines or a connect call throws.
                                mw.UpdateMenu();
                            }
                        };

            // getConnections is called each time the enabled state is queried; null disables the
            // item, while an empty list leaves it enabled.
            mi.GetEnabled = () => getConnections() != null;

            return mi;
        }

        /// <summary>
        /// Builds the session shortcut submenu, whose children are rebuilt from the favorites each
        /// time it opens.
        /// </summary>
        public MenuItemEx SessionShortcut(Func<SpicyForm> GetCurrentForm)
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.SessionsShortcut };

            mi.PreOpen += delegate
            {
            // PreOpen clears the children first, so entries from an earlier opening never pile up.
            mi.Clear();

                foreach (Business.Connection connection in Favorite.Instance.ActiveItems)
                {
                    // Every entry carries a controller with the connection's shortcut key, marked
                    // accessible.
                    var miId = new MenuItemEx
                               {
                                   Controller = new Controller { Key = connection.ShortCutKey, Accessible = true }
                               };

                    if (connection is null)
                        continue;

                    miId.Click += delegate
                            {
                                try
                                {
                                    // A clone is opened, so the stored favorite is not changed by
                                    // the template merge below.
                                    var cur = connection.Clone();
                                    if (cur.LinkType == LinkType.Shared)
                                    {
                                        // SingleOrDefault throws InvalidOperationException when
                                        // several templates share the ID, and the catch below
                                        // turns that into a warning; no match leaves the clone as
                                        // it is.
                                        var userCurrentTemplate = Kernel.ConnectionManager.DataSource.ConnectionStore.Manager.AvailableTemplates.SingleOrDefault(x => x.ID == cur.SharedTemplate) as Business.Connection;
                                        if (userCurrentTemplate != null)
                                        {
                                            var cloned = userCurrentTemplate.Clone();
                                            // The cloned template is merged with the connection
                                            // and then replaces it, so the connection opened is
                                            // built on a template copy.
                                            cloned.MergeWithoutOverride(cur);
                                            cur = cloned;
                                        }
                                    }

                                    // These four query types open inside the current form's panel;
                                    // every other type is opened on its own.
                                    if (cur.ConnectionTypeName == "SQL Query" ||
                                        cur.ConnectionTypeName == "MySQL Query" || cur.ConnectionTypeName == "SQLite" || cur.ConnectionTypeName == "MySQL Query Server")
                                    {
                                        var spForm = GetCurrentForm();
                                        // With no current form the click returns early, but the
                                        // finally block still runs AfterOpen.
                                        if (spForm == null)
                                            return;
                                        // A form with no connection yet takes the connection's
                                        // name for its tab and container view; a form already in
                                        // use keeps its titles.
                                        if (spForm.ConnectedConnection == null)
                                        {
                                            spForm.TabText = cur.Name;
                                            spForm.SelectedContainerView.Text = cur.Name;
                                        }
                                        cur.FormName = spForm.Name;
                                        Kernel.ActionManager.Connect(cur, Daldevel.RemoteDesktopManager.OpenConnectionMode.Force, spForm.Panel);
                                    }
                                    else
                                    {
                                        Kernel.ActionManager.Connect(cur, Daldevel.RemoteDesktopManager.OpenConnectionMode.Force);
                                    }
                                }
                                catch (InvalidOperationException ex)
                                {
                                    Core.QuestionMessageDialog.ShowWarningMessage(ex.Message);
                                }
                                finally
                                {
                                    // AfterOpen gets the favorite itself, not the clone that was
                                    // connected, and runs on every exit path, including the early
                                    // return and a caught exception.
                                    Source.AfterOpen(connection);
                                }
                            };
                    mi.Add(miId);
                }
            };

            return mi;
        }

        #region Connections_Zone

        /// <summary>
        /// Opens the feedback flow through ActionManager; the sort key is set to "b3".
        /// </summary>
        public MenuItemEx Connections_Feedback()
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.GenericFeedback + "...", SortKey = "b3" };
            mi.Click += delegate
                            {
                                ActionManager.Feedback();
                            };

            return mi;
        }

        public MenuItemEx FAQ()
        {
            // Opens the FAQ location from ManualRepository with Process.Start when the Action
            // runs.
            return new MenuItemEx { Text = Properties.MsgResources.FrequentlyAskedQuestions, Action = () => { Process.Start(ManualRepository.FAQ); } };
        }
        
        public MenuItemEx Connections_EmailSupport()
        {
            // Opens a fixed mailto link through the shell with Process.Start.
            return new MenuItemEx { Text = Properties.MsgResources.EmailSupport, Action = () => { Process.Start("mailto:support@company.example"); } };
        }

        public MenuItemEx Connections_Forum()
        {
            // Opens a fixed forum web address through the shell with Process.Start.
            return new MenuItemEx { Text = Properties.MsgResources.Forum, Action = () => { Process.Start("https://forum.company.example/"); } };
        }

        #endregion

        #region Wayk
        /// <summary>
        /// Starts a session through ActionManager.WaykSession; the tooltip marks it as beta and its
        /// sort key is "b1".
        /// </summary>
        public MenuItemEx Connections_WaykSession()
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.WaykSession, Tooltip = "[Beta]", SortKey = "b1" };
            mi.Click += delegate
            {
                ActionManager.WaykSession();
            };

            return mi;
        }

        /// <summary>
        /// Starts a chat session through ActionManager.WaykChatSession; it is also marked beta,
        /// with sort key "b2".
        /// </summary>
        public MenuItemEx Connections_WaykChatSession()
        {
            var mi = new MenuItemEx { Text = Properties.MsgResources.WaykChat, Tooltip = "[Beta]", SortKey = "b2" };
            mi.Click += delegate
            {
                ActionManager.WaykChatSession();
            };

            return mi;
        }
        #endregion
    }
/// <summary>
/// Holds the state of one opened connection for IEmbeddedConnectionConnected: the connection,
/// whether it has an embedded view, whether it is connected, when it started, its title, the open
/// mode and an index. Every value is set in the constructor, and nothing in this type changes it
/// afterwards.
/// </summary>
public class EmbeddedConnectionConnected : Daldevel.RemoteDesktopManager.Services.IEmbeddedConnectionConnected
    {
        /// <summary>
        /// Copies each argument into its property as given, without checks, so a null connection or
        /// title is stored as null.
        /// </summary>
        public EmbeddedConnectionConnected(Daldevel.RemoteDesktopManager.Business.Connection connection, bool hasEmbeddedView, bool isConnected, DateTime startTime, string title, Daldevel.RemoteDesktopManager.OpenConnectionMode openConnectionMode, int index)
        {
            Connection = connection;
            HasEmbeddedView = hasEmbeddedView;
            IsConnected = isConnected;
            StartTime = startTime;
            Title = title;
            OpenConnectionMode = openConnectionMode;
            Index = index;
        }

        public Business.Connection Connection { get; }

        public bool HasEmbeddedView { get; }

        /// <summary>
        /// Index has a private setter, but the constructor is the only place here that assigns it.
        /// </summary>
        public int Index { get; private set; }

        public bool IsConnected { get; }

        /// <summary>
        /// Like Index, this is written only by the constructor despite its private setter.
        /// </summary>
        public OpenConnectionMode OpenConnectionMode { get; private set; }

        public DateTime StartTime { get; }

        public string Title { get; }
    }
}
