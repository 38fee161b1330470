/*
 * Turns a collected machine inventory into an HTML report and, in step with it, a two-column tree
 * of the same values. It also reads such an inventory from a saved file or from a macOS
 * system-profiler plist, and compares two serialized inventories. GetSystemInformationHtml walks
 * the inventory section by section. Each Add* helper appends its own HTML fragment to a shared
 * StringBuilder and its own group of nodes to the shared TreeList, so the report and the tree come
 * out in the same order. Property labels and display values are found by reflection through
 * GetName and GetValue. For plists, LoadInventoryPList unwraps the nested dictionaries and hands
 * each data-type section to a small parser that fills lists on one InventorySystemInformation.
 */
using Client;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using RemoteDesktopManager.AddOn;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class InventoryManager
	{
		/// <summary>
		/// Hardware parses each display entry's "type" text into these members, ignoring case, so a
		/// member name must match that text exactly. Entries whose type matches neither member are
		/// dropped.
		/// </summary>
		public enum InventoryCardType // Mac System Information 
		{
			sppci_ethernet,
			spdisplays_gpu
		}

		/// <summary>
		/// Builds one CSS class rule that shows the given image as a 24×24 inline icon embedded as
		/// a base64 PNG data URL. For htmlStyleName "network" the result starts ".network{display:
		/// inline-flex; width: 24px;..." and ends with the margin rule. If ResizeImage returns
		/// null, the result is an empty string, so no rule is emitted for that class.
		/// </summary>
		public static string GetDefaultHtmlStyle(Core.Graphics.IImage largeImage, string htmlStyleName)
		{
			var image = ImageUtilsService.ResizeImage(largeImage, 24, 24);
			if (image != null)
			{
				return string.Format(@".{0}{{display: inline-flex; width: 24px; height: 24px; background-image: url('data:image/png;base64,{1}'); background-position: center center; background-repeat: no-repeat; vertical-align: bottom; margin-left: 3px;}}", htmlStyleName, ImageUtilsService.ImageToBase64(image, ImageFormat.Png));
			}
			return string.Empty;
		}

		/// <summary>
		/// Chooses how AddHtmlBlock lays out its items. Table wraps each item's inner table in a
		/// "&lt;tr&gt;&lt;td&gt;" cell of the outer table. Page instead puts a "&lt;br&gt;" before
		/// and after the whole list of items.
		/// </summary>
		private enum HtmlStyle
		{
			Page,
			Table
		}

		/// <summary>
		/// Returns an empty string for a null inventory. Otherwise it builds three buffers: style
		/// holds the icon CSS rules, manifest holds the body sections in display order, and content
		/// wraps both in the XHTML shell at the end. The tree is filled as a side effect, one root
		/// group per section that has data, in the same order as the HTML.
		/// </summary>
		public static string GetSystemInformationHtml(Connection connection, InventorySystemInformation remoteSystemInformation, string title, bool showSystemInformations, Client.TreeList tree)
		{
			if (remoteSystemInformation == null)
			{
				return string.Empty;
			}

			StringBuilder content = new StringBuilder();
			StringBuilder manifest = new StringBuilder();
			StringBuilder style = new StringBuilder();

			style.AppendLine("");
			style.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionHardwareLarge, "hardware"));
			style.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionNetworkLarge, "network"));
			style.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionDriveLarge, "logical_drives"));
			style.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionUserLarge, UIResources.lblLocalAccount));
			style.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionSerialLarge, UIResources.lblWindowsHotfixs));
			style.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionSerialLarge, UIResources.pn_SystemInformation_gbHotfixes));
			style.AppendLine(GetDefaultHtmlStyle(ImageResources.RibbonPrinterLarge, UIResources.gbPrinters));
			style.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionProcessorLarge, UIResources.gbProcessor));
			style.AppendLine(GetDefaultHtmlStyle(ImageResources.RibbonKeyboardRedirectLarge, UIResources.pn_RDPOptions_ckXF_CLIENT_KEYBOARDHOOK));
			style.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionVideoLarge, UIResources.gbVideo));
			style.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionSoundLarge, UIResources.gbSound));
			style.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionMemoryLarge, UIResources.gbMemory));
			style.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionSerialLarge, UIResources.lblDevice));
			style.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionDesktopSizeLarge, UIResources.gbMonitors));
			style.AppendLine(GetDefaultHtmlStyle(ImageResources.RibbonShareLarge, UIResources.gbShares));
			style.AppendLine(GetDefaultHtmlStyle(ImageResources.SectionStartUpLarge, UIResources.gbProducts));
			// These lines open the manifest, which is added to content only after the style block
			// and the opening head markup. The heading uses the HTML-encoded title and the current
			// local time in the general "g" date-time format.
			manifest.AppendLine(@"                              }");
			manifest.AppendLine(@"		                       -->");
			manifest.AppendLine("<br>");
			manifest.AppendLine(string.Format("                              </style></head><body><h1>{0}</h1>{1:g}", WebUtility.HtmlEncode(title), DateTime.Now));
			manifest.AppendLine(@"<br/>");

			// The hardware block, which holds system details, processors, memory, CD-ROMs, sound,
			// video, monitors and devices, is written only when at least one of these parts is
			// present. Each helper inside it still returns at once when its own part is null or
			// empty.
			if (remoteSystemInformation.OperatingSystem != null
						|| remoteSystemInformation.Processors != null
						|| remoteSystemInformation.Memory != null || remoteSystemInformation.CDRoms != null
						|| remoteSystemInformation.SoundDevice != null || remoteSystemInformation.Videos != null
						|| remoteSystemInformation.Monitors != null)
			{
				AddSystemSection(tree, remoteSystemInformation, manifest);

				#region processors
				AddHtmlBlock(tree, remoteSystemInformation.Processors, manifest, UIResources.gbProcessor, "Name", "pn_SystemInformation_gbProcessor", UIResources.lblProcessor);
				#endregion
				AddMemoryInformations(tree, remoteSystemInformation, manifest);
				#region CDRom
				AddHtmlBlock(tree, remoteSystemInformation.CDRoms, manifest, UIResources.gbCDRom, "Name", "pn_SystemInformation_gbCDRom", UIResources.lblCDROMs, HtmlStyle.Table);
				AddHtmlBlock(tree, remoteSystemInformation.SoundDevice, manifest, UIResources.gbSound, "Name", "pn_SystemInformation_gbSound", UIResources.gbSoundCard);
				AddHtmlBlock(tree, remoteSystemInformation.Videos, manifest, UIResources.gbVideo, "Name", "pn_SystemInformation_gbVideo", UIResources.gbVideoCard);
				AddHtmlBlock(tree, remoteSystemInformation.Monitors, manifest, UIResources.gbMonitors, "Name", "pn_SystemInformation_gbMonitors", UIResources.gbMonitors);
				AddDeviceInformations(tree, remoteSystemInformation, manifest);
				#endregion
			}

			#region LogicalDrives
			// The remaining sections are each guarded by a null check. AddHtmlBlock,
			// AddPrinterInfo and AddProduct also skip empty arrays, so an empty array writes
			// nothing.
			if (remoteSystemInformation.LogicalDrives != null)
			{
				AddHtmlBlock(tree, remoteSystemInformation.LogicalDrives, manifest, UIResources.gbLogicalDrives, "Name", "pn_SystemInformation_gbLogicalDrives", UIResources.gbHardDisk, HtmlStyle.Table);
			}
			if (remoteSystemInformation.NetworkAdapters != null)
			{
				AddHtmlBlock(tree, remoteSystemInformation.NetworkAdapters, manifest, UIResources.gbNetworkAdapters, "Description", "pn_SystemInformation_gbNetworkAdapters", UIResources.gbNetworkAdapter, HtmlStyle.Table);
			}
			if (remoteSystemInformation.Shares != null)
			{
				AddHtmlBlock(tree, remoteSystemInformation.Shares, manifest, UIResources.lblShares, "Name", "pn_SystemInformation_gbShares", UIResources.lblShare, HtmlStyle.Table);
			}
			if (remoteSystemInformation.Printers != null)
			{
				AddPrinterInfo(tree, remoteSystemInformation, manifest);
			}
			if (remoteSystemInformation.LocalAccounts != null)
			{
				AddHtmlBlock(tree, remoteSystemInformation.LocalAccounts, manifest, UIResources.gbLocalAccounts, "Name", "pn_SystemInformation_gbLocalAccounts", UIResources.lblLocalAccount, HtmlStyle.Table);
			}
			if (remoteSystemInformation.Products != null)
			{
				AddProduct(tree, remoteSystemInformation, manifest);
			}
			if (remoteSystemInformation.QuickFixEngineerings != null)
			{
				AddHotFix(tree, remoteSystemInformation, manifest);
			}
			#endregion
			manifest.AppendLine(@"<br/>");
			// The shell is put together only after every section has been written. Its style
			// element gets the shared table CSS from the manifest resources, then the icon rules,
			// and the body gets the manifest.
			content.AppendLine(@"<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Strict//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd""><html xmlns=""http://www.w3.org/1999/xhtml"" xml:lang=""en"" lang=""en""><head>");
			content.AppendLine(@"<meta content=""HTML Tidy for Windows (vers 1st June 2004), see www.w3.org"" name=""generator""/>");
			content.AppendFormat(@"<title>{0}</title>", WebUtility.HtmlEncode(title));
			content.AppendLine();
			content.AppendLine(@"<style type=""text/css"">");
			content.Append(ManifestManager.GetText(ManifestResources.HTML_TABLE));
			content.Append(style);
			content.AppendLine(@"</style></head><body><h1>RDM</h1>");
			content.AppendLine();
			content.AppendLine(@"</div><blockquote>");
			content.Append(manifest);
			content.AppendLine(@"</blockquote></body></html>");

			return content.ToString();
		}

		/// <summary>
		/// Returns false when either text is null, empty or whitespace, even when both are blank.
		/// Otherwise both texts go through CleanInventorySystemInformationNodes and the results are
		/// compared with ordinal string equality, so any leftover difference, including whitespace,
		/// makes them unequal.
		/// </summary>
		public static bool InventoryIsEqual(string inventory1, string inventory2)
		{
			if (string.IsNullOrWhiteSpace(inventory1) || string.IsNullOrWhiteSpace(inventory2))
			{
				return false;
			}

			var i1 = CleanInventorySystemInformationNodes(inventory1);
			var i2 = CleanInventorySystemInformationNodes(inventory2);

			return i1 == i2;
		}

		/// <summary>
		/// Opens a file picker with the inventory filter and deserializes the first chosen path. A
		/// cancelled dialog or a blank path leaves the result null. A failed load shows a message
		/// and also returns null.
		/// </summary>
		public static InventorySystemInformation LoadInventorySystemInformation()
		{
			InventorySystemInformation inventorySystemInformation = null;

			UIService.ShowOpenPanel(FilterConsts.INVENTORY_FILTER, false, delegate (string[] result)
			{
				if (result == null || result.Length < 1)
				{
					return;
				}

				var path = result[0];
				if (string.IsNullOrWhiteSpace(path))
				{
					return;
				}

				inventorySystemInformation = SerializationManager.LoadObjectFromFile<InventorySystemInformation>(path, false);
				if (inventorySystemInformation == null)
				{
					UIService.MessageBoxShow(MsgResources.CouldnTLoadInventoryFile, metroMode: false);
					return;
				}
			}, false);

			// The callback writes the captured local. A non-null value comes back only if the
			// callback has run before ShowOpenPanel returns.
			return inventorySystemInformation;
		}

		/// <summary>
		/// Copies the connection's prepared user name, domain and password into a new credential.
		/// isTool is set to true exactly when that credential is not empty. The credential is
		/// returned either way, so callers look at isTool to decide whether to use it. The
		/// connection and its Tools must not be null.
		/// </summary>
		public static CredentialInfo ResolveInventoryCredentials(Connection connection, out bool isTool)
		{
			CredentialInfo credential = new CredentialInfo();
			credential.UserName = connection.Tools.PreparedUserName;
			credential.Domain = connection.Tools.PreparedDomain;
			credential.Password = connection.Tools.PreparedPassword;
			isTool = !credential.IsEmpty;
			return credential;
		}

		/// <summary>
		/// Appends one "key: value" line ending in Environment.NewLine. A null or empty value
		/// returns current unchanged, and a null current is treated as empty. Chaining
		/// AddLine(AddLine(null, "A", "1"), "B", "") gives "A: 1" plus a newline. Callers use the
		/// result as tooltip text.
		/// </summary>
		private static string AddLine(string current, string key, string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return current;
			}

			if (string.IsNullOrEmpty(current))
			{
				current = string.Empty;
			}

			current += string.Format("{0}: {1}" + Environment.NewLine, key, value);

			return current;

		}

		/// <summary>
		/// Appends a node whose two columns are strKey1 and strKey2 under parentNode. With no
		/// parent given, the node goes to the tree's top level. If either text is null, nothing is
		/// added and null is returned, so callers that pass a null value (for example a null name)
		/// get no node.
		/// </summary>
		private static TreeListNode AddNode(TreeList tree, string strKey1, string strKey2 = "", TreeListNode parentNode = null)
		{
			if (strKey1 == null || strKey2 == null)
			{
				return null;
			}

			return (TreeListNode)tree.AppendNode(new object[] { strKey1, strKey2}, parentNode);
		}

		/// <summary>
		/// Lists every BIOS property that has both a label and a non-blank value, in the HTML table
		/// and under a BIOS group in the tree. For DateTime properties, the text value is parsed
		/// back and shown through FormatManager.FormatDate. If parsing fails, the raw text is kept.
		/// </summary>
		private static void AddBiosInformations(TreeList tree, InventorySystemInformation remoteSystemInformation, StringBuilder sb)
		{
			if (remoteSystemInformation.Bios == null)
			{
				return;
			}
			TreeListNode groupNodeBios = AddNode(tree, UIResources.gbBios, "");

			StringBuilder sbDetails = sb.AppendLine(string.Format("<table id=\"pn_SystemInformation_tblBIOS\"><tr><th colspan=\"2\">{0}</th></tr>", UIResources.gbBios));

			foreach (var it in remoteSystemInformation.Bios.GetType().GetProperties())
			{
				var p = GetName(it, false);
				var valueP = GetValue(it, remoteSystemInformation.Bios);
				if (string.IsNullOrWhiteSpace(p) || string.IsNullOrWhiteSpace(valueP))
				{
					continue;
				}
				if (it.PropertyType == typeof(DateTime))
				{
					if (!string.IsNullOrWhiteSpace(valueP))
					{
						DateTime date;
						if (DateTime.TryParse(valueP, out date))
						{
							valueP = FormatManager.FormatDate(date);
						}
					}
				}
				sbDetails.Append(MakeHtmlLine(it.Name, p, valueP));
				TreeListNode nodeBios = AddNode(tree, p, valueP, groupNodeBios);

			}
		}

		/// <summary>
		/// Adds one tree node per motherboard, named after its Name. The other non-blank properties
		/// go under that node and into a single shared HTML table. Name is left out of the rows
		/// because it already labels the node.
		/// </summary>
		private static void AddMotherboardInformations(TreeList tree, InventorySystemInformation remoteSystemInformation, StringBuilder sb)
		{
			if (remoteSystemInformation.Motherboards == null || !remoteSystemInformation.Motherboards.Any())
			{
				return;
			}
			TreeListNode groupMotherboard = AddNode(tree, UIResources.gbMotherboard);
			sb.AppendLine(string.Format("<table id=\"pn_SystemInformation_tblHardwarMotherboard\"><tr><th colspan=\"2\">{0}</th></tr>", UIResources.gbMotherboard));
			foreach (var motherboard in remoteSystemInformation.Motherboards)
			{
				var motherboardNode = AddNode(tree, motherboard.Name, string.Empty, groupMotherboard);

				foreach (var it in motherboard.GetType().GetProperties())
				{
					var p = GetName(it, false);
					var valueP = GetValue(it, motherboard);
					if (it.Name == "Name")
					{
						continue;
					}
					if (!string.IsNullOrWhiteSpace(valueP))
					{
						sb.Append(MakeHtmlLine(it.Name, p, valueP));
						TreeListNode motherboardChild = AddNode(tree, GetName(it, false), GetValue(it, motherboard), motherboardNode);
					}
				}
			}
		}

		/// <summary>
		/// The five memory counters are multiplied by 1000 in place on the passed OperatingSystem
		/// object before they are read. The inventory object therefore keeps the scaled values
		/// after this call, and any later reader sees them.
		/// </summary>
		private static void AddOSInformations(TreeList tree, InventorySystemInformation remoteSystemInformation, StringBuilder sb)
		{
			if (remoteSystemInformation.OperatingSystem == null)
			{
				return;
			}

			remoteSystemInformation.OperatingSystem.FreePhysicalMemory = remoteSystemInformation.OperatingSystem.FreePhysicalMemory * 1000;
			remoteSystemInformation.OperatingSystem.FreeVirtualMemory = remoteSystemInformation.OperatingSystem.FreeVirtualMemory * 1000;
			remoteSystemInformation.OperatingSystem.SizeStoredInPagingFiles = remoteSystemInformation.OperatingSystem.SizeStoredInPagingFiles * 1000;
			remoteSystemInformation.OperatingSystem.TotalVirtualMemorySize = remoteSystemInformation.OperatingSystem.TotalVirtualMemorySize * 1000;
			remoteSystemInformation.OperatingSystem.TotalVisibleMemorySize = remoteSystemInformation.OperatingSystem.TotalVisibleMemorySize * 1000;
			TreeListNode osGroup = AddNode(tree, UIResources.gbOS);

			StringBuilder sbDetails = sb.AppendLine(string.Format("<table id=\"pn_SystemInformation_tblHardwarOS\"><tr><th colspan=\"2\">{0}</th></tr>", UIResources.gbOS));

			foreach (var it in remoteSystemInformation.OperatingSystem.GetType().GetProperties())
			{
				var p = GetName(it, false);
				var valueP = GetValue(it, remoteSystemInformation.OperatingSystem);
				if (string.IsNullOrWhiteSpace(valueP))
				{
					continue;
				}
				// For the Name property, only a tree row is added, and it shows OSName rather than
				// the property's own value. No HTML row is written for it.
				if (it.Name == "Name")
				{
					TreeListNode childOsName = AddNode(tree, UIResources.lblName, remoteSystemInformation.OSName, osGroup);
				}
				else
				{
					if (it.PropertyType == typeof(DateTime))
					{
						if (!string.IsNullOrWhiteSpace(valueP))
						{
							DateTime date;
							if (DateTime.TryParse(valueP, out date))
							{
								valueP = FormatManager.FormatDate(date);
							}
						}
					}
					sbDetails.Append(MakeHtmlLine(it.Name, p, valueP));
					TreeListNode child = AddNode(tree, p, valueP, osGroup);
				}
			}
		}

		/// <summary>
		/// The computer name is always the first child of the Computer group. After it come every
		/// System property that has a label and a non-blank value, written to both the HTML and the
		/// tree. The time zone description is added last, when it is present.
		/// </summary>
		private static void AddSystemInformations(TreeList tree, InventorySystemInformation remoteSystemInformation, StringBuilder sb)
		{
			if (remoteSystemInformation.System == null)
			{
				return;
			}

			TreeListNode systemGroup = AddNode(tree, UIResources.gbComputer);
			TreeListNode nodeName = AddNode(tree, UIResources.gbName, remoteSystemInformation.ComputerName, systemGroup);

			foreach (var it in remoteSystemInformation.System.GetType().GetProperties())
			{
				var p = GetName(it, false);
				var valueP = GetValue(it, remoteSystemInformation.System);

				if (string.IsNullOrWhiteSpace(p))
				{
					continue;
				}
				if (string.IsNullOrWhiteSpace(valueP))
				{
					continue;
				}
				sb.Append(MakeHtmlLine(it.Name, p, valueP));

				TreeListNode nodeValue = AddNode(tree, p, valueP, systemGroup);
			}

			// The time zone row is written only when the TimeZone object exists, its description
			// is not blank, and the lblTimeZone resource text is not blank.
			if (remoteSystemInformation.TimeZone != null)
			{
				if (!string.IsNullOrWhiteSpace(remoteSystemInformation.TimeZone.Description))
				{
					var key = UIResources.lblTimeZone;
					var value = remoteSystemInformation.TimeZone.Description;

					if (!string.IsNullOrWhiteSpace(key))
					{
						if (!string.IsNullOrWhiteSpace(value))
						{
							StringBuilder sbTimeZone = sb.Append(MakeHtmlLine(UIResources.lblTimeZone, key, value));
							TreeListNode noteTimeZone = AddNode(tree, UIResources.lblTimeZone, remoteSystemInformation.TimeZone.Description, systemGroup);

						}
					}
				}
			}

		}

		/// <summary>
		/// Renders a list of reflected objects under one heading. headerKey names the property used
		/// to title each item, and it is expected to be non-null for every element, because its
		/// value is read with ToString. The header property itself is left out of each item's rows.
		/// Rows with blank values, DateTime.MinValue dates, or the property named by the
		/// lblLastLogonDate resource are skipped. Array properties appear only in the tree, as a
		/// sub-node holding one child per element.
		/// </summary>
		private static void AddHtmlBlock(TreeList tree, object[] objectArray, StringBuilder sb, string objectName, string headerKey, string divId, string divTitle, HtmlStyle htmlStyle = HtmlStyle.Page)
		{
			if (objectArray == null || !objectArray.Any())
			{
				return;
			}

			// The format has only a {0} placeholder, so only divId shows up in the output.
			sb.AppendFormat(@"<div id=""{0}"">", divId, divTitle);
			var sbKeyboard = sb.AppendLine(string.Format("<table><tr><th colspan=\"2\">{0}</th></tr>", objectName));
			TreeListNode rootNode = AddNode(tree, objectName, "");

			// Page style puts line breaks around the whole list. Table style instead wraps each
			// element in a "<tr><td>" cell further down.
			if (htmlStyle != HtmlStyle.Table)
				sb.AppendLine("<br>");

			foreach (var element in objectArray)
			{
				// The header value labels both the item's inner HTML table and its tree node. A
				// missing property or a null value here throws.
				string key = element.GetType().GetProperty(headerKey).GetValue(element).ToString();

				TreeListNode node = AddNode(tree, key, "", parentNode: rootNode);

				if (htmlStyle == HtmlStyle.Table)
					sb.AppendLine("<tr><td>");

				sb.AppendLine(string.Format("<table><tr><th colspan=\"2\">{0}</th></tr>",  WebUtility.HtmlEncode(key)));
				foreach (System.Reflection.PropertyInfo p in element.GetType().GetProperties())
				{
					if (p.Name == headerKey)
					{
						continue;
					}
					if (string.IsNullOrWhiteSpace(GetValueWithConvertionIfNeeded(p, element)))
					{
						continue;
					}

					var key2 = GetName(p, false);
					var value = GetValue(p, element);

					// The array check runs before the name and value checks. An array property
					// therefore gets its tree group whenever its plain ToString is non-blank, and
					// its elements are listed with their own ToString text.
					if (p.PropertyType.IsArray)
					{
						TreeListNode node2 = AddNode(tree, GetName(p, true), string.Empty, parentNode: node);

						foreach (object obj in (Array)p.GetValue(element))
						{
							AddNode(tree, obj.ToString(), string.Empty, parentNode: node2);
						}
						continue;
					}

					if (string.IsNullOrWhiteSpace(key2))
					{
						continue;
					}
					if (string.IsNullOrWhiteSpace(value))
					{
						continue;
					}
					if (p.Name == UIResources.lblLastLogonDate)
					{
						continue;
					}
					// This comparison is against the invariant-culture text of DateTime.MinValue,
					// so a date is treated as unset only when its ToString output matches that
					// exact text.
					if (GetValueWithConvertionIfNeeded(p, element) == DateTime.MinValue.ToString(CultureInfo.InvariantCulture))
					{
						continue;
					}
					sb.Append(MakeHtmlLine(p.Name, key2, value));
					TreeListNode child = AddNode(tree, GetName(p, false), GetValue(p, element), parentNode: node);
				}

				if (htmlStyle == HtmlStyle.Table)
					sb.AppendLine("</td></tr>");
			}

			if (htmlStyle != HtmlStyle.Table)
				sb.AppendLine("<br>");

			sb.AppendLine("</table><br><br></div>");
			sb.AppendLine("<br/>");
		}

		/// <summary>
		/// Produces one two-cell table row whose id is "ctl_" plus the property name. The label and
		/// the value are each HTML-encoded, so markup characters in inventory data appear as text.
		/// </summary>
		private static string MakeHtmlLine(string propertyName, string valueId, string value, bool underLine = false, bool bold = false)
		{
			return string.Format("<tr id=\"ctl_{0}\"><td>{1}</td><td>{2}</td></tr>", new object[]
				{
					WebUtility.HtmlEncode(propertyName),
					WebUtility.HtmlEncode(valueId),
					WebUtility.HtmlEncode(value),
					underLine ? @" style=""text-decoration : underline""" : string.Empty,
					bold ? @" style=""font-weight : bold""" : string.Empty
				});
		}

		/// <summary>
		/// Produces one table cell with the HTML-encoded value and an id of "ctl_" plus the
		/// property name. When details are given, their encoded text becomes a title attribute,
		/// which the hotfix and product tables use to show AddLine's multi-line summary on hover.
		/// Placeholders {2}–{6} insert the optional title, style and class attributes in order.
		/// </summary>
		private static string MakeHtmlTable(string propertyName, string value, string details = null, bool underLine = false, bool bold = false)
		{
			string encodedValue = WebUtility.HtmlEncode(value);

			return string.Format("<td id=\"ctl_{0}\"{2}{3}{4}{5}{6}>{1}</td>", new object[]
				{
					WebUtility.HtmlEncode(propertyName),
					encodedValue,
					underLine ? string.Format(@" title=""{0}""", encodedValue) : string.Empty,
					underLine ? @" style=""text-decoration : underline""" : string.Empty,
					bold ? @" style=""font-weight : bold""" : string.Empty,
					bold ? @" class=""bold""" : string.Empty,
					!string.IsNullOrEmpty(details) ? string.Format(@" title=""{0}""", WebUtility.HtmlEncode(details)) : string.Empty
				});
		}

		/// <summary>
		/// The link is used as the href only when, after trimming, it parses as an absolute http or
		/// https URI. Any other text, including a relative path or another scheme, leaves the href
		/// empty. The anchor text is still shown in that case.
		/// </summary>
		private static string MakeHtmlLink(string propertyName, string text, string link)
		{
			string href = string.Empty;
			Uri uri;
			if (!string.IsNullOrWhiteSpace(link)
				&& Uri.TryCreate(link.Trim(), UriKind.Absolute, out uri)
				&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
			{
				href = link.Trim();
			}
			return string.Format("<td id=\"ctl_{0}\"><a href=\"{2}\">{1}</a></td>", WebUtility.HtmlEncode(propertyName), WebUtility.HtmlEncode(text), WebUtility.HtmlEncode(href));
		}

		/// <summary>
		/// Looks up the display label for a property in UIResources under
		/// "pn_SystemInformation_lbl_" plus the property name, or "pn_SystemInformation_lblArray_"
		/// plus the name for arrays. For a property named Caption, the key is
		/// "pn_SystemInformation_lbl_Caption". If the lookup gives null or whitespace, the bare
		/// property name is returned, so the label is never blank.
		/// </summary>
		private static string GetName(PropertyInfo propertyInfo, bool isArray = false)
		{
			var format = isArray ? "pn_SystemInformation_lblArray_{0}" : "pn_SystemInformation_lbl_{0}";
			var translationObject = UIResources.ResourceManager;
			var name = string.Format(format, new object[] { propertyInfo.Name });
			var translation = translationObject.GetString(name);
			if (!string.IsNullOrWhiteSpace(translation))
			{
				return translation;
			}
			return propertyInfo.Name;
		}

		/// <summary>
		/// Reads a plist field. An absent key gives an empty string, so the parsers can call
		/// ToString and parse the result without first checking the key.
		/// </summary>
		private static object AddObject(string propertyName, Dictionary<string, object> data)
		{
			var value = (object)string.Empty;
			if (data.ContainsKey(propertyName))
			{
				_ = data.TryGetValue(propertyName, out value);
			}

			return value;
		}

		/// <summary>
		/// Writes up to three sub-groups, for keyboards, pointing devices and other devices, each
		/// under a Devices tree group and with its own HTML table header. A category whose array is
		/// null is skipped entirely.
		/// </summary>
		private static void AddDeviceInformations(TreeList tree, InventorySystemInformation remoteSystemInformation, StringBuilder sb)
		{
			if (remoteSystemInformation.Devices == null)
			{
				return;
			}

			sb.AppendFormat(@"<div id=""pn_SystemInformation_gbDevices"">");
			sb.AppendLine(string.Format("<table><tr><th colspan=\"2\">{0}</th></tr>", UIResources.lblDevice));
			TreeListNode devicesNode = AddNode(tree, UIResources.gbDevices);
			sb.AppendLine("<br>");

			TreeListNode categoryNode;
			if (remoteSystemInformation.Devices.Keyboards != null)
			{
				categoryNode = AddNode(tree, UIResources.gbKeyboard, string.Empty, devicesNode);
				sb.AppendLine(string.Format("<table><tr><th colspan=\"2\">{0}</th></tr>", UIResources.gbKeyboard));
				foreach (var keyboard in remoteSystemInformation.Devices.Keyboards)
				{
					TreeListNode keyboardNode = AddNode(tree, keyboard.Name, string.Empty, categoryNode);
					foreach (var p in keyboard.GetType().GetProperties())
					{
						var name = GetName(p, false);
						var value = GetValue(p, keyboard);
						if (p.Name == "Name" || string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(value))
						{
							continue;
						}
						sb.Append(MakeHtmlLine(p.Name, name, value));
						AddNode(tree, name, value, keyboardNode);
					}
				}
			}

			if (remoteSystemInformation.Devices.PointingDevices != null)
			{
				categoryNode = AddNode(tree, UIResources.gbPointingDevice, string.Empty, devicesNode);
				sb.AppendLine(string.Format("<table><tr><th colspan=\"2\">{0}</th></tr>", UIResources.gbPointingDevice));
				foreach (var pointingDevice in remoteSystemInformation.Devices.PointingDevices)
				{
					TreeListNode pointingNode = AddNode(tree, pointingDevice.Name, string.Empty, categoryNode);
					foreach (var p in pointingDevice.GetType().GetProperties())
					{
						var name = GetName(p, false);
						var value = GetValue(p, pointingDevice);
						if (p.Name == "Name" || string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(value))
						{
							continue;
						}
						sb.Append(MakeHtmlLine(p.Name, name, value));
						AddNode(tree, name, value, pointingNode);
					}
				}
			}

			// Unlike the keyboard and pointing loops above, this loop writes every property to the
			// HTML without filtering, Name and blank values included. Only the tree leaves out
			// Name.
			if (remoteSystemInformation.Devices.SimpleDevice != null)
			{
				categoryNode = AddNode(tree, UIResources.gbOther, string.Empty, devicesNode);
				sb.AppendLine(string.Format("<table><tr><th colspan=\"2\">{0}</th></tr>", UIResources.gbOther));
				foreach (var simpleDevice in remoteSystemInformation.Devices.SimpleDevice)
				{
					TreeListNode simpleNode = AddNode(tree, simpleDevice.Name, string.Empty, categoryNode);
					foreach (var p in simpleDevice.GetType().GetProperties())
					{
						var name = GetName(p, false);
						var value = GetValue(p, simpleDevice);
						sb.Append(MakeHtmlLine(p.Name, name, value));
						if (p.Name != "Name")
						{
							AddNode(tree, name, value, simpleNode);
						}
					}
				}
			}

			sb.AppendLine("</td></tr>");
			sb.AppendLine("<br/>");
			sb.AppendLine("<br/>");
		}

		/// <summary>
		/// Writes a four-column table with the hotfix ID, description, install date and a details
		/// link. Next to it, each hotfix gets a tree node with its non-blank properties.
		/// </summary>
		private static void AddHotFix(TreeList tree, InventorySystemInformation remoteSystemInformation, StringBuilder sb)
		{
			if (remoteSystemInformation.QuickFixEngineerings == null)
			{
				return;
			}

			sb.AppendFormat(@"<div id=""pn_SystemInformation_gbHotfixes"">");
			sb.AppendLine(string.Format("<table><tr><th colspan=\"2\">{0}</th></tr>", UIResources.lblShowWindowsHotFixes.Replace("&", string.Empty)));
			sb.AppendLine("<br>");
			sb.AppendLine("<tr>");
			sb.AppendLine(string.Format("<table id=\"pn_SystemInformation_tblHotfixes\"> <tr> <th>{0}</th> <th>{1}</th> <th>{2}</th> <th>{3}</th></tr>", new object[]
			{
				UIResources.lblWindowsHotfixs,
				UIResources.lblDescription,
				UIResources.lblInstallDate,
				UIResources.lblDetails
			}));
			sb.AppendLine("<tr>");
			TreeListNode hotfixesNode = AddNode(tree, UIResources.gbHotfixes);

			foreach (RemoteQuickFixEngineering hotfix in remoteSystemInformation.QuickFixEngineerings)
			{
				// The install date comes from InstallDate when that is set. Otherwise InstalledOn
				// is parsed with the en-US culture, so month/day/year text is read in that order.
				// A parse failure is swallowed and leaves the date cell empty.
				string installDate = string.Empty;
				if (hotfix.InstallDate != DateTime.MinValue)
				{
					installDate = FormatManager.FormatDate(hotfix.InstallDate);
				}
				else if (!string.IsNullOrWhiteSpace(hotfix.InstalledOn))
				{
					DateTime installedOn = DateTime.MinValue;
					try
					{
						installedOn = DateTime.Parse(hotfix.InstalledOn, new CultureInfo("en-US"));
					}
					catch
					{
					}
					if (installedOn != DateTime.MinValue)
					{
						installDate = FormatManager.FormatDate(installedOn);
					}
				}

				// Comments, status, name and service-pack values are collected into one multi-line
				// text. This text becomes the hover title of the ID cell, and fields with empty
				// values are left out.
				string hotfixValue = string.Empty;
				hotfixValue = AddLine(hotfixValue, UIResources.lblFixComments, hotfix.FixComments);
				hotfixValue = AddLine(hotfixValue, UIResources.lblFixStatus, hotfix.FixStatus);
				hotfixValue = AddLine(hotfixValue, UIResources.lblName, hotfix.Name);
				hotfixValue = AddLine(hotfixValue, UIResources.lblServicePackInEffect, hotfix.ServicePackInEffect);

				sb.AppendLine("<tr>");
				sb.Append(MakeHtmlTable("HotFixID", hotfix.HotFixID, hotfixValue));
				sb.Append(MakeHtmlTable("Description", hotfix.Description));
				sb.Append(MakeHtmlTable("InstallDate", installDate));
				// Caption becomes the link target only if it is an absolute http or https address;
				// otherwise the link has an empty href.
				sb.Append(MakeHtmlLink("Caption", UIResources.lblWMIHelperGetRemoteSystemInformationHtmlDetails, hotfix.Caption));
				sb.AppendLine("</tr>");

				TreeListNode hotfixNode = AddNode(tree, hotfix.HotFixID, string.Empty, hotfixesNode);
				// In the tree, InstalledOn and InstallDate both show the single resolved
				// installDate, so the two properties never disagree there. DateTime properties
				// equal to MinValue are skipped.
				foreach (PropertyInfo p in hotfix.GetType().GetProperties())
				{
					if (p.Name == "HotFixID")
					{
						continue;
					}
					if (string.IsNullOrWhiteSpace(GetValueWithConvertionIfNeeded(p, hotfix)))
					{
						continue;
					}
					if (p.PropertyType == typeof(DateTime) && GetValueWithConvertionIfNeeded(p, hotfix) == DateTime.MinValue.ToString(CultureInfo.InvariantCulture))
					{
						continue;
					}

					var value = GetValue(p, hotfix);
					if (p.Name == "InstalledOn" || p.Name == "InstallDate")
					{
						value = installDate;
					}
					AddNode(tree, GetName(p, false), value, hotfixNode);
				}
			}
		}

		/// <summary>
		/// Writes a Memory section headed by the total capacity of all modules, then one inner
		/// table and one tree node per module, each listing that module's non-blank properties.
		/// </summary>
		private static void AddMemoryInformations(TreeList tree, InventorySystemInformation remoteSystemInformation, StringBuilder sb)
		{
			if (remoteSystemInformation.Memory == null || !remoteSystemInformation.Memory.Any())
			{
				return;
			}

			// Each module's Capacity is parsed as a whole number of bytes, and text that cannot be
			// parsed counts as 0. For example, two modules of "8589934592" add up to 17179869184
			// bytes, which is then formatted by GetDisplayFileSize with leading spaces trimmed.
			string totalMemory = FileUtils.GetDisplayFileSize(remoteSystemInformation.Memory.Sum(memory =>
			{
				long.TryParse(memory.Capacity, out long capacity);
				return capacity;
			})).TrimStart(' ');

			sb.AppendFormat(@"<div id=""pn_SystemInformation_gbMemory"">");
			sb.AppendLine(string.Format("<table><tr><th colspan=\"2\">{0} {1}</th></tr>", UIResources.gbMemory, totalMemory));
			TreeListNode memoryGroup = AddNode(tree, UIResources.gbMemory, totalMemory);

			foreach (var memory in remoteSystemInformation.Memory)
			{
				TreeListNode memoryNode = AddNode(tree, memory.Name, string.Empty, memoryGroup);
				sb.AppendLine("<tr><td>");
				sb.AppendLine(string.Format("<table><tr><th colspan=\"2\">{0}</th></tr>", WebUtility.HtmlEncode(memory.Name)));

				foreach (PropertyInfo p in memory.GetType().GetProperties())
				{
					if (p.Name == "Name")
					{
						continue;
					}
					if (string.IsNullOrWhiteSpace(GetValueWithConvertionIfNeeded(p, memory)))
					{
						continue;
					}

					var name = GetName(p, false);
					var value = GetValue(p, memory);
					if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(value))
					{
						continue;
					}
					if (GetValueWithConvertionIfNeeded(p, memory) == DateTime.MinValue.ToString(CultureInfo.InvariantCulture))
					{
						continue;
					}

					sb.Append(MakeHtmlLine(p.Name, name, value));
					AddNode(tree, name, value, memoryNode);
				}
			}

			sb.AppendLine("</td></tr>");
			sb.AppendLine("<br/>");
			sb.AppendLine("<br/>");
		}

		/// <summary>
		/// Each printer gets a heading with its encoded name and rows for its non-blank properties.
		/// The same rows go under the printer's node in the tree.
		/// </summary>
		private static void AddPrinterInfo(TreeList tree, InventorySystemInformation remoteSystemInformation, StringBuilder sb)
		{
			if (remoteSystemInformation.Printers == null || !remoteSystemInformation.Printers.Any())
			{
				return;
			}

			StringBuilder sbDetails = sb.AppendFormat(@"<div id=""pn_SystemInformation_gbPrinters"">");
			sb.AppendLine(string.Format("<table id=\"pn_SystemInformation_tblPrinters\"><tr><th colspan=\"2\">{0}</th></tr>", UIResources.gbPrinters));
			TreeListNode printerNode = AddNode(tree, UIResources.gbPrinters);

			foreach (var printer in remoteSystemInformation.Printers)
			{

				TreeListNode printNode = AddNode(tree, printer.Name, string.Empty, printerNode);

				sb.AppendLine("<br>");
				sb.AppendLine(string.Format("<table><tr><th colspan=\"2\">{0}</th></tr>", WebUtility.HtmlEncode(printer.Name)));

				foreach (var printerItem in printer.GetType().GetProperties())
				{
					if (printerItem.Name == "Name")
					{
						continue;
					}
					if (string.IsNullOrWhiteSpace(GetValueWithConvertionIfNeeded(printerItem, printer)))
					{
						continue;
					}
					var p = GetName(printerItem, false);
					var value = GetValue(printerItem, printer);
					if (string.IsNullOrWhiteSpace(p))
					{
						continue;
					}
					if (string.IsNullOrWhiteSpace(value))
					{
						continue;
					}

					if (GetValueWithConvertionIfNeeded(printerItem, printer) == DateTime.MinValue.ToString(CultureInfo.InvariantCulture))
					{
						continue;
					}

					// DateTime properties equal to MinValue are dropped. Any other date replaces
					// the reflected text with FormatManager.FormatDate output.
					if (printerItem.PropertyType == typeof(DateTime))
					{
						if ((DateTime)printerItem.GetValue(printer) == DateTime.MinValue)
						{
							continue;
						}
						value = FormatManager.FormatDate((DateTime)printerItem.GetValue(printer));
					}

					StringBuilder sbHour = sb.Append(MakeHtmlLine(printerItem.Name, p, value));

					TreeListNode appendNode2 = AddNode(tree, p, value, printNode);
				}
			}
			sb.AppendLine("<br>");
			sb.AppendLine("</table><br><br></div>");
			sb.AppendLine("<br/>");
		}

		/// <summary>
		/// Writes one table row per product, with vendor, name, version and, when set, install
		/// date. The help, location, registration and URL fields are joined by AddLine into the
		/// hover title of the vendor and name cells.
		/// </summary>
		private static void AddProduct(TreeList tree, InventorySystemInformation remoteSystemInformation, StringBuilder sb)
		{
			if (remoteSystemInformation.Products == null || !remoteSystemInformation.Products.Any())
			{
				return;
			}

			StringBuilder sbDetails = sb.AppendFormat(@"<div id=""pn_SystemInformation_gbProducts"">");
			sb.AppendLine("<br>");
			sb.AppendLine(string.Format("<table><tr><th colspan=\"2\">{0}</th></tr>", UIResources.lblShowProducts.Replace("&", string.Empty)));
			sb.AppendLine("<tr>");
			sb.AppendLine(string.Format("<table id=\"pn_SystemInformation_tblProducts\"> <tr> <th>{0}</th> <th>{1}</th> <th>{2}</th> <th>{3}</th></tr>", new object[]
			{
				UIResources.lblVendor,
				UIResources.lblName,
				UIResources.lblVersion,
				UIResources.lblInstallDate
			}));
			sb.AppendLine("<tr>");
			TreeListNode productsNode = AddNode(tree, UIResources.gbProducts);
			foreach (RemoteProgram product in remoteSystemInformation.Products)
			{
				string productValue = string.Empty;
				productValue = AddLine(productValue, UIResources.lblHelpLink, product.HelpLink);
				productValue = AddLine(productValue, UIResources.lblHelpTelephone, product.HelpTelephone);
				productValue = AddLine(productValue, UIResources.lblInstallLocation, product.InstallLocation);
				productValue = AddLine(productValue, UIResources.lblLocalPackage, product.LocalPackage);
				productValue = AddLine(productValue, UIResources.lblRegistrationCompany, product.RegCompany);
				productValue = AddLine(productValue, UIResources.lblRegistrationOwner, product.RegOwner);
				productValue = AddLine(productValue, UIResources.lblSKUNumber, product.SKUNumber);
				productValue = AddLine(productValue, UIResources.lblInformationAbout, product.URLInfoAbout);
				productValue = AddLine(productValue, UIResources.lblUpdateInformation, product.URLUpdateInfo);

				sb.Append(MakeHtmlTable(@"pn_SystemInformation_lblArray_Vendor", product.Vendor, productValue));

				sb.Append(MakeHtmlTable(@"pn_SystemInformation_lblArray_Name", product.Name, productValue));

				sb.Append(MakeHtmlTable(@"pn_SystemInformation_lblArray_Version", product.Version));

				// A product whose InstallDate is MinValue gets no date cell at all, so its row has
				// three cells instead of four.
				if (product.InstallDate != DateTime.MinValue)
				{
					sb.Append(MakeHtmlTable(@"pn_SystemInformation_lblArray_InstallDate", FormatManager.FormatDate(product.InstallDate)));
				}
				sb.AppendLine("</tr>");

				// Products with a blank name appear only in the HTML table, never in the tree.
				if (!string.IsNullOrWhiteSpace(product.Name))
				{
					var productNode = AddNode(tree, product.Name, string.Empty, productsNode);

					foreach (System.Reflection.PropertyInfo p in product.GetType().GetProperties())
					{
						if (p.Name == "Name")
						{
							continue;
						}
						if (string.IsNullOrWhiteSpace(GetValueWithConvertionIfNeeded(p, product)))
						{
							continue;
						}

						var value = GetValue(p, product);
						if (p.Name == UIResources.lblLastLogonDate)
						{
							if ((DateTime)p.GetValue(product) == DateTime.MinValue)
							{
								continue;
							}
							value = FormatManager.FormatDate((DateTime)p.GetValue(product));
						}
						AddNode(tree, GetName(p, false), value, productNode);
					}
				}
			}

			sb.AppendLine(@"<br>");
			sb.AppendLine(@"</table>");
			sb.AppendLine("<br><br>");
		}

		/// <summary>
		/// Fixes the order of the system sub-blocks: computer and time zone first, then BIOS,
		/// operating system and motherboards. Each one adds its own tree group and skips itself
		/// when its data is null.
		/// </summary>
		private static void AddSystemSection(TreeList tree, InventorySystemInformation remoteSystemInformation, StringBuilder sb)
		{
			sb.AppendFormat(@"<div id=""pn_SystemInformation_gbSystemInformation"">");
			sb.AppendLine(string.Format("<table><tr><th colspan=\"2\">{0}</th></tr>", UIResources.lblShowSystemInformation));
			sb.AppendLine("<br>");
			AddSystemInformations(tree, remoteSystemInformation, sb);
			AddBiosInformations(tree, remoteSystemInformation, sb);
			AddOSInformations(tree, remoteSystemInformation, sb);
			AddMotherboardInformations(tree, remoteSystemInformation, sb);
			sb.AppendLine("</td></tr>");
			sb.AppendLine("<br/>");
			sb.AppendLine("<br/>");
		}

		/// <summary>
		/// Turns a property into display text based on its InventoryAttribute. With no attribute,
		/// the raw ToString is used, or an empty string for null. Hide returns null, which callers
		/// treat as blank and skip. A suffix is appended to the raw value. An enum type maps an
		/// int, or text that parses as an int, to the member name. Text that does not parse is
		/// returned as it is. FileSize and ShortDate formats come next, and any other case falls
		/// back to ToString.
		/// </summary>
		private static string GetValue(PropertyInfo propertyInfo, object data)
		{
			if (propertyInfo == null)
			{
				return string.Empty;
			}

			var property = propertyInfo.GetCustomAttribute<InventoryAttribute>();
			if (property == null)
			{
				return GetValueWithConvertionIfNeeded(propertyInfo, data);
			}

			if (property.Hide)
			{
				Console.WriteLine(propertyInfo);
				return null;
			}

			if (!string.IsNullOrWhiteSpace(property.Sufix))
			{
				return propertyInfo.GetValue(data) + property.Sufix;
			}

			// Enum.GetName returns null for a number with no matching member, so such a value
			// counts as blank to callers.
			if (property.EnumType != null)
			{
				int? value = propertyInfo.GetValue(data) as int?;
				if (value == null)
				{
					if (!int.TryParse(propertyInfo.GetValue(data).ToString(), out int tempValue))
					{
						return propertyInfo.GetValue(data).ToString();
					}
					value = tempValue;
				}

				return Enum.GetName(property.EnumType, value.Value);
			}

			// If a FileSize value cannot be converted to long, the switch breaks out to the plain
			// ToString fallback. A ShortDate property that does not hold a DateTime does the same.
			switch (property.Format)
			{
				case InventoryAttributeFormat.FileSize:
					long sizeValue = 0;
					object value = propertyInfo.GetValue(data);
					try
					{
						sizeValue = (long)Convert.ChangeType(value, typeof(long));
					}
					catch
					{
						break;
					}

					return FileUtils.GetDisplayFileSize(sizeValue).TrimStart(' ');
				case InventoryAttributeFormat.ShortDate:
					System.DateTime? date = propertyInfo.GetValue(data) as System.DateTime?;
					if (date.HasValue)
					{
						return date.Value.ToShortDateString();
					}
					break;
			}

			return propertyInfo.GetValue(data).ToString();
		}

		/// <summary>
		/// Reads the property without any attribute formatting and maps null to an empty string.
		/// Callers use this to test for blanks before doing the more expensive label and format
		/// work.
		/// </summary>
		private static string GetValueWithConvertionIfNeeded(PropertyInfo propertyInfo, object data)
		{
			object value = propertyInfo.GetValue(data);
			if (value == null)
			{
				return string.Empty;
			}

			return value.ToString();
		}

		/// <summary>
		/// Maps a null string to an empty one so the parsers can pass the result straight to
		/// TryParse or an initializer.
		/// </summary>
		private static string GetValueWithConvertionIfNeeded(string value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			return value;
		}

		/// <summary>
		/// Lists the node names handed to XmlUtils.RemoveNodes before two inventories are compared.
		/// InventoryIsEqual compares only what comes back, so a name added here takes part in every
		/// comparison.
		/// </summary>
		private static string CleanInventorySystemInformationNodes(string value)
		{
			string[] cleanNodes = new string[]{
				"ComputerName",
				"DateInstalled",
				"FreePhysicalMemory",
				"FreeVirtualMemory",
				"LastBootUpTime",
				"LocalDateTime",
				"TimeZone",
				"LocalTime",
				"LUID",
				"LUIDAttributes",
				"PrivilegeCount",
				"LastLogonDate",
				"LogonTime",
				"AvailableBytes",
				"Date",
				"InteractiveTokens",
				"BiometricsStatus",
				"NetworkStatus",
				"RemievableStatus",
				"SDStatus",
				"ThunderboltStatus",
				"USBStatus" };
			return XmlUtils.RemoveNodes(value, cleanNodes);
		}

		/// <summary>
		/// Builds an inventory from a macOS system-profiler plist. Each parser fills its own list
		/// from one data-type section. The report settings then decide which of those lists are
		/// attached. System, OperatingSystem, Processors and Motherboards are always set by
		/// ComputerSystem, whatever the settings.
		/// </summary>
		public static InventorySystemInformation LoadInventoryPList(InventoryReportConnection inventoryReportConnection, string reportPath)
		{
			var inventorySystemInformation = new InventorySystemInformation();
			var logicalDrive = new List<RemoteLogicalDisk>();
			var memory = new List<RemoteMemory>();
			var videos = new List<RemoteVideo>();
			var networkAdapters = new List<RemoteNetworkAdapter>();
			var soundDeviceList = new List<RemoteDevice.RemoteSimpleDevice>();
			inventorySystemInformation.Devices = new RemoteDevice();

			// 1 × 1024 × 1024 × 1024 = 1073741824 still fits in an int, and the result is stored
			// as a long. Memory multiplies it by the parsed count of gigabytes.
			long gigaBytes = 1 * 1024 * 1024 * 1024;

			// The plist root is unwrapped once, and the value of its first entry is unwrapped
			// again to get the map keyed by data-type names such as "SPUSBDataType". An empty root
			// makes First throw.
			var dictionnary = UnwrapDictionnary(UnwrapDictionnary(PlistManager.ReadPlist(reportPath)).Values.First());

			// logical drives
			UsbStorage(dictionnary, logicalDrive);
			// Memory
			Memory(dictionnary, gigaBytes, memory);
			// Video
			Hardware(dictionnary, videos, networkAdapters);
			// Network
			Network(dictionnary, networkAdapters);
			Sound(dictionnary, soundDeviceList);
			// System
			ComputerSystem(dictionnary, inventorySystemInformation);

			// Memory, video and sound lists are gated by ShowSystemInformations. Sound devices are
			// stored as the generic simple devices.
			if (inventoryReportConnection.ShowSystemInformations)
			{
				inventorySystemInformation.Memory = memory.ToArray();
				inventorySystemInformation.Videos = videos.ToArray();
				inventorySystemInformation.Devices.SimpleDevice = soundDeviceList.ToArray();
			}
			if (inventoryReportConnection.ShowLogicalDrives)
			{
				inventorySystemInformation.LogicalDrives = logicalDrive.ToArray();
			}
			if (inventoryReportConnection.ShowNetworkAdapters)
			{
				inventorySystemInformation.NetworkAdapters = networkAdapters.ToArray();
			}
			return inventorySystemInformation;
		}

		/// <summary>
		/// Each entry under "SPAudioDataType" becomes a simple device named after its "_name"
		/// field. A missing section, or one that is not a list, leaves the list unchanged.
		/// </summary>
		private static void Sound(Dictionary<string, object> dictionnary, List<RemoteDevice.RemoteSimpleDevice> soundDeviceList)
		{
			object value;
			bool hasValue = dictionnary.TryGetValue("SPAudioDataType", out value);
			IEnumerable<object> list = value as IEnumerable<object>;
			if (list == null) { return; }
			List<object> items = list.ToList();
			for (int i = 0; i < items.Count; i++)
			{
				Dictionary<string, object> data = (Dictionary<string, object>)items[i];
				var soundDevice = new RemoteDevice.RemoteSimpleDevice() { Name = AddObject("_name", data).ToString() };
				soundDeviceList.Add(soundDevice);
			}

		}

		/// <summary>
		/// Reads the single "SPHardwareDataType" section into the system, operating system,
		/// processor and motherboard records. Numbers that fail to parse stay 0. Here AddObject
		/// expects UnwrapDictionnary to return a dictionary for this section.
		/// </summary>
		private static void ComputerSystem(Dictionary<string, object> dictionnary, InventorySystemInformation inventorySystemInformation)
		{
			object hardware;
			bool hasValueHardware = dictionnary.TryGetValue("SPHardwareDataType", out hardware);
			var hardwareData = UnwrapDictionnary(hardware);
			uint nbPhysProc = 0;
			bool ok = uint.TryParse(GetValueWithConvertionIfNeeded(AddObject("number_processors", hardwareData).ToString()), out nbPhysProc);
			inventorySystemInformation.System = new RemoteComputerSystem() { NumberOfProcessors = nbPhysProc, Domain = GetValueWithConvertionIfNeeded(AddObject("machine_name", hardwareData).ToString()), Model = GetValueWithConvertionIfNeeded(AddObject("machine_model", hardwareData).ToString()), SystemType = GetValueWithConvertionIfNeeded(AddObject("cpu_type", hardwareData).ToString()) };

			UInt64 memSize = 0;
			ok = UInt64.TryParse(GetValueWithConvertionIfNeeded(AddObject("physical_memory", hardwareData).ToString()), out memSize);
			inventorySystemInformation.OperatingSystem = new RemoteOperatingSystem() { CSName = GetValueWithConvertionIfNeeded((string)AddObject("machine_name", hardwareData)), Name = GetValueWithConvertionIfNeeded((string)AddObject("machine_name", hardwareData)), TotalVisibleMemorySize = memSize, Manufacturer = "Apple Inc.", Version = GetValueWithConvertionIfNeeded((string)AddObject("cpu_type", hardwareData)) };

			// Only the first four characters of the speed text are parsed, with any comma treated
			// as a decimal point. "2,4 GHz" becomes "2,4 ", which parses as 2.4, and times 1000
			// gives 2400. If the product has a fractional part, its text does not parse as a
			// UInt32 and the speed stays 0.
			double cpuLength = 0;
			var speedText = GetValueWithConvertionIfNeeded(AddObject("current_processor_speed", hardwareData).ToString());
			ok = double.TryParse(speedText.Substring(0, Math.Min(4, speedText.Length)).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out cpuLength);

			UInt32 intSpeed = 0;
			int intL2 = 0, intL3;
			UInt32 intCore;
			var speed = cpuLength * 1000;
			ok = UInt32.TryParse(speed.ToString(System.Globalization.CultureInfo.InvariantCulture), out intSpeed);
			ok = int.TryParse(GetValueWithConvertionIfNeeded(AddObject("l2_cache_core", hardwareData).ToString()), out intL2);
			intL3 = 0;
			ok = int.TryParse(GetValueWithConvertionIfNeeded(AddObject("l2_cache", hardwareData).ToString()), out intL3);
			intCore = 0;
			ok = UInt32.TryParse(GetValueWithConvertionIfNeeded(AddObject("number_processors", hardwareData).ToString()), out intCore);

			// Exactly one processor record is created. Its name is the cpu_type text, and its
			// logical processor count is the number_processors value.
			inventorySystemInformation.Processors = new RemoteProcessor[]
					{
						new RemoteProcessor()
						{
							Name = GetValueWithConvertionIfNeeded(AddObject("cpu_type", hardwareData).ToString()),
							CurrentClockSpeed = intSpeed,
							L2CacheSize = intL2,
							L3CacheSize = intL3,
							NumberOfLogicalProcessors = intCore
						}
					};

			inventorySystemInformation.Motherboards = new RemoteMotherboard[]

			{
						new RemoteMotherboard()
						{
							Name = GetValueWithConvertionIfNeeded((string)AddObject("machine_name", hardwareData))
						}
			};
		}

		/// <summary>
		/// Each entry under "SPUSBDataType" becomes a logical disk named by its volume UUID. Sizes
		/// are parsed as bytes, and anything that cannot be parsed becomes 0.
		/// </summary>
		private static void UsbStorage(Dictionary<string, object> dictionnary, List<RemoteLogicalDisk> logicalDrives)
		{
			object value;
			bool hasValue = dictionnary.TryGetValue("SPUSBDataType", out value);
			IEnumerable<object> list = value as IEnumerable<object>;
			if (list == null) { return; }
			List<object> items = list.ToList();
			for (int i = 0; i < items.Count; i++)
			{
				Dictionary<string, object> data = (Dictionary<string, object>)items[i];
				UInt64 freeSpace = 0;
				var ok = UInt64.TryParse(AddObject("free_space_in_bytes", data).ToString(), out freeSpace);
				UInt64 size = 0;
				ok = UInt64.TryParse(AddObject("size_in_bytes", data).ToString(), out size);
				var logicalDrive = new RemoteLogicalDisk()
				{
					Name = AddObject("volume_uuid", data).ToString(),
					Size = size,
					FreeSpace = freeSpace,
					FileSystem = AddObject("file_system", data).ToString()
				};
				logicalDrives.Add(logicalDrive);
			}
		}

		/// <summary>
		/// Each entry under "SPNetworkDataType" becomes an adapter with its name, a one-element IP
		/// address array and its MAC. A missing field gives an empty string rather than null.
		/// </summary>
		private static void Network(Dictionary<string, object> dictionnary, List<RemoteNetworkAdapter> networkAdapters)
		{
			object value;
			var hasValue = dictionnary.TryGetValue("SPNetworkDataType", out value);

			IEnumerable<object> list = value as IEnumerable<object>;
			if (list == null)
			{ return; }

			var items = list.ToList();
			for (int i = 0; i < items.Count; i++)
			{
				Dictionary<string, object> data = (Dictionary<string, object>)items[i];

				var networkAdapter = new RemoteNetworkAdapter();
				networkAdapter.Description = AddObject("_name", data).ToString();
				networkAdapter.IPAddress = new string[] { AddObject("ip_address", data).ToString() };
				networkAdapter.MACAddress = AddObject("MAC", data).ToString();

				networkAdapters.Add(networkAdapter);
			}
		}

		/// <summary>
		/// Capacity is read from the first two characters of the "SPDDR3DataType" text, trimmed.
		/// "16 GB" gives 16, which times 1073741824 is 17179869184 bytes, stored as text. An
		/// unknown "dimm_type" leaves the type as the default that TryParse produces.
		/// </summary>
		private static void Memory(Dictionary<string, object> dictionnary, long gigaBytes, List<RemoteMemory> memory)
		{
			object value;
			var hasValue = dictionnary.TryGetValue("SPMemoryDataType", out value);

			IEnumerable<object> list = value as IEnumerable<object>;
			if (list == null)
			{ return; }

			var items = list.ToList();
			for (int i = 0; i < items.Count; i++)
			{
				Dictionary<string, object> data = (Dictionary<string, object>)items[i];
				int capacity = 0;
				var capacityText = AddObject("SPDDR3DataType", data).ToString();
				int.TryParse(capacityText.Substring(0, Math.Min(2, capacityText.Length)).Trim(), out capacity);

				InventoryMemoryType type = InventoryMemoryType.Unknow;
				var ok = Enum.TryParse(AddObject("dimm_type", data).ToString(), out type);
				var memoryInfo = new RemoteMemory()
				{
					Capacity = (capacity * gigaBytes).ToString(),
					DeviceLocator = AddObject("dimm_manufacturer", data).ToString(),
					Speed = AddObject("dimm_speed", data).ToString(),
					MemoryType = (int)type,
					Name = AddObject("dimm_manufacturer", data).ToString(),
				};
				memory.Add(memoryInfo);
			}
		}

		/// <summary>
		/// Each "SPDisplaysDataType" entry with a gpu type is added as a video card, and each one
		/// with an ethernet type is added as a network adapter. If the section is missing or is not
		/// a sequence, nothing is added. If turning it into a list throws, the section is handled
		/// instead as one single dictionary entry.
		/// </summary>
		private static void Hardware(Dictionary<string, object> dictionnary, List<RemoteVideo> videos, List<RemoteNetworkAdapter> networkAdapters)
		{
			object hardware;
			bool hasValueHardware = dictionnary.TryGetValue("SPDisplaysDataType", out hardware);
			bool failed = false;
			List<object> items = null;
			try
			{
				IEnumerable<object> temp = hardware as IEnumerable<object>;
				if (temp == null)
				{
					return;
				}
				items = temp.ToList();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
				failed = true;
			}
			if (!failed)
			{
				for (int i = 0; i < items.Count; i++)
				{
					Dictionary<string, object> data = (Dictionary<string, object>)items[i];

					InventoryCardType type;
					if (Enum.TryParse(AddObject("type", data).ToString(), true, out type))
					{
						if (type == InventoryCardType.spdisplays_gpu)
						{
							var video = new RemoteVideo() { Name = AddObject("_name", data).ToString(), AdapterRam = AddObject("spdisplays_vram", data).ToString() };
							videos.Add(video);
						}
						else if (type == InventoryCardType.sppci_ethernet)
						{
							var networkAdapter = new RemoteNetworkAdapter() { Description = AddObject("_name", data).ToString() };
							networkAdapters.Add(networkAdapter);
						}
					}
				}
				return;
			}

			// This path is reached only after the list conversion threw. The cast to a dictionary
			// throws as well if the section has some other type.
			Dictionary<string, object> singleData = (Dictionary<string, object>)hardware;
			InventoryCardType singleType;
			if (Enum.TryParse(AddObject("type", singleData).ToString(), true, out singleType))
			{
				if (singleType == InventoryCardType.spdisplays_gpu)
				{
					var video = new RemoteVideo() { Name = AddObject("_name", singleData).ToString(), AdapterRam = AddObject("spdisplays_vram", singleData).ToString() };
					videos.Add(video);

				}
				else if (singleType == InventoryCardType.sppci_ethernet)
				{
					var networkAdapter = new RemoteNetworkAdapter() { Description = AddObject("_name", singleData).ToString() };
					networkAdapters.Add(networkAdapter);
				}
			}
		}


		/// <summary>
		/// Returns the value itself when it is already a string-keyed dictionary of objects. Other
		/// IDictionary values are copied into a new dictionary, but a single null value or a
		/// non-string key makes the whole result null. Any other input also returns null.
		/// </summary>
		private static Dictionary<string, object> UnwrapDictionnary(object value)
		{
			Dictionary<string, object> dict = value as Dictionary<string, object>;
			if (dict != null)
			{
				return dict;
			}

			IDictionary idict = value as IDictionary;
			if (idict != null)
			{
				Dictionary<string, object> r = new Dictionary<string, object>();
				foreach (DictionaryEntry it in idict)
				{
					if (it.Value == null)
					{
						return null;
					}

					if (!(it.Key is string))
					{
						return null;
					}

					r.Add((string)it.Key, it.Value);
				}

				return r;
			}

			return null;
		}
	}
}
