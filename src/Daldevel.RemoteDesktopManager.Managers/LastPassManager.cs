using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using LastPassManagement;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class LastPassManager
	{
		private const string Tool = "lpass";
		private const string Fields = "id,name,username,password,url,grouping";

		private static List<Account> accounts;

		public static bool IsInitialized
		{
			get { return accounts != null; }
		}

		public static IEnumerable<Account> AccountList()
		{
			return accounts ?? Enumerable.Empty<Account>();
		}

		/// <summary>Signs in (when the client has no session yet) and reads the accounts of the vault.</summary>
		public static void Init(CredentialsConnection credentialsConnection, CredentialResolveMode resolveMode)
		{
			var status = CommandLineTool.Run(Tool, "status --quiet");
			if (status == null)
			{
				if (resolveMode != CredentialResolveMode.Ask || Kernel.UIService == null)
				{
					return;
				}

				var login = Kernel.UIService.ShowLoginUsernamePassword(null, null, "LastPass");
				if (login == null || login.Cancel || string.IsNullOrEmpty(login.UserName))
				{
					return;
				}

				var environment = new Dictionary<string, string> { { "LPASS_DISABLE_PINENTRY", "1" } };
				if (CommandLineTool.Run(Tool, "login --trust " + Quote(login.UserName), login.Password, environment) == null)
				{
					Kernel.UIService.ShowErrorMessage("LastPass: the sign-in failed.");
					return;
				}
			}

			var csv = CommandLineTool.Run(Tool, "export --sync=now --fields=" + Fields);
			if (csv != null)
			{
				accounts = ParseExport(csv);
			}
		}

		/// <summary>The user picks one of the accounts (the vault is read first when needed); null when cancelled.</summary>
		public static Account SelectLastPassEntry(CredentialsConnection credentialConnection)
		{
			if (!IsInitialized)
			{
				Init(credentialConnection, CredentialResolveMode.Ask);
			}

			var list = AccountList().OrderBy(a => a.Name, StringComparer.CurrentCultureIgnoreCase).ToArray();
			if (list.Length == 0 || Kernel.UIService == null)
			{
				return null;
			}

			var names = list.Select(a => string.IsNullOrEmpty(a.Group) ? a.Name : a.Group + "\\" + a.Name).ToArray();
			names = names.Select((n, i) => names.Count(x => x == n) > 1 ? n + " (" + list[i].Id + ")" : n).ToArray();
			var selected = Kernel.UIService.ShowSelectFromStringList("LastPass", credentialConnection != null ? credentialConnection.LastPassName : string.Empty, names);
			var index = Array.IndexOf(names, selected);
			return index >= 0 ? list[index] : null;
		}

		public static bool TryGetItem(string accountId, out Account account)
		{
			account = AccountList().FirstOrDefault(a => string.Equals(a.Id, accountId, StringComparison.OrdinalIgnoreCase));
			return account != null;
		}

		// The CSV export: a header line, then one account per record (fields quoted when they hold commas or quotes).
		private static List<Account> ParseExport(string csv)
		{
			var list = new List<Account>();
			var records = ReadRecords(csv).ToList();

			foreach (var fields in records.Skip(1).Where(f => f.Count >= 6))
			{
				list.Add(new Account { Id = fields[0], Name = fields[1], Username = fields[2], Password = fields[3], Url = fields[4], Group = fields[5] });
			}

			return list;
		}

		private static IEnumerable<List<string>> ReadRecords(string csv)
		{
			var fields = new List<string>();
			var field = new System.Text.StringBuilder();
			var quoted = false;

			for (var i = 0; i < csv.Length; i++)
			{
				var c = csv[i];
				if (quoted)
				{
					if (c == '"' && i + 1 < csv.Length && csv[i + 1] == '"')
					{
						field.Append('"');
						i++;
					}
					else if (c == '"')
					{
						quoted = false;
					}
					else
					{
						field.Append(c);
					}
				}
				else if (c == '"')
				{
					quoted = true;
				}
				else if (c == ',')
				{
					fields.Add(field.ToString());
					field.Clear();
				}
				else if (c == '\n' || c == '\r')
				{
					if (c == '\r' && i + 1 < csv.Length && csv[i + 1] == '\n')
					{
						i++;
					}

					fields.Add(field.ToString());
					field.Clear();
					yield return fields;
					fields = new List<string>();
				}
				else
				{
					field.Append(c);
				}
			}

			if (field.Length > 0 || fields.Count > 0)
			{
				fields.Add(field.ToString());
				yield return fields;
			}
		}

		private static string Quote(string value)
		{
			return "\"" + value.Replace("\"", "\\\"") + "\"";
		}
	}
}
