using System;
using System.Net;
using System.Text;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class DataSourceInformationManager
	{
		/// <summary>The whole information page of the data source; empty when there is none.</summary>
		public static string Export(BaseConnectionDataSource dataSource)
		{
			if (dataSource == null || dataSource.Information == null)
			{
				return string.Empty;
			}

			var body = dataSource.Information.GetInformation(dataSource.OfflineMode, null, null);
			if (string.IsNullOrEmpty(body))
			{
				return string.Empty;
			}

			return "<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>" + Encode(dataSource.Name) + "</title></head><body>\n" + body + "</body></html>\n";
		}

		public static void AddHeader(StringBuilder sb, string title, string subtitle)
		{
			sb.Append("<h2>").Append(Encode(title)).Append("</h2>\n");
			if (!string.IsNullOrEmpty(subtitle))
			{
				sb.Append("<h3>").Append(Encode(subtitle)).Append("</h3>\n");
			}
		}

		/// <summary>Starts a table with an optional caption and the two column titles.</summary>
		public static void BeginTable(StringBuilder sb, string caption, string nameTitle, string valueTitle)
		{
			sb.Append("<table border=\"1\" cellspacing=\"0\" cellpadding=\"3\">\n");
			if (!string.IsNullOrEmpty(caption))
			{
				sb.Append("<caption>").Append(Encode(caption)).Append("</caption>\n");
			}

			sb.Append("<tr><th>").Append(Encode(nameTitle)).Append("</th><th>").Append(Encode(valueTitle)).Append("</th></tr>\n");
		}

		/// <summary>A row: the name, the value, and optionally a detail after the value and a tooltip on it.</summary>
		public static void AddRow(StringBuilder sb, string name, object value, string detail = null, string tooltip = null)
		{
			sb.Append("<tr><td>").Append(Encode(name)).Append("</td><td");
			if (!string.IsNullOrEmpty(tooltip))
			{
				sb.Append(" title=\"").Append(Encode(tooltip)).Append('"');
			}

			sb.Append('>').Append(Encode(Format(value)));
			if (!string.IsNullOrEmpty(detail))
			{
				sb.Append(" (").Append(Encode(detail)).Append(')');
			}

			sb.Append("</td></tr>\n");
		}

		public static void EndTable(StringBuilder sb)
		{
			sb.Append("</table>\n");
		}

		private static string Format(object value)
		{
			if (value is bool flag)
			{
				return flag ? "Yes" : "No";
			}

			return Convert.ToString(value) ?? string.Empty;
		}

		private static string Encode(string value)
		{
			return WebUtility.HtmlEncode(value ?? string.Empty);
		}
	}
}
