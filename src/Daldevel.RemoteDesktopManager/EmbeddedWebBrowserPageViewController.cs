using System;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public class EmbeddedWebBrowserPageViewController : BaseEmbeddedViewController
	{
		public EmbeddedWebBrowserPageViewController(IntPtr handle)
			: base(handle)
		{
		}

		public EmbeddedWebBrowserPageViewController(string nibName)
			: base(nibName)
		{
		}

		#region Properties

		/// <summary>
		/// The browser whose tab this page is.
		/// </summary>
		public EmbeddedWebBrowserPagerViewController FreEmbeddedWebBrowserPager { get; set; }

		/// <summary>
		/// The icons of the browser's pages; this page's is at ImageIndex.
		/// </summary>
		public ImageList ImageList { get; set; }

		public int ImageIndex { get; set; }

		public IWebConnection WebConnection { get; set; }

		public string Url { get; set; }

		/// <summary>
		/// The login form of the page was already submitted once.
		/// </summary>
		public bool AlreadySubmited { get; set; }

		public DateTime SubmitedDate { get; set; }

		/// <summary>
		/// True when the login may be submitted again: never submitted, or the entry's resubmit delay (seconds) has passed.
		/// </summary>
		public bool SubmitedTimeoutExpired
		{
			get
			{
				if (!AlreadySubmited)
				{
					return true;
				}

				if (WebConnection == null || WebConnection.ResubmitTimeout <= 0)
				{
					return false;
				}

				return DateTime.Now - SubmitedDate >= TimeSpan.FromSeconds(WebConnection.ResubmitTimeout);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Clears the page's status (loading state, messages) once a load ends.
		/// </summary>
		protected virtual void ResetStatus()
		{
		}

		public new virtual void FocusContent()
		{
			base.FocusContent();
		}

		#endregion
	}
}
