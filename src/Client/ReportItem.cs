using System;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Client
{
	[Register("ReportItem")]
	public class ReportItem : NSObject
	{
		private readonly Predicate<ReportDescriptor> _holds;

		/// <summary>A report.</summary>
		public ReportItem(ReportDescriptor reportDescriptor)
		{
			ReportDescriptor = reportDescriptor;
			Name = reportDescriptor != null ? reportDescriptor.Name : string.Empty;
		}

		/// <summary>A category holding the reports <paramref name="holds"/> accepts (all when null).</summary>
		public ReportItem(string name, Predicate<ReportDescriptor> holds)
		{
			Name = name ?? string.Empty;
			_holds = holds;
		}

		public ReportDescriptor ReportDescriptor { get; private set; }

		[Export("name")]
		public string Name { get; private set; }

		/// <summary>This category holds the report.</summary>
		public bool Holds(ReportDescriptor reportDescriptor)
		{
			return reportDescriptor != null && (_holds == null || _holds(reportDescriptor));
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
