// Stands in for Daldevel.Utils.FileUtils (the maker's file helpers: paths, sizes, reading, deleting).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;

namespace Daldevel.Utils
{
	public static class FileUtils
	{
		/// <summary>Joins two path parts; backslashes written for Windows become the local separator.</summary>
		public static string Combine(string path1, string path2)
		{
			path1 = ToLocalSeparators(path1) ?? string.Empty;
			path2 = ToLocalSeparators(path2) ?? string.Empty;
			if (path1.Length == 0)
			{
				return path2;
			}
			if (path2.Length == 0)
			{
				return path1;
			}
			return Path.Combine(path1, path2.TrimStart(Path.DirectorySeparatorChar));
		}

		public static string ReadAllText(string fileName)
		{
			if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
			{
				return string.Empty;
			}

			using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
			using (var reader = new StreamReader(stream, Encoding.UTF8, true))
			{
				return reader.ReadToEnd();
			}
		}

		public static byte[] ReadAllBytes(string fileName)
		{
			using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
			using (var memory = new MemoryStream())
			{
				stream.CopyTo(memory);
				return memory.ToArray();
			}
		}

		public static long GetFileSize(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return 0;
			}

			var info = new FileInfo(fileName);
			return info.Exists ? info.Length : 0;
		}

		/// <summary>The extension with its dot, in lower case ("" when there is none).</summary>
		public static string GetExtension(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return string.Empty;
			}
			return (Path.GetExtension(fileName) ?? string.Empty).ToLowerInvariant();
		}

		public static string GetFileNameWithoutExtension(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return string.Empty;
			}
			return Path.GetFileNameWithoutExtension(ToLocalSeparators(fileName).TrimEnd(Path.DirectorySeparatorChar));
		}

		public static string GetFullPath(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return fileName;
			}
			return Path.GetFullPath(Environment.ExpandEnvironmentVariables(ToLocalSeparators(fileName)));
		}

		public static bool IsDirectory(string path)
		{
			return !string.IsNullOrEmpty(path) && Directory.Exists(path);
		}

		public static void SetFileReadOnly(string fileName, bool readOnly)
		{
			if (!File.Exists(fileName))
			{
				return;
			}

			var attributes = File.GetAttributes(fileName);
			attributes = readOnly ? attributes | FileAttributes.ReadOnly : attributes & ~FileAttributes.ReadOnly;
			File.SetAttributes(fileName, attributes);
		}

		/// <summary>A size for display, right-aligned in a fixed width (callers trim the leading blanks).</summary>
		public static string GetDisplayFileSize(long size)
		{
			return string.Format(CultureInfo.CurrentCulture, "{0,12}", StringUtils.FormatByteToString(size));
		}

		/// <summary>Removes the characters that no file name may hold; path separators are kept.</summary>
		public static string TrimIllegalFileChars(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return fileName;
			}

			var builder = new StringBuilder(fileName.Length);
			foreach (char c in fileName)
			{
				if (c < 32 || c == ':' || c == '*' || c == '?' || c == '"' || c == '<' || c == '>' || c == '|')
				{
					continue;
				}
				builder.Append(c);
			}
			return builder.ToString();
		}

		/// <summary>Splits a command line into the program (quoted or not) and the rest.</summary>
		public static string[] SplitExecutableAndParams(string commandLine)
		{
			if (string.IsNullOrWhiteSpace(commandLine))
			{
				return new string[0];
			}

			string text = commandLine.Trim();
			string exe;
			string rest;
			if (text[0] == '"')
			{
				int end = text.IndexOf('"', 1);
				if (end < 0)
				{
					return new[] { text.Substring(1) };
				}
				exe = text.Substring(1, end - 1);
				rest = text.Substring(end + 1).Trim();
			}
			else
			{
				int space = text.IndexOf(' ');
				if (space < 0)
				{
					return new[] { text };
				}
				exe = text.Substring(0, space);
				rest = text.Substring(space + 1).Trim();
			}

			return rest.Length == 0 ? new[] { exe } : new[] { exe, rest };
		}

		/// <summary>The version of a program or assembly file, or "" when it has none.</summary>
		public static string GetFileVersion(string fileName)
		{
			if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
			{
				return string.Empty;
			}

			try
			{
				var info = FileVersionInfo.GetVersionInfo(fileName);
				if (!string.IsNullOrEmpty(info.FileVersion))
				{
					return info.FileVersion;
				}
			}
			catch (Exception)
			{
			}

			try
			{
				return AssemblyName.GetAssemblyName(fileName).Version.ToString();
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// True when the network adapter with this id is not the one named (or is down), that is when the
		/// route through the named adapter is not there.
		/// </summary>
		public static bool DoPingTraceRoute(string adapterId, string adapterName)
		{
			var adapter = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(nic => nic.Id == adapterId);
			if (adapter == null)
			{
				return true;
			}

			bool named = string.Equals(adapter.Name, adapterName, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(adapter.Description, adapterName, StringComparison.OrdinalIgnoreCase);
			return !(named && adapter.OperationalStatus == OperationalStatus.Up);
		}

		/// <summary>
		/// Deletes the content of a directory (and the directory itself when deleteRoot), leaving out the files
		/// whose extension or name is listed and the listed directories. Returns false if something could not be deleted.
		/// </summary>
		public static bool DeleteDirectory(string path, bool recursive, bool ignoreErrors, bool removeReadOnly, bool deleteRoot,
			string[] excludedExtensions, string[] excludedFiles, string[] excludedDirectories)
		{
			if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
			{
				return true;
			}

			var extensions = new HashSet<string>((excludedExtensions ?? new string[0]).Select(e => e.StartsWith(".") ? e : "." + e), StringComparer.OrdinalIgnoreCase);
			var files = new HashSet<string>((excludedFiles ?? new string[0]).Select(NormalizePath), StringComparer.Ordinal);
			var directories = new HashSet<string>((excludedDirectories ?? new string[0]).Select(NormalizePath), StringComparer.Ordinal);
			bool ok = true;
			bool kept = false;

			foreach (string file in Directory.GetFiles(path))
			{
				if (extensions.Contains(Path.GetExtension(file)) || files.Contains(NormalizePath(file)) || files.Contains(Path.GetFileName(file)))
				{
					kept = true;
					continue;
				}

				try
				{
					if (removeReadOnly)
					{
						SetFileReadOnly(file, false);
					}
					File.Delete(file);
				}
				catch (Exception)
				{
					if (!ignoreErrors)
					{
						throw;
					}
					ok = false;
				}
			}

			if (recursive)
			{
				foreach (string directory in Directory.GetDirectories(path))
				{
					if (directories.Contains(NormalizePath(directory)))
					{
						kept = true;
						continue;
					}
					ok &= DeleteDirectory(directory, true, ignoreErrors, removeReadOnly, true, excludedExtensions, excludedFiles, excludedDirectories);
					kept |= Directory.Exists(directory);
				}
			}

			if (deleteRoot && ok && !kept)
			{
				try
				{
					Directory.Delete(path, false);
				}
				catch (Exception)
				{
					if (!ignoreErrors)
					{
						throw;
					}
					ok = false;
				}
			}
			return ok;
		}

		private static string NormalizePath(string path)
		{
			return Path.GetFullPath(ToLocalSeparators(path)).TrimEnd(Path.DirectorySeparatorChar);
		}

		private static string ToLocalSeparators(string path)
		{
			if (path == null || Path.DirectorySeparatorChar == '\\')
			{
				return path;
			}
			return path.Replace('\\', Path.DirectorySeparatorChar);
		}
	}
}
