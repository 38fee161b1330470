using System;
using System.IO;
using System.Linq;
using AppKit;
using Core;

namespace Daldevel.RemoteDesktopManager
{
	public static class FileHelper
	{
		/// <summary>The pasteboard type of plain text.</summary>
		public const string StringPasteboardType = "public.utf8-plain-text";

		/// <summary>Puts the paths on the general pasteboard under the given type, one a line.</summary>
		public static void CopyPaths(string[] paths, string pasteboardType)
		{
			var pasteboard = NSPasteboard.GeneralPasteboard;
			pasteboard.DeclareTypes(new[] { pasteboardType }, null);
			pasteboard.SetStringForType(string.Join("\n", paths ?? new string[0]), pasteboardType);
		}

		/// <summary>The paths put on the general pasteboard under the given type, or null when there are none.</summary>
		public static string[] GetPathsFromPasteboard(string pasteboardType)
		{
			var text = NSPasteboard.GeneralPasteboard.GetStringForType(pasteboardType);
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}

			return text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>Empties the general pasteboard when it holds paths of the given type.</summary>
		public static void ClearPathsFromPasteboard(string pasteboardType)
		{
			var pasteboard = NSPasteboard.GeneralPasteboard;
			if (pasteboard.Types.Contains(pasteboardType))
			{
				pasteboard.ClearContents();
			}
		}

		/// <summary>How many of the paths have a file or folder of the same name in the destination folder.</summary>
		public static int GetNumberOfConflicts(string destinationFolder, string[] paths)
		{
			if (paths == null)
			{
				return 0;
			}

			return paths.Count(p =>
			{
				var target = Path.Combine(destinationFolder, Path.GetFileName(p.TrimEnd('/')));
				return File.Exists(target) || Directory.Exists(target);
			});
		}

		/// <summary>Creates a new folder ("New Folder", "New Folder 2", ...) in the parent folder; returns its path, or null when it fails.</summary>
		public static string CreateNewFolder(string parentFolder, IWindow owner)
		{
			try
			{
				var path = Path.Combine(parentFolder, "New Folder");
				for (var i = 2; File.Exists(path) || Directory.Exists(path); i++)
				{
					path = Path.Combine(parentFolder, "New Folder " + i);
				}

				Directory.CreateDirectory(path);
				return path;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>Opens the folder that holds the file in the file browser.</summary>
		public static void RevealInFinder(string path)
		{
			var folder = Directory.Exists(path) ? path : Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(folder))
			{
				NSWorkspace.SharedWorkspace.OpenFile(folder);
			}
		}

		/// <summary>Shows the file's information: the file browser opened on the folder that holds it.</summary>
		public static void GetInfo(string path)
		{
			RevealInFinder(path);
		}
	}
}
