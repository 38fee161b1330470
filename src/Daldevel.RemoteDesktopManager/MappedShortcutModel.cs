using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Client.Scaffolds;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public class MappedShortcutModel : ObservableModel
	{
		public MappedShortcutModel()
			: this(new MappedShortcut())
		{
		}

		public MappedShortcutModel(MappedShortcut mappedShortcut)
		{
			MappedShortcut = mappedShortcut ?? new MappedShortcut();
		}

		/// <summary>The shortcut as the options keep it.</summary>
		public MappedShortcut MappedShortcut { get; private set; }

		[Export("Enabled")]
		public bool Enabled
		{
			get { return MappedShortcut.Enabled; }
			set { Change("Enabled", () => MappedShortcut.Enabled = value); }
		}

		[Export("LocalKeyCode")]
		public uint LocalKeyCode
		{
			get { return MappedShortcut.LocalKeyCode; }
			set { Change("LocalKeyCode", () => MappedShortcut.LocalKeyCode = value); }
		}

		[Export("LocalShiftDown")]
		public bool LocalShiftDown
		{
			get { return HasMask(MappedShortcut.LocalMasks, NSEventModifierMask.ShiftKeyMask); }
			set { Change("LocalShiftDown", () => MappedShortcut.LocalMasks = SetMask(MappedShortcut.LocalMasks, NSEventModifierMask.ShiftKeyMask, value)); }
		}

		[Export("LocalCommandDown")]
		public bool LocalCommandDown
		{
			get { return HasMask(MappedShortcut.LocalMasks, NSEventModifierMask.CommandKeyMask); }
			set { Change("LocalCommandDown", () => MappedShortcut.LocalMasks = SetMask(MappedShortcut.LocalMasks, NSEventModifierMask.CommandKeyMask, value)); }
		}

		[Export("LocalControlDown")]
		public bool LocalControlDown
		{
			get { return HasMask(MappedShortcut.LocalMasks, NSEventModifierMask.ControlKeyMask); }
			set { Change("LocalControlDown", () => MappedShortcut.LocalMasks = SetMask(MappedShortcut.LocalMasks, NSEventModifierMask.ControlKeyMask, value)); }
		}

		[Export("LocalAlternateDown")]
		public bool LocalAlternateDown
		{
			get { return HasMask(MappedShortcut.LocalMasks, NSEventModifierMask.AlternateKeyMask); }
			set { Change("LocalAlternateDown", () => MappedShortcut.LocalMasks = SetMask(MappedShortcut.LocalMasks, NSEventModifierMask.AlternateKeyMask, value)); }
		}

		[Export("RemoteKeyCode")]
		public int RemoteKeyCode
		{
			get { return MappedShortcut.RemoteKeyCode; }
			set { Change("RemoteKeyCode", () => MappedShortcut.RemoteKeyCode = value); }
		}

		[Export("RemoteShiftDown")]
		public bool RemoteShiftDown
		{
			get { return HasMask(MappedShortcut.RemoteMasks, NSEventModifierMask.ShiftKeyMask); }
			set { Change("RemoteShiftDown", () => MappedShortcut.RemoteMasks = SetMask(MappedShortcut.RemoteMasks, NSEventModifierMask.ShiftKeyMask, value)); }
		}

		[Export("RemoteCommandDown")]
		public bool RemoteCommandDown
		{
			get { return HasMask(MappedShortcut.RemoteMasks, NSEventModifierMask.CommandKeyMask); }
			set { Change("RemoteCommandDown", () => MappedShortcut.RemoteMasks = SetMask(MappedShortcut.RemoteMasks, NSEventModifierMask.CommandKeyMask, value)); }
		}

		[Export("RemoteControlDown")]
		public bool RemoteControlDown
		{
			get { return HasMask(MappedShortcut.RemoteMasks, NSEventModifierMask.ControlKeyMask); }
			set { Change("RemoteControlDown", () => MappedShortcut.RemoteMasks = SetMask(MappedShortcut.RemoteMasks, NSEventModifierMask.ControlKeyMask, value)); }
		}

		[Export("RemoteAlternateDown")]
		public bool RemoteAlternateDown
		{
			get { return HasMask(MappedShortcut.RemoteMasks, NSEventModifierMask.AlternateKeyMask); }
			set { Change("RemoteAlternateDown", () => MappedShortcut.RemoteMasks = SetMask(MappedShortcut.RemoteMasks, NSEventModifierMask.AlternateKeyMask, value)); }
		}

		private static bool HasMask(uint masks, NSEventModifierMask mask)
		{
			return (masks & (uint)mask) != 0;
		}

		private static uint SetMask(uint masks, NSEventModifierMask mask, bool down)
		{
			return down ? masks | (uint)mask : masks & ~(uint)mask;
		}
	}
}
