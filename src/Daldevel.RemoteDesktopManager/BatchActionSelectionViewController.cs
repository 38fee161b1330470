using System;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BatchActionSelectionViewController")]
	public class BatchActionSelectionViewController : BaseViewController
	{
		private int selectedIndex = -1;

		#region Constructors

		public BatchActionSelectionViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchActionSelectionViewController(NSCoder coder) : base(coder)
		{
		}

		public BatchActionSelectionViewController(IConnectionSource source) : base(nameof(BatchActionSelectionViewController), NSBundle.MainBundle)
		{
			Source = source;
			Actions = FindActions(source);
		}

		#endregion

		#region Properties

		public IConnectionSource Source { get; private set; }

		/// <summary>The actions offered: the batch actions (BaseBatchAction) and the refactorings (RefactoringAction).</summary>
		public object[] Actions { get; private set; } = new object[0];

		/// <summary>The names of the actions, as the list shows them.</summary>
		[Export("ActionNames")]
		public string[] ActionNames
		{
			get { return Actions.Select(GetName).ToArray(); }
		}

		[Export("SelectedIndex")]
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				WillChangeValue("SelectedIndex");
				selectedIndex = value;
				DidChangeValue("SelectedIndex");
			}
		}

		/// <summary>The action picked; null when none is.</summary>
		public object Action
		{
			get { return selectedIndex >= 0 && selectedIndex < Actions.Length ? Actions[selectedIndex] : null; }
		}

		#endregion

		#region Methods

		/// <summary>The popup of the actions' names, bound to the index of the one picked.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var actions = new NSPopUpButton();
			actions.Bind("content", this, "ActionNames", ObjectHelper.NSDictionaryEmpty);
			actions.Bind("selectedIndex", this, "SelectedIndex", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(actions);
		}

		public override bool OnBeforeOKClick()
		{
			return Action != null;
		}

		private static string GetName(object action)
		{
			var batchAction = action as BaseBatchAction;
			if (batchAction != null)
			{
				return batchAction.Name ?? batchAction.GetType().Name;
			}

			return action.GetType().Name;
		}

		/// <summary>Every batch action of the program that applies to one of the entries, and every refactoring.</summary>
		private static object[] FindActions(IConnectionSource source)
		{
			var connections = source != null && source.CurrentConnections != null ? source.CurrentConnections : new Connection[0];
			var types = typeof(BaseBatchAction).Assembly.GetTypes()
				.Where(t => !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null
					&& (typeof(BaseBatchAction).IsAssignableFrom(t) || typeof(RefactoringAction).IsAssignableFrom(t)));

			var actions = types.Select(Activator.CreateInstance).ToList();
			var parameter = new BatchActionParameter();
			parameter.Connections.AddRange(connections);

			return actions
				.Where(a => !(a is BaseBatchAction) || connections.Any(c => ((BaseBatchAction)a).CanExecute(c, parameter)))
				.OrderBy(GetName, StringComparer.CurrentCultureIgnoreCase)
				.ToArray();
		}

		#endregion
	}
}
