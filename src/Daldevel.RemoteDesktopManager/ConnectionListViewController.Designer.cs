#if MAC
using System;
using System.Collections.Generic;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    public partial class ConnectionListViewController
    {
        [Foundation.Register("ConnectionListOutlineView")]
        private class ConnectionListOutlineView : NSOutlineView
        {
            public ConnectionListOutlineView (IntPtr handle) : base (handle)
            {
            }

            public override NSMenu MenuForEvent(NSEvent theEvent)
            {
                var point = this.ConvertPointFromView(theEvent.LocationInWindow, null);
                var row = this.GetRow(point);
                var item = this.ItemAtRow(row) as NSTreeNode;

                if (item != null)
                {
                    var representedObject = item.RepresentedObject;
                    if (representedObject == null || representedObject is ListGroup)
                    {
                        return null;
                    }
                }

                return base.MenuForEvent(theEvent);
            }
        }

        private class SessionMenuDelegate : NSMenuDelegate
        {
            private readonly SessionMenuManager sessionMenuManager;

            public SessionMenuDelegate (SessionMenuManager sessionMenuManager)
            {
                this.sessionMenuManager = sessionMenuManager;
            }

            public override void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
            {
                
            }

            public override void MenuWillOpen(NSMenu menu)
            {
                if (this.sessionMenuManager != null)
                {
                    bool ret = this.sessionMenuManager.RefreshSessionTools();
                }
            }

            public override void NeedsUpdate(NSMenu menu)
            {
                menu.RemoveAllItems();

                this.sessionMenuManager.SetControlStates();

                var result = ((IEnumerable<IToolStripMenuItem>)this.sessionMenuManager.Menus).ForEach(x => menu.AddItem(x as Client.ToolStripMenuItem));
            }
        }

        private class ConnectionListOutlineDelegate : NSOutlineViewDelegate
        {
            private readonly ConnectionListViewController Controller;

            public ConnectionListOutlineDelegate(ConnectionListViewController controller)
            {
                this.Controller = controller;
            }

            public override NSCell GetCell(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {
                if (tableColumn != null)
                {
                    var cell = tableColumn.DataCell;
                    cell.Menu = this.Controller.connectionContextMenu;
                    return cell;
                }
                return null;
            }

            public override bool ShouldSelectItem(NSOutlineView outlineView, NSObject item)
            {
                var nodeContent = (item as NSTreeNode).RepresentedObject;
                return nodeContent != null && nodeContent is ListItem;
            }

            public override bool ShouldShowOutlineCell(NSOutlineView outlineView, NSObject item)
            {
                return true;
            }
        }
    }
}
#endif
