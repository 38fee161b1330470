using System.Collections.Generic;
using System.Linq;
using Core.Graphics;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Client
{
	public class ReportItemTypeListViewModel
	{
		private const int CategoryImageIndex = 0;
		private const int ReportImageIndex = 0;

		public ReportItemTypeListViewModel()
		{
			Categories = new List<TreeNode>();
			Types = new List<BindingNode>();
			CategoryImages = new ImageList();
			TypeImages = new ImageList();
		}

		/// <summary>The category nodes (their ContentObject a category ReportItem).</summary>
		public List<TreeNode> Categories { get; private set; }

		/// <summary>The report nodes (their ContentObject a report ReportItem).</summary>
		public List<BindingNode> Types { get; private set; }

		public ImageList CategoryImages { get; private set; }

		public ImageList TypeImages { get; private set; }

		/// <summary>Fills the categories and the reports from the reports this edition has.</summary>
		public void Load()
		{
			Categories.Clear();
			Types.Clear();

			CategoryImages.Images.Clear();
			CategoryImages.Images.Add(Resources.GroupSmall, null);
			TypeImages.Images.Clear();
			TypeImages.Images.Add(ImageResources.RibbonInventoryReportLarge, null);

			var reports = ReportManager.Reports ?? new Daldevel.RemoteDesktopManager.Business.ReportDescriptor[0];

			AddCategory(UIResources.ReportItemTypeListViewModel_AllReports, null);
			if (reports.Any(r => r.IsCustomizable))
			{
				AddCategory(UIResources.ReportItemTypeListViewModel_CustomizableReports, r => r.IsCustomizable);
			}

			foreach (var report in reports)
			{
				Types.Add(new BindingNode(report.Name, new ReportItem(report), ReportImageIndex));
			}
		}

		/// <summary>The report is shown when the category holds it (nothing is shown without a category).</summary>
		public bool CanDisplay(ReportItem item, ReportItem category)
		{
			return item != null && category != null && category.Holds(item.ReportDescriptor);
		}

		private void AddCategory(string name, System.Predicate<Daldevel.RemoteDesktopManager.Business.ReportDescriptor> holds)
		{
			Categories.Add(new TreeNode(name) { ContentObject = new ReportItem(name, holds) });
		}
	}
}
