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
