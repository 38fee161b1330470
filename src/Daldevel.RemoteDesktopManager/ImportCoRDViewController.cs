using System;
using System.IO;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ImportCoRDViewController")]
	public class ImportCoRDViewController : BaseViewController
	{
		public ImportCoRDViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ImportCoRDViewController(NSCoder coder) : base(coder)
		{
		}

		public ImportCoRDViewController(string directory, Group group) : base("ImportCoRDViewController", NSBundle.MainBundle)
		{
			Group = group;
			Connections = Read(directory);
		}

		/// <summary>The folder the entries go in.</summary>
		public Group Group { get; private set; }

		/// <summary>The servers found, as entries.</summary>
		public Connection[] Connections { get; private set; } = new Connection[0];

		/// <summary>The entries of the .rdp files of the folder (and of its Servers sub-folder, where CoRD keeps them).</summary>
		public static Connection[] Read(string directory)
		{
			if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
			{
				return new Connection[0];
			}

			return Directory.GetFiles(directory, "*.rdp", SearchOption.AllDirectories)
				.Select(file =>
				{
					try
					{
						return RDPFileHandler.Read(file);
					}
					catch (Exception e)
					{
						LogManager.LogError(e);
						return null;
					}
				})
				.Where(c => c != null && !string.IsNullOrEmpty(c.Host))
				.ToArray();
		}

		public override bool OnBeforeOKClick()
		{
			var dataSource = ConnectionManager.DataSource;
			if (dataSource == null)
			{
				return false;
			}

			var folder = Group != null ? Group.Path : string.Empty;
			dataSource.BeginBatch();
			try
			{
				foreach (var connection in Connections)
				{
					connection.Group = folder;
					Kernel.ConnectionService.AddConnection(dataSource, connection);
				}
			}
			finally
			{
				dataSource.EndBatch();
			}

			return true;
		}
	}
}
