using System;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("AdvancedApplicationPasswordViewController")]
	public class AdvancedApplicationPasswordViewController : BaseViewController
	{
		/// <summary>The fewest rounds the application password may be derived with.</summary>
		public const int MinimumIterations = 1000;

		private int _iterations;

		public AdvancedApplicationPasswordViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public AdvancedApplicationPasswordViewController(NSCoder coder) : base(coder)
		{
		}

		public AdvancedApplicationPasswordViewController(int iterations)
			: base("AdvancedApplicationPasswordView", NSBundle.MainBundle)
		{
			_iterations = iterations;
		}

		/// <summary>The number of rounds.</summary>
		[Export("iterations")]
		public int Iterations
		{
			get { return _iterations; }
			set
			{
				WillChangeValue("iterations");
				_iterations = value;
				DidChangeValue("iterations");
			}
		}

		/// <summary>The field of the number of rounds.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var iterations = new NSTextField { PlaceholderString = UIResources.lblIterations };
			iterations.Bind("value", this, "iterations", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(iterations);
		}

		public override bool OnBeforeOKClick()
		{
			if (Iterations < MinimumIterations)
			{
				CommonDialogs.DisplayValidationMessage(string.Format(MsgResources.TheNumberOfIterationsMustBeAtLeastX, MinimumIterations), null, View?.Window);
				return false;
			}

			return base.OnBeforeOKClick();
		}
	}
}
