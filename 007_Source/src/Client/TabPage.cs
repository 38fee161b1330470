// One page of a tabbed editor: its label and the view controller that shows it (bindable by key-value coding).
using System;
using Foundation;

namespace Client
{
	public class TabPage<T> : NSObject
		where T : BaseViewController
	{
		#region Constructors

		public TabPage(string label, T viewController)
		{
			Label = label;
			ViewController = viewController;
		}

		#endregion

		#region Properties

		[Export("Label")]
		public string Label { get; set; }

		public T ViewController { get; private set; }

		#endregion
	}
}
