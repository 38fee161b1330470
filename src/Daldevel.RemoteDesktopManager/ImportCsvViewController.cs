using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ImportCsvViewController")]
	public class ImportCsvViewController : BaseViewController
	{
		private string fileName = string.Empty;

		public ImportCsvViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ImportCsvViewController(NSCoder coder) : base(coder)
		{
		}

		public ImportCsvViewController(string currentGroup) : base("ImportCsvViewController", NSBundle.MainBundle)
		{
			CurrentGroup = currentGroup ?? string.Empty;
		}

		/// <summary>The folder the entries go in.</summary>
		public string CurrentGroup { get; private set; } = string.Empty;

		[Export("fileName")]
		public string FileName
		{
			get { return fileName; }
			set
			{
				WillChangeValue("fileName");
				fileName = value ?? string.Empty;
				DidChangeValue("fileName");
			}
		}

		/// <summary>How many entries the last import added.</summary>
		public int ImportedCount { get; private set; }

		/// <summary>The field of the file and its Browse button.</summary>
		public override void LoadView()
		{
			base.LoadView();
			var file = new NSTextField { PlaceholderString = MsgResources.File };
			file.Bind("value", this, "fileName", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(file);
			View.AddSubview(new NSButton { Title = UIResources.butBrowse, Action = new Selector("butBrowse_Click:"), Target = this });
		}

		[Action("butBrowse_Click:")]
		public void Browse(NSObject sender)
		{
			DialogHelper.ShowOpenPanel(new[] { "csv", "txt" }, false, files =>
			{
				if (files != null && files.Length > 0)
				{
					FileName = files[0];
				}
			});
		}

		public override bool OnBeforeOKClick()
		{
			if (string.IsNullOrEmpty(FileName) || !File.Exists(FileName) || ConnectionManager.DataSource == null)
			{
				return false;
			}

			var connections = Read(File.ReadAllLines(FileName));
			var dataSource = ConnectionManager.DataSource;
			dataSource.BeginBatch();
			try
			{
				foreach (var connection in connections)
				{
					connection.Group = string.IsNullOrEmpty(CurrentGroup)
						? connection.Group
						: (string.IsNullOrEmpty(connection.Group) ? CurrentGroup : CurrentGroup + "\\" + connection.Group);
					Kernel.ConnectionService.AddConnection(dataSource, connection);
				}
			}
			finally
			{
				dataSource.EndBatch();
			}

			ImportedCount = connections.Length;
			return true;
		}

		/// <summary>The entries of the CSV lines (the first line names the columns).</summary>
		public static Connection[] Read(string[] lines)
		{
			var nonEmpty = (lines ?? new string[0]).Where(l => !string.IsNullOrWhiteSpace(l)).ToList();
			var separator = nonEmpty.Count > 0 && nonEmpty[0].Count(c => c == ';') > nonEmpty[0].Count(c => c == ',') ? ';' : ',';
			var rows = nonEmpty.Select(l => Split(l, separator)).ToList();
			if (rows.Count < 2)
			{
				return new Connection[0];
			}

			var header = rows[0].Select(h => h.Trim()).ToList();
			var result = new List<Connection>();

			foreach (var row in rows.Skip(1))
			{
				Func<string, string> column = name =>
				{
					var index = header.FindIndex(h => string.Equals(h, name, StringComparison.OrdinalIgnoreCase));
					return index >= 0 && index < row.Length ? row[index].Trim() : string.Empty;
				};

				var name = column("Name");
				var host = column("Host");
				if (name.Length == 0 && host.Length == 0)
				{
					continue;
				}

				ConnectionType type;
				if (!Enum.TryParse(column("Type"), true, out type) && !Enum.TryParse(column("ConnectionType"), true, out type))
				{
					type = ConnectionType.RDPConfigured;
				}

				var connection = new Connection
				{
					ID = Guid.NewGuid(),
					ConnectionType = type,
					Name = name.Length > 0 ? name : host,
					HostWithPort = host,
					Group = GroupConnectionTypeManager.SanitizeGroup(column("Folder").Length > 0 ? column("Folder") : column("Group")),
					Description = column("Description"),
				};

				int port;
				if (int.TryParse(column("Port"), out port) && port > 0)
				{
					connection.HostPort = port;
				}

				connection.SetUserName(column("UserName"));
				connection.SetDomain(column("Domain"));
				connection.SetPassword(column("Password"));
				result.Add(connection);
			}

			return result.ToArray();
		}

		/// <summary>The fields of a CSV line; the separator is the header line's.</summary>
		private static string[] Split(string line, char separator)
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
				else if (c == separator && !quoted)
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
	}
}
