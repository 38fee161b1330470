using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class HandbookManager
	{
		/// <summary>The scheme of the links from a page to another page of the same handbook.</summary>
		public const string PageLinkScheme = "localhandbookpage:";

		/// <summary>The scheme of the links from a page to an image attached to the entry.</summary>
		public const string ImageLinkScheme = "localhandbookimage:";

		/// <summary>True when the current data source keeps handbook pages.</summary>
		public static bool IsSupported
		{
			get
			{
				var dataSource = ConnectionManager.DataSource;
				return dataSource != null && dataSource.Handbook.IsSupported;
			}
		}

		/// <summary>
		/// A new page for the entry: the default template names the entry, its host and its description; a custom template
		/// leaves the text to the caller.
		/// </summary>
		public static ConnectionHandbookPage GetConnectionDefaultPage(Connection connection, HandbookTemplateType templateType)
		{
			var page = new ConnectionHandbookPage
			{
				ConnectionID = connection != null ? connection.ID.ToString() : string.Empty,
			};

			if (templateType == HandbookTemplateType.Default && connection != null)
			{
				var lines = new List<string> { "# " + connection.Name, string.Empty };
				if (!string.IsNullOrEmpty(connection.Host))
				{
					lines.Add("**Host:** " + connection.Host);
					lines.Add(string.Empty);
				}

				if (!string.IsNullOrEmpty(connection.Description))
				{
					lines.Add(connection.Description);
					lines.Add(string.Empty);
				}

				page.Data = string.Join(Environment.NewLine, lines);
			}

			return page;
		}

		/// <summary>The markdown link to another page of the handbook.</summary>
		public static string GetHandbookPageLink(ConnectionHandbookPage page)
		{
			return page == null ? string.Empty : string.Format("[{0}]({1}{2})", page.DisplayName, PageLinkScheme, page.ID);
		}

		/// <summary>The markdown image that shows an image attached to the entry.</summary>
		public static string GetHandbookImageLink(AttachmentItem attachment)
		{
			return attachment == null ? string.Empty : string.Format("![{0}]({1}{2})", attachment.Title ?? attachment.Filename, ImageLinkScheme, attachment.ID);
		}

		/// <summary>
		/// The markdown with its image links pointing at the copies of the attached images in the temporary folder of the entry.
		/// </summary>
		public static string ProcessImage(string markdown, AttachmentItem[] attachments, Connection connection)
		{
			if (string.IsNullOrEmpty(markdown) || attachments == null || connection == null)
			{
				return markdown;
			}

			var directory = Path.Combine(FileManager.TempDirectory, "HandbookAttachments", connection.ID.ToString());
			foreach (var attachment in attachments.Where(a => a.ID != null && !string.IsNullOrEmpty(a.Filename)))
			{
				var file = new Uri(Path.Combine(directory, attachment.Filename)).AbsoluteUri;
				markdown = markdown.Replace(ImageLinkScheme + attachment.ID, file);
			}

			return markdown;
		}

		/// <summary>The default page first, then the others by name.</summary>
		public static IEnumerable<ConnectionHandbookPage> SortPages(IEnumerable<ConnectionHandbookPage> pages)
		{
			return (pages ?? Enumerable.Empty<ConnectionHandbookPage>())
				.OrderByDescending(p => p.Default)
				.ThenBy(p => p.DisplayName, StringComparer.CurrentCultureIgnoreCase)
				.ToArray();
		}

		/// <summary>Saves the pages as the handbook of the entry in the current data source.</summary>
		public static void SaveHandbookPagesToConnection(ConnectionHandbookPage[] pages, Connection connection)
		{
			if (connection == null)
			{
				return;
			}

			pages = pages ?? new ConnectionHandbookPage[0];
			var now = DateTime.Now;
			foreach (var page in pages)
			{
				page.ConnectionID = connection.ID.ToString();
				page.ModifiedDate = now;
			}

			var dataSource = ConnectionManager.DataSource;
			if (dataSource != null)
			{
				dataSource.Handbook.SaveHandbookPages(connection, pages);
			}
		}
	}
}
