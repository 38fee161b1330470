using System;
using System.Collections.Generic;
using System.Linq;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using AppKit;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BaseConnectionViewController")]
	public partial class BaseConnectionViewController : BaseViewController
	{
		#region Fields

		private ConnectionModel _connectionModel;

		#endregion

		#region Constructors

		public BaseConnectionViewController(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BaseConnectionViewController(NSCoder coder)
			: base(coder)
		{
		}

		public BaseConnectionViewController(Connection connection, string nibName, NSBundle bundle)
			: base(nibName, bundle)
		{
			Connection = connection;
			ConnectionModel = new ConnectionModel(connection);
		}

		#endregion

		#region Properties

		/// <summary>The edited entry.</summary>
		public Connection Connection { get; private set; }

		[Export("ConnectionModel")]
		public ConnectionModel ConnectionModel
		{
			get
			{
				return _connectionModel;
			}
			set
			{
				WillChangeValue("ConnectionModel");
				_connectionModel = value;
				DidChangeValue("ConnectionModel");
			}
		}

		#endregion

		#region Virtuals

		/// <summary>Writes the type chosen on the page into the entry; each kind of page knows where its type goes.</summary>
		public virtual void SaveSelectedType(IEnumerable<IConnectionTypeDescriptor> selectedTypeDescriptors)
		{
		}

		/// <summary>Shows the entry's image on the page.</summary>
		public virtual void SetImage(NSImage image)
		{
		}

		#endregion
	}
}
