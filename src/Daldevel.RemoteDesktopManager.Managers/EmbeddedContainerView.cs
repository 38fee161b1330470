using System;
using System.Linq;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class EmbeddedContainerView : IEmbeddedContainerView
	{
		private string standardTitle;
		private string customTitle;

		public EmbeddedContainerView(Connection connection, IEmbeddedView embeddedView, bool isEmbeddedConnection, OpenConnectionMode openConnectionMode, IImage image, UndockedContainerWindowController undockedWindow)
		{
			Connection = connection;
			EmbeddedView = embeddedView;
			IsEmbeddedConnection = isEmbeddedConnection;
			OpenConnectionMode = openConnectionMode;
			Image = image;
			UndockedWindow = undockedWindow;
			StandardTitle = embeddedView.Text;
			StartTime = DateTime.Now;
		}

		#region Docking

		/// <summary>The tab goes back among the tabs of the main window (its own window closes).</summary>
		public void Dock()
		{
			var window = UndockedWindow;
			if (window == null)
			{
				return;
			}

			UndockedWindow = null;
			EmbeddedViewManager.MoveToContainerWindow(this);
			window.Close();
			EmbeddedViewManager.FocusEmbeddedView(v => v == EmbeddedView);
		}

		/// <summary>The tab moves to a window of its own.</summary>
		public void Undock()
		{
			if (UndockedWindow != null)
			{
				return;
			}

			UndockedWindow = EmbeddedViewManager.OpenUndockedContainer(new CoreGraphics.CGSize(1024, 768));
			EmbeddedViewManager.MoveToContainerWindow(this);
			EmbeddedViewManager.UpdateContainerWindow(UndockedWindow.Window, this);
		}

		#endregion

		#region Properties

		public Connection Connection { get; private set; }

		public IEmbeddedView EmbeddedView { get; private set; }

		public bool IsEmbeddedConnection { get; private set; }

		public OpenConnectionMode OpenConnectionMode { get; private set; }

		public UndockedContainerWindowController UndockedWindow { get; private set; }

		public IImage Image { get; set; }

		public bool IsConnected
		{
			get { return EmbeddedView.IsConnected; }
		}

		public bool IsProcessing { get; set; }

		public bool IsRecording { get; set; }

		public bool ReadOnly { get; set; }

		/// <summary>
		/// The title the tab's view gives it, shown on it at once unless the user gave one.
		/// </summary>
		public string StandardTitle
		{
			get { return standardTitle; }
			set
			{
				standardTitle = value;
				EmbeddedViewManager.RefreshTitle(this);
			}
		}

		/// <summary>
		/// The title the user gave the tab, shown on it at once.
		/// </summary>
		public string CustomTitle
		{
			get { return customTitle; }
			set
			{
				customTitle = value;
				EmbeddedViewManager.RefreshTitle(this);
			}
		}

		/// <summary>
		/// The title shown on the tab: the one the user gave, else the standard one.
		/// </summary>
		public string Text
		{
			get { return string.IsNullOrEmpty(CustomTitle) ? StandardTitle : CustomTitle; }
		}

		public DateTime StartTime { get; private set; }

		public bool HasEmbeddedView
		{
			get { return EmbeddedView != null; }
		}

		public string Title
		{
			get { return Text; }
		}

		/// <summary>
		/// The place of the tab among the opened ones.
		/// </summary>
		public int Index
		{
			get { return Array.IndexOf(EmbeddedViewManager.Children, this); }
		}

		/// <summary>
		/// A tab holds no tabs of its own.
		/// </summary>
		public IForm[] MdiChildren
		{
			get { return new IForm[0]; }
		}

		#endregion
	}
}
