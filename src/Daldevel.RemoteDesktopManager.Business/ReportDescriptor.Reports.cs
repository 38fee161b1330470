using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The page a report produced, and the parameters it was produced with (to refresh it).
	/// </summary>
	public class ReportResult
	{
		public ReportResult(string content, object parameters)
		{
			Content = content;
			Parameters = parameters;
		}

		public string Content { get; private set; }

		public object Parameters { get; private set; }
	}

	public abstract partial class ReportDescriptor
	{
		private const string BaseStyle =
			"body { font-family: -apple-system, Helvetica, Arial, sans-serif; font-size: 13px; margin: 12px; }\n" +
			".relatedConnectionGroup { display: block; }\n" +
			".connectionTypeWrapper { display: inline-block; vertical-align: middle; margin: 2px 6px 2px 0; }\n" +
			".connectionTypeWrapper .value { font-weight: bold; font-size: 15px; }\n" +
			".connectionTypeExportContainer { margin: 4px 0 10px 24px; }\n" +
			".connectionTypeTableWrapper { border-left: 3px solid #8a8a8a; padding-left: 8px; }\n" +
			".hideLeftBorder { border-left: none; }\n" +
			".divReportRowData { padding: 2px 0; }\n" +
			".divReportRowData pre { margin: 2px 0; white-space: pre-wrap; }\n" +
			".title { font-weight: bold; margin-right: 6px; }\n" +
			".memo { white-space: pre-wrap; }\n" +
			".tag { display: inline-block; border-radius: 3px; padding: 0 4px; margin-right: 4px; }\n" +
			".bannedText { color: #c0392b; font-weight: bold; }\n" +
			".acceptableText { color: #d68910; font-weight: bold; }\n" +
			".protectedData { font-family: monospace; }\n" +
			"table.report { border-collapse: collapse; }\n" +
			"table.report th, table.report td { border: 1px solid #b0b0b0; padding: 3px 8px; text-align: left; }\n";

		public static readonly string HtmlReportDefaultStyle = BaseStyle +
			"body { background: #ffffff; color: #1e1e1e; }\n.tag { background: #e3e3e3; }\n";

		public static readonly string HtmlReportLightStyle = BaseStyle +
			"body { background: #fafafa; color: #2b2b2b; }\n.tag { background: #ececec; }\n";

		public static readonly string HtmlReportDarkStyle = BaseStyle +
			"body { background: #1e1e1e; color: #e6e6e6; }\n.tag { background: #3c3c3c; }\na { color: #7fb2ff; }\n";

		public static readonly string HtmlReportStyle = BaseStyle +
			"body { background: #ffffff; color: #000000; font-size: 12px; }\n.tag { background: #e3e3e3; }\n";

		/// <summary>
		/// The title of the report's page and tab.
		/// </summary>
		public virtual string Title
		{
			get { return Name; }
		}

		/// <summary>
		/// The style sheet of a report: the base style followed by the user's own style sheet set for the report in the options.
		/// </summary>
		public static string GetCssText(string baseStyle, Guid reportID)
		{
			return (baseStyle ?? string.Empty) + ReportManager.GetOptionReportCSS(reportID);
		}

		/// <summary>
		/// Produces the report and shows it in a report viewer tab.
		/// </summary>
		public virtual void Execute()
		{
			Kernel.EmbeddedViewService.OpenReportViewer(this, Refresh(null), null);
		}

		/// <summary>
		/// Produces the report again from the loaded entries.
		/// </summary>
		public virtual ReportResult Refresh(object parameters)
		{
			return new ReportResult(GetContent(), parameters);
		}

		protected abstract string GetContent();

		/// <summary>
		/// A page of one table: a header row, then one row per item.
		/// </summary>
		protected string GetTablePage(string[] headers, IEnumerable<string[]> rows)
		{
			var html = new StringBuilder();
			html.AppendLine("<!DOCTYPE html>");
			html.AppendLine("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html;charset=UTF-8\" />");
			html.AppendFormat("<title>{0}</title>", Title.HtmlEncode());
			html.AppendLine("<style type=\"text/css\">");
			html.Append(GetCssText(HtmlReportStyle, ReportID));
			html.AppendLine("</style></head><body>");
			html.AppendFormat("<h2>{0}</h2>", Title.HtmlEncode());
			html.AppendLine("<table class=\"report\"><tr>");

			foreach (var header in headers)
			{
				html.AppendFormat("<th>{0}</th>", header.HtmlEncode());
			}

			html.AppendLine("</tr>");

			foreach (var row in rows)
			{
				html.Append("<tr>");
				foreach (var cell in row)
				{
					html.AppendFormat("<td>{0}</td>", (cell ?? string.Empty).HtmlEncode());
				}
				html.AppendLine("</tr>");
			}

			html.AppendLine("</table></body></html>");
			return html.ToString();
		}

		protected static Connection[] LoadedConnections
		{
			get { return ConnectionManager.Connections ?? new Connection[0]; }
		}
	}

	/// <summary>
	/// All the entries of the data source, as the HTML export shows them.
	/// </summary>
	public class ConnectionReportDescriptor : ReportDescriptor
	{
		public override Guid ReportID
		{
			get { return new Guid("6D0C2E4B-55B8-4F51-9C0E-3F5A77A3B1D0"); }
		}

		public override string Name
		{
			get { return "Entries"; }
		}

		public override bool IsCustomizable
		{
			get { return true; }
		}

		protected override string GetContent()
		{
			return HtmlExportManager.Export(LoadedConnections.ToList(), Title, new HtmlExportParameters { Mode = HtmlExportMode.Report });
		}
	}

	/// <summary>
	/// Each credential entry with the entries that take their credentials from it.
	/// </summary>
	public class CredentialEntryUsageReportDescriptor : ReportDescriptor
	{
		public override Guid ReportID
		{
			get { return new Guid("A4B7E1F2-3C59-4D0E-8E64-1B2C9D7F5A31"); }
		}

		public override string Name
		{
			get { return "Credential entry usage"; }
		}

		protected override string GetContent()
		{
			var connections = LoadedConnections;
			var rows = new List<string[]>();

			foreach (var credential in connections.Where(c => c.ConnectionType == ConnectionType.Credential).OrderBy(c => c.Name))
			{
				var id = credential.ID.ToString();
				var users = connections.Where(c => string.Equals(c.CredentialConnectionID, id, StringComparison.OrdinalIgnoreCase)).ToArray();

				if (users.Length == 0)
				{
					rows.Add(new[] { credential.Name, credential.Group, string.Empty, string.Empty });
					continue;
				}

				foreach (var user in users.OrderBy(c => c.Name))
				{
					rows.Add(new[] { credential.Name, credential.Group, user.Name, user.Group });
				}
			}

			return GetTablePage(new[] { "Credential entry", "Folder", "Used by", "Folder" }, rows);
		}
	}

	/// <summary>
	/// Each VPN entry with the entries that open it first.
	/// </summary>
	public class VPNEntryUsageReportDescriptor : ReportDescriptor
	{
		public override Guid ReportID
		{
			get { return new Guid("E2C5F9A8-7B14-4C63-A0D2-5F8E3B6C9D47"); }
		}

		public override string Name
		{
			get { return "VPN entry usage"; }
		}

		protected override string GetContent()
		{
			var connections = LoadedConnections;
			var rows = new List<string[]>();

			foreach (var vpn in connections.Where(c => c.ConnectionType == ConnectionType.VPN).OrderBy(c => c.Name))
			{
				var users = connections.Where(c => c.VPN != null && c.VPN.ExistingSessionID == vpn.ID).ToArray();

				if (users.Length == 0)
				{
					rows.Add(new[] { vpn.Name, vpn.Group, string.Empty, string.Empty });
					continue;
				}

				foreach (var user in users.OrderBy(c => c.Name))
				{
					rows.Add(new[] { vpn.Name, vpn.Group, user.Name, user.Group });
				}
			}

			return GetTablePage(new[] { "VPN entry", "Folder", "Used by", "Folder" }, rows);
		}
	}
}
