/*
 * Exposes embedded and undocked view handling as a service by forwarding every property and method
 * to the static EmbeddedViewManager. The service holds no state of its own, so all instances share
 * the manager's state.
 */
using AppKit;
using System.Collections.Generic;
using Client;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Foundation;
using Application = Daldevel.RemoteDesktopManager.Services.Application;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ClientEmbeddedViewService : IClientEmbeddedViewService, IService
    {
        public ClientEmbeddedViewService()
        {
        }

        /// <summary>
        /// Reads and writes go straight to EmbeddedViewManager, so setting it through any instance
        /// changes the host seen by all callers.
        /// </summary>
        public ISplitableForm ActiveMdiHost 
        { 
            get
            {
                return EmbeddedViewManager.ActiveMdiHost;
            }
            set
            {
                EmbeddedViewManager.ActiveMdiHost = value;
            }
        }

        public IEnumerable<UndockedContainerWindowController> ActiveUndockedContainers 
        { 
            get
            {
                return EmbeddedViewManager.ActiveUndockedContainers;
            }
        }

        public IEnumerable<IToolStripMenuItem> CurrentContextualActions 
        { 
            get
            {
                return EmbeddedViewManager.CurrentContextualActions;
            }
        }

        /// <summary>
        /// A constant name, identical for every instance.
        /// </summary>
        public string ServiceName
        {
            get
            {
                return "ClientEmbeddedViewService";
            }
        }

        public void Close(IFormConnectionContainer childForm)
        {
            EmbeddedViewManager.Close(childForm);
        }

        /// <summary>
        /// EmbeddedViewManager creates and returns the new container, and viewSize is passed to it
        /// unchanged.
        /// </summary>
        public UndockedContainerWindowController OpenUndockedContainer(CoreGraphics.CGSize viewSize)
        {
            return EmbeddedViewManager.OpenUndockedContainer(viewSize);
        }

        public void UpdateContainerWindow(AppKit.NSWindow parentWindow, IEmbeddedContainerView embeddedContainer)
        {
            EmbeddedViewManager.UpdateContainerWindow(parentWindow, embeddedContainer);
        }
    }
}
