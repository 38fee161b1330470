using System;
using Daldevel.Hub.Interoperability.Entities.Entries;
using Daldevel.Hub.Interoperability.Entries;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class HubManager
	{
		private const string NoSession = "No session with the Remote Desktop Manager cloud is open: the Hub refuses the connection.";
		private const string NoService = "The Hub's web service cannot be reached from this build.";
		private const string NotConnected = "No Hub is connected.";

		private static readonly object sync = new object();

		/// <summary>The address of the connected Hub; null when none is.</summary>
		public static string Host { get; private set; }

		public static bool IsConnected
		{
			get { return Host != null; }
		}

		public static HubResult ConnectToHub(string host, string masterKey, string bearerToken)
		{
			if (string.IsNullOrWhiteSpace(host) || string.IsNullOrEmpty(masterKey))
			{
				return HubResult.Failed(SaveResult.Fail, "The address and the master key of the Hub are required.", host);
			}

			if (string.IsNullOrEmpty(bearerToken))
			{
				return HubResult.Failed(SaveResult.Forbidden, NoSession, host);
			}

			lock (sync)
			{
				Host = null;
			}

			LogManager.LogError(NoService + " (" + host + ")");
			return HubResult.Failed(SaveResult.Fail, NoService, host);
		}

		public static void Disconnect()
		{
			lock (sync)
			{
				Host = null;
			}
		}

		/// <summary>The entries of a vault, without their secrets.</summary>
		public static HubResult<HubEntry[]> GetEntrySummaries(Guid vaultID)
		{
			return NotConnectedResult<HubEntry[]>("vault " + vaultID);
		}

		public static HubResult<HubEntry> GetEntry(Guid id, bool includeSecrets)
		{
			return NotConnectedResult<HubEntry>("entry " + id);
		}

		public static HubResult<HubVault> GetVault(Guid id)
		{
			return NotConnectedResult<HubVault>("vault " + id);
		}

		public static HubResult<HubVault[]> GetVaults()
		{
			return NotConnectedResult<HubVault[]>("vaults");
		}

		/// <summary>Adds the entry to its vault (HubEntry.VaultID).</summary>
		public static HubResult<HubEntry> SaveEntry(HubEntry entry)
		{
			if (entry == null)
			{
				return HubResult<HubEntry>.Failed(SaveResult.Fail, "No entry to save.", null);
			}

			return NotConnectedResult<HubEntry>("saving " + entry.Name);
		}

		private static HubResult<T> NotConnectedResult<T>(string what)
		{
			return HubResult<T>.Failed(SaveResult.Fail, NotConnected, what);
		}
	}

	/// <summary>What the Hub answers to a call.</summary>
	public class HubResult
	{
		public SaveResult Result { get; set; }

		public bool Success
		{
			get { return Result == SaveResult.Success; }
		}

		public string Message { get; set; } = string.Empty;

		/// <summary>The details of a failure (the Hub's address, the object asked for).</summary>
		public string DetailedMessage { get; set; } = string.Empty;

		public static HubResult Failed(SaveResult result, string message, string detailedMessage)
		{
			return new HubResult { Result = result, Message = message ?? string.Empty, DetailedMessage = detailedMessage ?? string.Empty };
		}
	}

	public class HubResult<T> : HubResult
	{
		public T Data { get; set; }

		public static HubResult<T> Succeeded(T data)
		{
			return new HubResult<T> { Result = SaveResult.Success, Data = data };
		}

		public new static HubResult<T> Failed(SaveResult result, string message, string detailedMessage)
		{
			return new HubResult<T> { Result = result, Message = message ?? string.Empty, DetailedMessage = detailedMessage ?? string.Empty };
		}
	}
}
