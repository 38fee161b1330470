using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class ClipboardService : IClipboardService
	{
		/// <summary>
		/// The pasteboard type of copied entries.
		/// </summary>
		public const string ConnectionsPasteboardType = "com.daldevel.remotedesktopmanager.connections";

		public string ServiceName => "Clipboard Service";

		public void Copy(Connection[] connections, Connection[] connectionsWithGroups, ConnectionCopyParameters copyParameters)
		{
			var source = connectionsWithGroups != null && connectionsWithGroups.Length > 0 ? connectionsWithGroups : connections;

			if (source == null || source.Length == 0)
			{
				return;
			}

			var parameters = copyParameters ?? new ConnectionCopyParameters();
			var copies = new List<Connection>();

			foreach (var connection in source.Where(c => c != null))
			{
				var copy = connection.Clone(!parameters.ChangeID, parameters.IncludeSubConnections);

				if (parameters.ResolveVariables)
				{
					copy = Kernel.VariableService.ApplyVariables(true, false, copy);
				}

				copies.Add(copy);
			}

			var xml = SerializationManager.SaveObjectToString(copies);
			var pasteboard = NSPasteboard.GeneralPasteboard;
			pasteboard.ClearContents();
			pasteboard.SetStringForType(xml, ConnectionsPasteboardType);
			pasteboard.SetStringForType(string.Join(Environment.NewLine, copies.Select(c => c.Name)), NSPasteboard.NSPasteboardTypeString);
		}

		public bool Copy(string text)
		{
			return SetText(text);
		}

		/// <summary>
		/// The entries on the pasteboard, added as new entries (new IDs) in the given group of the current vault.
		/// </summary>
		public Connection[] Paste(string group)
		{
			var xml = NSPasteboard.GeneralPasteboard.GetStringForType(ConnectionsPasteboardType);

			if (string.IsNullOrEmpty(xml))
			{
				return new Connection[0];
			}

			var connections = SerializationManager.LoadObjectFromString<List<Connection>>(xml, false);

			if (connections == null)
			{
				return new Connection[0];
			}

			return connections.Select(c =>
			{
				var pasted = c.Clone(false, true);
				pasted.Group = string.IsNullOrEmpty(group) ? pasted.Group : group;
				ConnectionManager.AddConnection(pasted);
				return pasted;
			}).ToArray();
		}

		public bool SetText(string text)
		{
			var pasteboard = NSPasteboard.GeneralPasteboard;
			pasteboard.ClearContents();
			return pasteboard.SetStringForType(text ?? string.Empty, NSPasteboard.NSPasteboardTypeString);
		}
	}
}
