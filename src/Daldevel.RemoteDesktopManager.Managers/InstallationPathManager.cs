using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class InstallationPathManager
	{
		private static readonly Dictionary<string, string> selectedPaths = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>The installation paths that ClientInstallationPaths declares.</summary>
		public static InstallationPathInfo[] InstallationPaths
		{
			get
			{
				return typeof(global::Client.ClientInstallationPaths)
					.GetProperties(BindingFlags.Public | BindingFlags.Static)
					.Where(p => p.PropertyType == typeof(InstallationPathInfo))
					.Select(p => (InstallationPathInfo)p.GetValue(null))
					.Where(i => i != null)
					.ToArray();
			}
		}

		public static InstallationPathInfo Find(string name)
		{
			return InstallationPaths.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>Sets the folder of a program by hand (the user's choice); null or empty goes back to the search.</summary>
		public static void SetPath(string name, string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				selectedPaths.Remove(name);
			}
			else
			{
				selectedPaths[name] = path;
			}
		}

		/// <summary>True when the program is found; when not and prompt is set, tells the user so.</summary>
		public static bool EnsureConfigured(string name, bool prompt = true)
		{
			var info = Find(name);
			if (info == null)
			{
				return false;
			}

			if (!string.IsNullOrEmpty(GetPath(name, true, false, false)))
			{
				return true;
			}

			if (prompt)
			{
				Kernel.UIService.ShowErrorMessage(string.Format("{0} was not found in {1}.", info.Name, string.Join(", ", info.SearchFolders)));
			}

			return false;
		}

		/// <summary>
		/// The folder holding the program: the one chosen by hand, else the first search folder where it is found,
		/// else (withDefault) its default folder. fullPath gives the absolute path. select: a folder chosen by hand
		/// is taken even when the program is not found in it.
		/// </summary>
		public static string GetPath(string name, bool fullPath, bool withDefault, bool select)
		{
			string selected;
			if (selectedPaths.TryGetValue(name, out selected) && (select || ContainsProgram(selected, Find(name))))
			{
				return fullPath ? Path.GetFullPath(selected) : selected;
			}

			var info = Find(name);
			return info == null ? string.Empty : GetPaths(info, fullPath, withDefault).FirstOrDefault() ?? string.Empty;
		}

		/// <summary>The search folders that hold the program, and the default folder last when asked.</summary>
		public static string[] GetPaths(InstallationPathInfo installationPathInfo, bool fullPath, bool withDefault)
		{
			if (installationPathInfo == null)
			{
				return new string[0];
			}

			var paths = installationPathInfo.SearchFolders
				.Where(f => !string.IsNullOrEmpty(f) && ContainsProgram(f, installationPathInfo))
				.ToList();

			if (withDefault)
			{
				var defaultPath = !string.IsNullOrEmpty(installationPathInfo.DefaultPath)
					? installationPathInfo.DefaultPath
					: installationPathInfo.SearchFolders.FirstOrDefault(f => !string.IsNullOrEmpty(f));
				if (!string.IsNullOrEmpty(defaultPath) && !paths.Contains(defaultPath))
				{
					paths.Add(defaultPath);
				}
			}

			return paths.Select(p => fullPath ? Path.GetFullPath(p) : p).Distinct().ToArray();
		}

		private static bool ContainsProgram(string folder, InstallationPathInfo info)
		{
			if (string.IsNullOrEmpty(folder) || info == null)
			{
				return false;
			}

			return info.CheckFileNames.Any(f => !string.IsNullOrEmpty(f) && (Directory.Exists(Path.Combine(folder, f)) || File.Exists(Path.Combine(folder, f))));
		}
	}
}
