/*
 * Exposes the main window's menus and controls to callers through IClientService. It holds no
 * state of its own and reaches everything through the static ApplicationData.MainWindowController
 * and its menu managers. The Can* queries read the visible and enabled flags of edit menu items,
 * and the matching actions trigger those items or their manager methods, so a caller checks first
 * and then acts. Null-conditional chains make the Can* queries return false, and most actions do
 * nothing, while the main window controller is null.
 */
using System;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ClientService : NSObject, IClientService
    {
        public ClientService()
        {

        }

        /// <summary>
        /// Reports the class name through nameof, so the value follows a rename of the class.
        /// </summary>
        public string ServiceName
        {
            get => nameof(ClientService);
        }

        /// <summary>
        /// True only when the clipboard parent menu is visible and enabled and its copy item is
        /// both visible and enabled. A null anywhere in the chain does not compare equal to true,
        /// so it yields false.
        /// </summary>
        public bool ConnectionTreeViewCanCopy()
        {
            if (ApplicationData.MainWindowController?.MainMenuManager?.EditMenuManager != null)
            {
	            if (ApplicationData.MainWindowController?.MainMenuManager?.EditMenuManager?.MnuClipboard.Visible == true
                    && ApplicationData.MainWindowController?.MainMenuManager?.EditMenuManager?.MnuClipboard.Enabled == true
                    && ApplicationData.MainWindowController?.MainMenuManager?.EditMenuManager?.MnuClipboardCopy.Visible == true)
                {
                    return ApplicationData.MainWindowController?.MainMenuManager?.EditMenuManager?.MnuClipboardCopy.Enabled == true;
                }
            }

			return false;
        }

        /// <summary>
        /// Follows the delete-connection menu item: false unless the item is visible, otherwise the
        /// item's enabled flag.
        /// </summary>
        public bool ConnectionTreeViewCanDelete()
        {
            if (ApplicationData.MainWindowController?.MainMenuManager != null)
            {
                if (ApplicationData.MainWindowController?.MainMenuManager?.EditMenuManager != null)
                {
					if (ApplicationData.MainWindowController?.MainMenuManager?.EditMenuManager?.MnuDeleteConnection.Visible == true)
					{
						return ApplicationData.MainWindowController?.MainMenuManager?.EditMenuManager?.MnuDeleteConnection.Enabled == true;
					}
				}
			}

            return false;
        }

        /// <summary>
        /// Uses the same gating as ConnectionTreeViewCanCopy, applied to the paste item.
        /// </summary>
        public bool ConnectionTreeViewCanPaste()
        {
            if (ApplicationData.MainWindowController?.MainMenuManager?.EditMenuManager != null)
            {
                if ((ApplicationData.MainWindowController?.MainMenuManager?.EditMenuManager?.MnuClipboard.Visible == true)
                    && (ApplicationData.MainWindowController?.MainMenuManager?.EditMenuManager?.MnuClipboard.Enabled == true)
                    && (ApplicationData.MainWindowController?.MainMenuManager?.EditMenuManager?.MnuClipboardPaste.Visible == true))
                {
                    return ApplicationData.MainWindowController?.MainMenuManager?.EditMenuManager?.MnuClipboardPaste.Enabled == true;
                }
            }

			return false;
        }

        public void ConnectionTreeViewCopy()
        {
            if (ApplicationData.MainWindowController?.MainMenuManager?.EditMenuManager?.MnuClipboardCopy is ToolStripMenuItem mnuCopy)
            {
				ApplicationData.MainWindowController?.MainMenuManager?.EditMenuManager?.ClipboardCopy();
			}
        }

        /// <summary>
        /// Fires the delete menu item itself, with this service as sender, so the same handler runs
        /// as when the user picks the item.
        /// </summary>
        public void ConnectionTreeViewDelete()
        {
            if (ApplicationData.MainWindowController?.MainMenuManager?.EditMenuManager?.MnuDeleteConnection is ToolStripMenuItem mnuDelete)
            {
				mnuDelete.PerformAction(this);
			}
        }

        public void ConnectionTreeViewPaste()
        {
            if (ApplicationData.MainWindowController?.MainMenuManager?.EditMenuManager?.MnuClipboardCopy is ToolStripMenuItem mnuCopy)
            {
				ApplicationData.MainWindowController?.MainMenuManager?.EditMenuManager?.ClipboardPaste();
			}
        }

        /// <summary>
        /// Calls the create-workspace command handler directly with EventArgs.Empty. Nothing
        /// happens if any link down to the handler is null.
        /// </summary>
        public void CreateNewWorkspace(NSObject sender)
        {
            if (ApplicationData.MainWindowController?.MainMenuManager?.MnuWorkspacesCreate?.Command?.Handler != null)
            {
                ApplicationData.MainWindowController?.MainMenuManager?.MnuWorkspacesCreate?.Command?.Handler(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Runs whichever context menu item is bound to the Return key.
        /// </summary>
        public void ExecuteEnterContextMenuAction()
        {
			// Refreshes the enabled and hidden states first, so the check below sees current
			// values rather than stale ones.
			ApplicationData.MainWindowController?.ContextMenuManager?.SetControlStates();

			// Looks for the item whose key equivalent is "\r", the Return key. FirstOrDefault
			// gives null if there is none, and a null item fails the check below.
			var menu = ApplicationData.MainWindowController?.ContextMenuManager?
                .Menus
                .FirstOrDefault(cb => cb.KeyEquivalent == "\r") as NSMenuItem;

            if (menu?.Enabled == true && menu?.Hidden == false)
            {
                // With a delay of 0 the selector is queued on the run loop, so the action runs
                // after this method returns rather than inline.
                menu.Target.PerformSelector(menu.Action, menu, 0);
            }
        }

        public void FocusSearchField()
        {
            if (ApplicationData.MainWindowController?.tbSearch != null)
            {
                ApplicationData.MainWindowController?.tbSearch.Focus();
            }
        }

        /// <summary>
        /// Returns null when there is no main window controller.
        /// </summary>
        public IToolStripMenuItem[] GetEmbeddedMenuItems()
        {
	        return ApplicationData.MainWindowController?.EmbeddedMenuManager.Menus;
		}

        public bool IsMainWindow(NSWindow window)
        {
            if (window == null)
                return false;

            return window is MainWindowController.MainWindow;
        }

        public bool IsMainWindowController(NSWindowController controller)
        {
            if (controller == null)
                return false;

            return controller is MainWindowController;
        }

        /// <summary>
        /// Reaches the navigation view through the static DecoratorManager rather than through the
        /// main window controller.
        /// </summary>
        public void ReloadNavigationView()
        {
	        DecoratorManager.NavBarControlDecorator.NavigationViewController.ReloadViews();
		}

        public void SetEmbeddedMenuControlStates()
        {
			// Skipped when the main window controller is null.
			ApplicationData.MainWindowController?.EmbeddedMenuManager.SetControlStates();
		}
    }
}
