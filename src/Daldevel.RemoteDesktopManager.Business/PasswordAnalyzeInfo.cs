using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class PasswordAnalyzeInfo
	{
		public PasswordAnalyzeInfo(Connection connection)
			: this(connection, ForbiddenPasswords())
		{
		}

		public PasswordAnalyzeInfo(Connection connection, ICollection<string> forbiddenPasswords)
		{
			Connection = connection ?? throw new ArgumentNullException(nameof(connection));
			Password = ConnectionTypeManager.GetHostPassword(connection, false) ?? string.Empty;
			IsForbidden = !IsPasswordEmpty && forbiddenPasswords != null && forbiddenPasswords.Contains(Password);
		}

		public Connection Connection { get; private set; }

		public string Password { get; private set; }

		public bool IsPasswordEmpty
		{
			get { return string.IsNullOrEmpty(Password); }
		}

		/// <summary>The password is in the user's list of forbidden passwords.</summary>
		public bool IsForbidden { get; private set; }

		/// <summary>0 (none, or forbidden) to 4 (very strong), as the password quality view shows it.</summary>
		public int QualityScore
		{
			get { return IsForbidden ? 0 : Client.Controls.PasswordQualityView.Evaluate(Password); }
		}

		/// <summary>The forbidden passwords, as the forbidden password dialog keeps them (one a line).</summary>
		public static HashSet<string> ForbiddenPasswords()
		{
			var fileName = FileManager.ForbiddenPasswordFileName;
			var lines = File.Exists(fileName) ? File.ReadAllLines(fileName) : new string[0];
			return new HashSet<string>(lines.Where(l => !string.IsNullOrEmpty(l)), StringComparer.Ordinal);
		}
	}
}
