using System;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("MappedShortcutOptionEditorViewController")]
	public class MappedShortcutOptionEditorViewController : BaseViewController
	{
		private MappedShortcutModel _mappedShortcut;

		#region Constructors

		public MappedShortcutOptionEditorViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public MappedShortcutOptionEditorViewController(NSCoder coder) : base(coder)
		{
		}

		public MappedShortcutOptionEditorViewController()
			: this(new MappedShortcut())
		{
		}

		public MappedShortcutOptionEditorViewController(MappedShortcut mappedShortcut)
			: base(nameof(MappedShortcutOptionEditorViewController), NSBundle.MainBundle)
		{
			var copy = new MappedShortcut();
			if (mappedShortcut != null)
			{
				copy.Enabled = mappedShortcut.Enabled;
				copy.LocalKeyCode = mappedShortcut.LocalKeyCode;
				copy.LocalMasks = mappedShortcut.LocalMasks;
				copy.RemoteKeyCode = mappedShortcut.RemoteKeyCode;
				copy.RemoteMasks = mappedShortcut.RemoteMasks;
			}
			MappedShortcut = new MappedShortcutModel(copy);
		}

		#endregion

		/// <summary>The shortcut being edited; the fields of the sheet are bound to it.</summary>
		[Export("MappedShortcut")]
		public MappedShortcutModel MappedShortcut
		{
			get { return _mappedShortcut; }
			set
			{
				WillChangeValue("MappedShortcut");
				_mappedShortcut = value;
				DidChangeValue("MappedShortcut");
			}
		}
	}
}
