using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class TerminalBroadcastManager
	{
		private static readonly List<IEmbeddedContainerView> terminals = new List<IEmbeddedContainerView>();
		private static readonly List<IEmbeddedContainerView> broadcasting = new List<IEmbeddedContainerView>();

		/// <summary>Notes a tab that shows a terminal, so that it may join the broadcast.</summary>
		public static void RegisterTerminal(IEmbeddedContainerView container)
		{
			if (container != null && !terminals.Contains(container))
			{
				terminals.Add(container);
			}
		}

		/// <summary>Forgets the tab of a terminal that disconnects; it leaves the broadcast too.</summary>
		public static void UnregisterTerminal(IEmbeddedView terminal)
		{
			var container = ContainerOf(terminal);
			if (container == null)
			{
				return;
			}

			terminals.Remove(container);
			broadcasting.Remove(container);
		}

		public static bool CanBroadcast(IEmbeddedView view)
		{
			return CanBroadcast(ContainerOf(view));
		}

		public static bool CanBroadcast(IEmbeddedContainerView container)
		{
			return container != null && terminals.Contains(container);
		}

		public static bool IsBroadcasting(IEmbeddedView view)
		{
			return IsBroadcasting(ContainerOf(view));
		}

		public static bool IsBroadcasting(IEmbeddedContainerView container)
		{
			return container != null && broadcasting.Contains(container);
		}

		public static void StartBroadcasting(IEmbeddedContainerView container)
		{
			if (CanBroadcast(container) && !broadcasting.Contains(container))
			{
				broadcasting.Add(container);
			}
		}

		public static void StopBroadcasting(IEmbeddedContainerView container)
		{
			if (container != null)
			{
				broadcasting.Remove(container);
			}
		}

		/// <summary>Shows the open terminals and lets the user choose those that take part in the broadcast.</summary>
		public static void ShowManageBroadcastWindow()
		{
			DialogHelper.RunSheetForController(new TerminalBroadcastViewController(terminals.ToArray()));
		}

		/// <summary>Sends the input typed in a broadcasting iTerm terminal to the other broadcasting iTerm terminals.</summary>
		public static void Broadcast(NSData data, IBroadcastableTerminal source)
		{
			foreach (var target in Targets<IBroadcastableTerminal>(source as IEmbeddedView))
			{
				target.SendInput(data);
			}
		}

		/// <summary>Sends a keystroke typed in a broadcasting SSH terminal to the other broadcasting SSH terminals.</summary>
		public static void Broadcast(IntPtr text, int textSize, byte isNumPad, byte isCtrl, int keyCode, IManagedBroadcastableTerminal source)
		{
			foreach (var target in Targets<IManagedBroadcastableTerminal>(source as IEmbeddedView))
			{
				target.Send(text, textSize, isNumPad, isCtrl, keyCode);
			}
		}

		// The other broadcasting tabs whose view takes this kind of input; none when the source does not broadcast.
		private static List<T> Targets<T>(IEmbeddedView source) where T : class
		{
			var sourceContainer = ContainerOf(source);
			if (!IsBroadcasting(sourceContainer))
			{
				return new List<T>();
			}

			return broadcasting.Where(c => !ReferenceEquals(c, sourceContainer))
				.Select(c => c.EmbeddedView as T)
				.Where(t => t != null)
				.ToList();
		}

		private static IEmbeddedContainerView ContainerOf(IEmbeddedView view)
		{
			return view == null ? null : view.EmbeddedContainer as IEmbeddedContainerView;
		}
	}
}
