using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public abstract class EmbeddedRemoteManagementViewController : BaseEmbeddedViewController
	{
		private const int SshPort = 22;

		private readonly NSTableView table = new NSTableView();
		private List<string[]> rows = new List<string[]>();

		protected EmbeddedRemoteManagementViewController(IntPtr handle)
			: base(handle)
		{
		}

		protected EmbeddedRemoteManagementViewController(Connection connection)
			: base((Business.Connectors.Results.EmbeddedConnectionResult)null)
		{
			Connection = connection;
		}

		#region Properties

		/// <summary>The name of the tab (what the view lists).</summary>
		protected abstract string ListTitle { get; }

		/// <summary>The PowerShell pipeline that gives the objects listed.</summary>
		protected abstract string Query { get; }

		/// <summary>The properties of the objects shown as columns.</summary>
		public abstract string[] Columns { get; }

		/// <summary>The rows read last, one value per column.</summary>
		public IReadOnlyList<string[]> Rows
		{
			get { return rows; }
		}

		/// <summary>Why the last reading failed; null when it worked.</summary>
		public string Error { get; private set; }

		public bool IsLoading { get; private set; }

		#endregion

		#region Methods

		public override void LoadView()
		{
			foreach (var column in Columns)
			{
				table.AddColumn(new NSTableColumn(column) { Title = column });
			}

			table.DataSource = new RowsDataSource(this);

			var scroll = new NSScrollView(new CGRect(0, 0, 600, 400)) { DocumentView = table };
			View = scroll;
		}

		public override bool Connect()
		{
			Text = ListTitle + " - " + (Connection != null ? Connection.Name : string.Empty);
			IsConnected = true;
			Refresh();
			return true;
		}

		/// <summary>Reads the rows again from the host, in the background; the table shows them when they come.</summary>
		public Task Refresh()
		{
			var connection = Connection;
			if (connection == null || IsLoading)
			{
				return Task.FromResult(0);
			}

			IsLoading = true;
			var host = ConnectionTypeManager.GetHost(connection);
			var userName = ConnectionTypeManager.GetHostUserName(connection, true);
			var domain = ConnectionTypeManager.GetHostDomain(connection, true);
			var password = ConnectionTypeManager.GetHostPassword(connection, true);

			return Task.Run(() =>
			{
				string error = null;
				var read = new List<string[]>();
				try
				{
					read = ReadRows(host, string.IsNullOrEmpty(domain) ? userName : domain + "\\" + userName, password);
				}
				catch (Exception ex)
				{
					error = ex.Message;
					LogManager.LogError(ex);
				}

				InvokeOnMainThread(() =>
				{
					rows = read;
					Error = error;
					IsLoading = false;
					table.ReloadData();
				});
			});
		}

		private List<string[]> ReadRows(string host, string userName, string password)
		{
			if (string.IsNullOrEmpty(host))
			{
				throw new InvalidOperationException(Properties.MsgResources.NoSessionFound);
			}

			var script = Query + " | Select-Object " + string.Join(",", Columns) + " | ConvertTo-Csv -NoTypeInformation";
			var encoded = Convert.ToBase64String(Encoding.Unicode.GetBytes(script));

			using (var ssh = new Rebex.Net.Ssh())
			{
				ssh.Connect(host, SshPort);
				ssh.Login(userName, password);
				var output = ssh.RunCommand("powershell -NoProfile -NonInteractive -EncodedCommand " + encoded);
				ssh.Disconnect();
				return ParseCsv(output);
			}
		}

		/// <summary>The rows of ConvertTo-Csv output: the header line is skipped, fields are in double quotes.</summary>
		public static List<string[]> ParseCsv(string output)
		{
			var lines = (output ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
			return lines.Skip(1).Select(SplitCsvLine).ToList();
		}

		private static string[] SplitCsvLine(string line)
		{
			var fields = new List<string>();
			var current = new StringBuilder();
			var quoted = false;

			for (var i = 0; i < line.Length; i++)
			{
				var c = line[i];
				if (c == '"')
				{
					if (quoted && i + 1 < line.Length && line[i + 1] == '"')
					{
						current.Append('"');
						i++;
					}
					else
					{
						quoted = !quoted;
					}
				}
				else if (c == ',' && !quoted)
				{
					fields.Add(current.ToString());
					current.Clear();
				}
				else
				{
					current.Append(c);
				}
			}

			fields.Add(current.ToString());
			return fields.ToArray();
		}

		#endregion

		private class RowsDataSource : NSTableViewDataSource
		{
			private readonly EmbeddedRemoteManagementViewController owner;

			public RowsDataSource(EmbeddedRemoteManagementViewController owner)
			{
				this.owner = owner;
			}

			public override nint GetRowCount(NSTableView tableView)
			{
				return owner.rows.Count;
			}

			public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var index = Array.IndexOf(owner.Columns, tableColumn.Identifier);
				var values = row >= 0 && row < owner.rows.Count ? owner.rows[(int)row] : null;
				return new NSString(values != null && index >= 0 && index < values.Length ? values[index] : string.Empty);
			}
		}
	}
}
