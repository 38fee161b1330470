/*
 * Hosts several settings pages as tabs of one NSTabView, with each page's Model bound to this
 * controller's Model. Subclasses add pages through AddTab from LoadTabs, which LoadView calls
 * before adding the tab view, so the preferred size can cover the largest page. The OK check runs
 * the base check first and then every page's check, and disposal also disposes every added page.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Client;
using Core.Graphics;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public abstract class BaseSettingsTabHostController : BaseSettingsViewController
	{
		protected BaseSettingsTabHostController(IntPtr handle) : base (handle)
		{
			
		}

		[Export  ("initWithCoder:")]
		protected BaseSettingsTabHostController(NSCoder coder) : base (coder)
		{

		}

		protected BaseSettingsTabHostController(IConnectionTypeDescriptor descriptor): base(descriptor, string.Empty, NSBundle.MainBundle)
		{
            
		}

        /// <summary>
        /// Pages added by AddTab, kept so they can be checked on OK and disposed along with this
        /// controller.
        /// </summary>
        private readonly List<BaseSettingsViewController> _controllers = new List<BaseSettingsViewController>();
        private readonly NSTabView _tabView = new NSTabView();

        /// <summary>
        /// Largest page height and width seen so far; both start at zero and only grow.
        /// </summary>
        private nfloat _heightFrame;
        private nfloat _widthFrame;


        public override void LoadView()
        {
            View = new BaseView();
            _tabView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

            LoadTabs();

            View.AddSubview(_tabView);
            // Example: pages of 300x200 and 250x260 give a preferred size of 300 by 285, since the
            // height gets 25 extra points.
            View.PreferredSize = new CGSize(_widthFrame, _heightFrame + 25);

        }

		protected override void Dispose(bool disposing)
		{
			_controllers.ForEach (x => x.Dispose ());
			_controllers.Clear ();

			base.Dispose (disposing);
		}

        protected void AddTab(string label, BaseSettingsViewController controller)
        {
            NSTabViewItem tabViewItem = new NSTabViewItem { Label = label }; //new tab
			_controllers.Add (controller);

			// Uses Cocoa bindings so the page's Model follows this controller's Model.
			controller.Bind ("Model".ToNSString(), this, "Model", ObjectHelper.NSDictionaryEmpty);
            tabViewItem.View = controller.View;

            if (tabViewItem.View.Frame.Height > _heightFrame)
            {
                _heightFrame = tabViewItem.View.Frame.Height;
            }

            if (tabViewItem.View.Frame.Width > _widthFrame)
            {
                _widthFrame = tabViewItem.View.Frame.Width;
            }

            _tabView.Add(tabViewItem);
        }


        protected abstract void LoadTabs();

        public override bool OnBeforeOKClick()
        {
            bool handleTabChange;

            handleTabChange = base.OnBeforeOKClick();
            if (!handleTabChange)
            {
                return false;
            }

			// &= does not short-circuit, so every page's check still runs after one fails; the
			// result is true only if all pass.
			_controllers.ForEach(tabController => handleTabChange &= tabController.OnBeforeOKClick());

            return handleTabChange;
        }

	}
}
