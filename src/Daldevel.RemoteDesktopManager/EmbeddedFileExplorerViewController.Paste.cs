using System;
using System.IO;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class EmbeddedFileExplorerViewController
	{
		void PastePaths(PathNode destinationNode, bool move)
		{
			if (destinationNode == null || !Directory.Exists(destinationNode.Path))
			{
				return;
			}

			var paths = FileHelper.GetPathsFromPasteboard(_pasteboardAppTypeString);
			if (paths == null || paths.Length == 0)
			{
				return;
			}

			var conflicts = FileHelper.GetNumberOfConflicts(destinationNode.Path, paths);
			var action = FileMovingAction.Skip;
			var applyToAll = false;

			foreach (var rawPath in paths)
			{
				var path = rawPath.TrimEnd('/');
				if (string.IsNullOrEmpty(path) || (!File.Exists(path) && !Directory.Exists(path)))
				{
					continue;
				}

				var fileName = Path.GetFileName(path);
				var destination = Path.Combine(destinationNode.Path, fileName);
				if (string.Equals(path, destination))
				{
					continue;
				}

				if (File.Exists(destination) || Directory.Exists(destination))
				{
					if (!applyToAll)
					{
						var result = Kernel.UIService.ShowSkipStopReplace(fileName, conflicts > 1);
						applyToAll = result != null && result.ApplyToAll;
						action = result == null ? FileMovingAction.Stop : result.Action;
					}

					conflicts--;

					if (action == FileMovingAction.Stop)
					{
						break;
					}

					if (action == FileMovingAction.Skip)
					{
						continue;
					}

					if (path.StartsWith(destination + "/", StringComparison.Ordinal))
					{
						continue;
					}

					NSError deleteError;
					NSFileManager.DefaultManager.Remove(destination, out deleteError);
					if (deleteError != null)
					{
						Kernel.UIService.ShowErrorMessage(deleteError.LocalizedFailureReason, deleteError.LocalizedDescription, View.Window.ToIWindow(), false);
						continue;
					}
				}

				NSError error;
				if (move)
				{
					NSFileManager.DefaultManager.Move(path, destination, out error);
				}
				else
				{
					NSFileManager.DefaultManager.Copy(path, destination, out error);
				}

				if (error != null)
				{
					Kernel.UIService.ShowErrorMessage(error.LocalizedFailureReason, error.LocalizedDescription, View.Window.ToIWindow(), false);
				}
			}

			if (move)
			{
				FileHelper.ClearPathsFromPasteboard(_pasteboardAppTypeString);
			}

			destinationNode.RefreshChildren();
			if (CurrentNode != null && CurrentNode != destinationNode)
			{
				CurrentNode.RefreshChildren();
			}
		}
	}
}
