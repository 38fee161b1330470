using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Daldevel.RemoteDesktopManager.Business;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class JumpManager
	{
		/// <summary>The virtual channel of the Jump agent.</summary>
		public const string JumpChannelName = "RDMJump";

		private const string ChannelOpenedMessage = "ChannelOpened";
		private const string ChannelClosedMessage = "ChannelClosed";

		private static readonly ConditionalWeakTable<IJumpClient, HashSet<string>> openedChannels = new ConditionalWeakTable<IJumpClient, HashSet<string>>();

		/// <summary>The label of the jump host of an entry: the entry it names, the one its folders give, or none.</summary>
		public static string GetJumpLabel(JumpConnection jump)
		{
			if (jump == null)
				return Properties.UIResources.lblNone;

			if (jump.ConnectionID.HasValue && jump.ConnectionID.Value != Guid.Empty)
			{
				var host = ConnectionManager.FindConnection(jump.ConnectionID);
				return host != null ? host.Name : Properties.UIResources.lblNone;
			}

			if (string.Equals(jump.JumpType.ToString(), "Inherited", StringComparison.OrdinalIgnoreCase))
				return Properties.UIResources.lblJumpInherited;

			return Properties.UIResources.lblNone;
		}

		/// <summary>The agent's channel (or the named one) is open in the session.</summary>
		public static bool IsChannelOpened(IJumpClient client, string channelName = "")
		{
			if (client == null)
				return false;

			var name = string.IsNullOrEmpty(channelName) ? JumpChannelName : channelName;
			HashSet<string> channels;
			if (!openedChannels.TryGetValue(client, out channels))
				return false;

			lock (channels)
			{
				return channels.Contains(name);
			}
		}

		/// <summary>
		/// A message of the session about the agent: a channel opened or closed (args: its name, the Jump channel when
		/// empty); the other messages are the agent's answers, logged.
		/// </summary>
		public static void OnJumpMessageReceived(IJumpClient client, string type, string args)
		{
			if (client == null || string.IsNullOrEmpty(type))
				return;

			var name = string.IsNullOrEmpty(args) ? JumpChannelName : args;
			if (string.Equals(type, ChannelOpenedMessage, StringComparison.OrdinalIgnoreCase))
			{
				var channels = openedChannels.GetOrCreateValue(client);
				lock (channels)
				{
					channels.Add(name);
				}
			}
			else if (string.Equals(type, ChannelClosedMessage, StringComparison.OrdinalIgnoreCase))
			{
				HashSet<string> channels;
				if (openedChannels.TryGetValue(client, out channels))
				{
					lock (channels)
					{
						channels.Remove(name);
					}
				}
			}
			else
			{
				LogManager.LogDebug("Jump agent message " + type + ": " + args, DebugLevel.Diagnostic);
			}
		}

		/// <summary>Asks the agent to open the session of the entry from the server.</summary>
		public static void SendJumpMessage(IJumpClient client, Connection connection, Connection credentialConnection, int timeOut, bool showWaitDialog)
		{
			if (client == null || connection == null)
				return;

			var message = new JumpMessage
			{
				Type = JumpMessageType.Jump,
				JumpID = Guid.NewGuid(),
				ConnectionID = connection.ID,
				ConnectionName = connection.Name,
				Host = connection.Url,
				CredentialConnectionID = credentialConnection != null ? credentialConnection.ID : Guid.Empty,
				TimeOut = Math.Max(0, timeOut)
			};

			if (showWaitDialog)
			{
				Kernel.UserNotificationService.ShowStatusToolTip(connection.Name, Properties.UIResources.lblOpeningSessionFromJumpHost, null);
			}

			SendJumpMessage(client, message);
		}

		/// <summary>Sends the message to the agent.</summary>
		public static void SendJumpMessage(IJumpClient client, JumpMessage message)
		{
			if (client == null || message == null)
				return;

			var json = JsonConvert.SerializeObject(message, new StringEnumConverter());
			client.SendOnVirtualChannel(JumpChannelName, json);
		}
	}
}
