using System;
using System.Collections.Generic;
using System.Linq;
using Client;
using AppKit;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public partial class BaseEmbeddedViewController : NSViewController, IEmbeddedView
	{
		private string _text;

		#region Constructors

		public BaseEmbeddedViewController(IntPtr handle)
			: base(handle)
		{
			Initialize();
		}

		public BaseEmbeddedViewController(string nibName)
			: base(nibName, NSBundle.MainBundle)
		{
			Initialize();
		}

		public BaseEmbeddedViewController(EmbeddedConnectionResult embeddedConnectionResult)
			: this(embeddedConnectionResult, (string)null)
		{
		}

		public BaseEmbeddedViewController(EmbeddedConnectionResult embeddedConnectionResult, string nibName)
			: base(nibName, NSBundle.MainBundle)
		{
			ConnectionResult = embeddedConnectionResult;
			Connection = embeddedConnectionResult != null ? embeddedConnectionResult.Connection : null;
			Initialize();
		}

		/// <summary>
		/// A view with no nib of its own, for an entry of the given type.
		/// </summary>
		public BaseEmbeddedViewController(EmbeddedConnectionResult embeddedConnectionResult, ConnectionType connectionType)
			: this(embeddedConnectionResult, (string)null)
		{
		}

		#endregion

		#region Properties

		public EmbeddedConnectionResult ConnectionResult { get; set; }

		public Connection Connection { get; set; }

		public OpenConnectionMode OpenConnectionMode { get; private set; }

		/// <summary>
		/// The tab that holds this view, set when EmbeddedViewManager opens it.
		/// </summary>
		public IFormConnectionContainer EmbeddedContainer { get; set; }

		public virtual string Text
		{
			get { return _text; }
			set
			{
				_text = value;
				if (EmbeddedContainer != null)
				{
					EmbeddedContainer.StandardTitle = value;
				}
			}
		}

		public virtual bool CanClose
		{
			get { return true; }
		}

		public virtual bool IsConnected { get; protected set; }

		/// <summary>
		/// The session is up (a session view asks its client).
		/// </summary>
		public virtual bool Connected
		{
			get { return IsConnected; }
		}

		public virtual bool IsRDP
		{
			get { return false; }
		}

		public virtual bool IsSSHTerminal
		{
			get { return false; }
		}

		/// <summary>
		/// The menu items the view offers for itself (in its tab's menu and toolbar).
		/// </summary>
		public virtual IEnumerable<IToolStripMenuItem> ContextualActions
		{
			get { return Enumerable.Empty<IToolStripMenuItem>(); }
		}

		#endregion

		#region Methods

		protected virtual void Initialize()
		{
		}

		/// <summary>
		/// Prepares the view for the entry; false stops the opening.
		/// </summary>
		public virtual bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
		{
			if (connection != null)
			{
				Connection = connection;
			}

			OpenConnectionMode = openConnectionMode;

			if (ConnectionResult != null && EmbeddedContainer != null)
			{
				ConnectionResult.EmbeddedContainer = EmbeddedContainer;
			}

			return true;
		}

		/// <summary>
		/// Starts the session of the view; false stops the opening.
		/// </summary>
		public virtual bool Connect()
		{
			IsConnected = true;
			return true;
		}

		public virtual void Reconnect()
		{
			Disconnecting();
			Connect();
		}

		/// <summary>
		/// The tab is closing: ends the session.
		/// </summary>
		public virtual void Disconnecting()
		{
			IsConnected = false;
		}

		/// <summary>
		/// The tab is gone: frees what the view holds.
		/// </summary>
		public virtual void Terminate()
		{
		}

		public virtual void SetControlStates()
		{
		}

		public virtual void SetControlStates(Connection currentConnection)
		{
			SetControlStates();
		}

		public virtual void SaveOptions()
		{
		}

		public virtual void NotifyPinnedClose()
		{
		}

		public virtual void LogOffMacro()
		{
		}

		public virtual void Close()
		{
			EmbeddedViewManager.Close(EmbeddedContainer);
		}

		/// <summary>
		/// Gives the keyboard focus to the content of the view.
		/// </summary>
		public void FocusContent()
		{
			DoFocusContent();
		}

		protected virtual void DoFocusContent()
		{
		}

		#endregion
	}
}
