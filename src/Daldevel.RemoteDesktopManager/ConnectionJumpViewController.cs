using System;
using System.Linq;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionJumpViewController")]
	public class ConnectionJumpViewController : BaseViewController
	{
		private readonly JumpConnectionModel _jump;
		private Connection _selectedConnection;

		public ConnectionJumpViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionJumpViewController(NSCoder coder) : base(coder)
		{
		}

		public ConnectionJumpViewController(Guid connectionID, JumpConnectionModel jump) : base("ConnectionJumpView", NSBundle.MainBundle)
		{
			_jump = jump;

			Candidates = (Kernel.ConnectionService.Connections ?? new Connection[0])
				.Where(c => c != null && c.ID != connectionID && c.ConnectionType != ConnectionType.Group)
				.OrderBy(c => c.Name, StringComparer.CurrentCultureIgnoreCase)
				.ToArray();

			var current = jump != null && jump.JumpConnection != null ? jump.JumpConnection.ConnectionID : null;
			_selectedConnection = current.HasValue ? Candidates.FirstOrDefault(c => c.ID == current.Value) : null;
		}

		/// <summary>The entries the session may go through.</summary>
		public Connection[] Candidates { get; private set; } = new Connection[0];

		/// <summary>The chosen jump host; null for none.</summary>
		public Connection SelectedConnection
		{
			get { return _selectedConnection; }
			set
			{
				WillChangeValue("selectedConnectionName");
				_selectedConnection = value;
				DidChangeValue("selectedConnectionName");
			}
		}

		[Export("selectedConnectionName")]
		public string SelectedConnectionName
		{
			get { return _selectedConnection != null ? _selectedConnection.Name : string.Empty; }
		}

		/// <summary>The popup of the entries the session may go through (none first), showing the chosen one.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var candidates = new NSPopUpButton { Action = new Selector("candidateChosen:"), Target = this };
			candidates.AddItems(new[] { UIResources.lblNone }.Concat(Candidates.Select(c => c.Name)).ToArray());
			candidates.SelectItem(Array.IndexOf(Candidates, _selectedConnection) + 1);
			View.AddSubview(candidates);
		}

		[Action("candidateChosen:")]
		private void CandidateChosen(NSObject sender)
		{
			SelectedConnection = Candidates.ElementAtOrDefault((int)((NSPopUpButton)sender).IndexOfSelectedItem - 1);
		}

		public override bool OnBeforeOKClick()
		{
			if (_jump != null && _jump.JumpConnection != null)
			{
				_jump.JumpConnection.ConnectionID = _selectedConnection != null ? _selectedConnection.ID : (Guid?)null;
			}

			return base.OnBeforeOKClick();
		}
	}
}
