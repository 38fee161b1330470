/*
 * Opens a Spiceworks page in an embedded browser and then tries to fill in and submit its login
 * form. Connect sets the login control ids and picks a URL from the connection's mode. It then
 * either opens a new tab or navigates the existing browser. ProcessAction starts a 500 ms timer
 * whose tick runs AutoFill once. AutoFill stops the timer, fills the form on the UI thread and
 * records in _isConnectionComplete whether the attempt counts as complete.
 */
using System;
using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Services;
using Foundation;
using ObjCRuntime;
using WebKit;
using AppKit;
using Client.Controls;
using System.Threading;

namespace Daldevel.RemoteDesktopManager
{
    [Register("EmbeddedSpiceworksViewController")]
    public class EmbeddedSpiceworksViewController : EmbeddedWebBrowserPagerViewController
    {
		private Business.Connection _connection;
		private bool _isConnectionComplete;
		private WebView _wvSpiceworks;

		private readonly System.Timers.Timer _autoFillTimer = new System.Timers.Timer();

		public override bool Connect()
		{
			// Setup also assigns this field, and AutoFill reads its Spiceworks settings.
			_connection = Connection;

			// These ids live on Connection.Spiceworks, and AutoFill passes that object to
			// WebBrowserManager.FillAutoLogin.
			Connection.Spiceworks.UserNameControlId = "logon_user_name";
			Connection.Spiceworks.PasswordControlId = "PasswordEnc";
			Connection.Spiceworks.SubmitControlId = "pwd";
			Connection.Spiceworks.ScriptErrorsSuppressed = true;

			// The modes are checked independently, so a mode that matches none of them leaves Url
			// unchanged. For example, Device mode with GroupId 3 and DeviceId 7 gives Host +
			// "#devices?fltrs[group_id_in][]=3&dev=7".
			if (Connection.Spiceworks.Mode == Business.SpiceworksMode.Account)
			{
				Url = Connection.Spiceworks.Host + "#users";
			}

			if (Connection.Spiceworks.Mode == Business.SpiceworksMode.Vnc)
			{
				Url = Connection.Spiceworks.Host + "#remote?id=rdp.vnc";
			}


			if (Connection.Spiceworks.Mode == Business.SpiceworksMode.Group)
			{
				Url = Connection.Spiceworks.Host + "#devices?fltrs[group_id_in][]=" + Connection.Spiceworks.GroupId;
			}

			if (Connection.Spiceworks.Mode == Business.SpiceworksMode.Device)
			{
				Url = Connection.Spiceworks.Host + @"#devices?fltrs[group_id_in][]=" + Connection.Spiceworks.GroupId + "&dev=" + Connection.Spiceworks.DeviceId;
			}

			// The first call creates the tab and attaches a frame-load delegate with 500; later
			// calls reuse the browser.
			if (WebBrowser == null)
			{
				OpenNewTab(Url);
				WebBrowser.FrameLoadDelegate = new EmbeddedWebBrowserFrameLoadDelegate(this, 500);
			}
			else
			{
				WebBrowser.Navigate(Url);
			}

			return true;
		}

		public EmbeddedSpiceworksViewController(EmbeddedConnectionResult embeddedConnectionResult) : base(embeddedConnectionResult, embeddedConnectionResult.Connection)
		{
		}

		public override void ProcessAction()
		{
			base.ProcessAction();
			// Stopping first restarts the countdown, and AutoFill stops the timer again, so each
			// call yields one tick.
			_autoFillTimer.Stop();
			_autoFillTimer.Interval = 500;
			_autoFillTimer.Elapsed += _autoFillTimer_Elapsed;
			_autoFillTimer.Start();
		}

		public override void Reconnect()
		{
			// Clearing the flag lets AutoFill try the login again.
			_isConnectionComplete = false;
			var b = Connect();
		}
		public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
		{
			_connection = connection;
			return SetupUrl(Url, null);
		}
		private void AutoFill()
		{
			_autoFillTimer.Stop();
			if (!_isConnectionComplete)
			{
				var att = false;
				var success = false;

				if (!_connection.Spiceworks.AutoFillLogin)
				{
					return;
				}

				// This short pause runs on the timer thread before filling.
				Kernel.UIService.Sleep(250);


				// FillAutoLogin works on the browser, so it runs through UIService.Invoke, and its
				// results land in the captured locals.
				Kernel.UIService.Invoke(() =>
				{
					success = WebBrowserManager.FillAutoLogin(WebBrowser, _connection.Spiceworks, _isConnectionComplete, out att);
				});

				if (success)
				{

					if (_connection.Spiceworks.AutoSubmit)
					{
						// Enter is sent only when the submit id equals "PWD" ignoring case.
						if (WebConnection.SubmitControlId.ToUpper() == "PWD")
						{
							FocusContent();
							Kernel.SendKeyService.SendEnter();
						}
					}
				}
				// Once att is true, later ticks skip filling.
				_isConnectionComplete = att;
			}
		}
		private void _autoFillTimer_Elapsed(object sender, EventArgs e)
		{
			AutoFill();
		}

		[Outlet]
		private WebView wvSpiceworks
		{
			get
			{
				return _wvSpiceworks;
			}
			set
			{
				_wvSpiceworks = value;
			}
		}

		private void ReleaseDesignerOutlets()
		{
			// The outlet's web view is disposed and then cleared.
			if (wvSpiceworks != null)
			{
				wvSpiceworks.Dispose();
				wvSpiceworks = null;
			}
		}
	}
}
