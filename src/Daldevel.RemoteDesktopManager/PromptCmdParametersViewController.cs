using System;
using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PromptCmdParametersViewController")]
	public class PromptCmdParametersViewController : Client.BaseViewController
	{
		private const int ParameterCount = 5;
		private const int RowHeight = 30;

		private readonly CmdConnection cmd;
		private readonly bool definedOnly;
		private readonly NSTextField[] fields = new NSTextField[ParameterCount];
		private readonly string[] values = new string[ParameterCount];

		public PromptCmdParametersViewController(IntPtr handle)
			: base(handle)
		{
		}

		/// <summary>
		/// Asks the parameters of the command; with <paramref name="definedOnly"/>, only those the entry gives a type.
		/// </summary>
		public PromptCmdParametersViewController(CmdConnection cmd, bool definedOnly)
			: base((string)null)
		{
			this.cmd = cmd ?? new CmdConnection();
			this.definedOnly = definedOnly;
		}

		public string Parameter1Value { get { return values[0] ?? string.Empty; } }

		public string Parameter2Value { get { return values[1] ?? string.Empty; } }

		public string Parameter3Value { get { return values[2] ?? string.Empty; } }

		public string Parameter4Value { get { return values[3] ?? string.Empty; } }

		public string Parameter5Value { get { return values[4] ?? string.Empty; } }

		private int DataTypeOf(int index)
		{
			switch (index)
			{
				case 0: return cmd.Parameter1DataType;
				case 1: return cmd.Parameter2DataType;
				case 2: return cmd.Parameter3DataType;
				case 3: return cmd.Parameter4DataType;
				default: return cmd.Parameter5DataType;
			}
		}

		public override void LoadView()
		{
			var shown = 0;
			for (var i = 0; i < ParameterCount; i++)
			{
				if (!definedOnly || DataTypeOf(i) != 0)
					shown++;
			}

			var view = new Client.BaseView(new CGRect(0, 0, 360, Math.Max(shown, 1) * RowHeight));
			var y = view.Frame.Height - RowHeight;
			for (var i = 0; i < ParameterCount; i++)
			{
				if (definedOnly && DataTypeOf(i) == 0)
					continue;

				var label = new NSTextField(new CGRect(0, y + 4, 100, 20))
				{
					StringValue = string.Format("Parameter {0}:", i + 1),
					Editable = false,
					Bordered = false,
					DrawsBackground = false
				};
				fields[i] = new NSTextField(new CGRect(110, y, 250, 24));

				view.AddSubview(label);
				view.AddSubview(fields[i]);
				y -= RowHeight;
			}

			View = view;
		}

		public override bool OnBeforeOKClick()
		{
			for (var i = 0; i < ParameterCount; i++)
				values[i] = fields[i] == null ? string.Empty : fields[i].StringValue ?? string.Empty;

			return true;
		}
	}
}
