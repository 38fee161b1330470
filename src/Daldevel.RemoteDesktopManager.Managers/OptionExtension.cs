using System.Collections.Generic;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Managers
{
	// The most recent values first, at most MaxCount.
	public class MruList
	{
		public const int MaxCount = 10;

		[XmlElement("Item")]
		public List<string> Items { get; set; } = new List<string>();

		[XmlIgnore]
		public string First
		{
			get { return Items.Count == 0 ? null : Items[0]; }
		}

		public void Add(string value)
		{
			if (string.IsNullOrEmpty(value))
				return;

			Items.Remove(value);
			Items.Insert(0, value);

			if (Items.Count > MaxCount)
				Items.RemoveRange(MaxCount, Items.Count - MaxCount);
		}
	}

	public partial class OptionExtension
	{
		public int DashboardConnectionSelectedTab { get; set; }
		public int DashboardContactSelectedTab { get; set; }
		public int DashboardDataEntrySelectedTab { get; set; }
		public int DashboardDocumentSelectedTab { get; set; }
		public int DashboardGroupSelectedTab { get; set; }
		public float DashboardConnectionViewVerticalSplitterPosition { get; set; } = -1;
		public bool FrmViewPasswordMaskPassword { get; set; } = true;
		public bool HandbookSplitView { get; set; }
		public MruList LastOpenPromptMru { get; set; } = new MruList();
		public bool RefactoringApplyTemplateAddTemplateSubConnections { get; set; }
		public bool RefactoringApplyTemplateClearSubConnections { get; set; }
		public bool RefactoringApplyTemplateCredentials { get; set; }
		public bool RefactoringApplyTemplateCustomImage { get; set; }
		public bool RefactoringApplyTemplateDescription { get; set; }
		public bool RefactoringApplyTemplateGroupFolder { get; set; }
		public bool RefactoringApplyTemplateHost { get; set; }
		public bool RefactoringApplyTemplateInformation { get; set; }
		public bool RefactoringApplyTemplateVPN { get; set; }
		public bool RefactoringConvertEntryKeepGroupFolder { get; set; }
		public bool RefactoringExtractCredentialInSameGroup { get; set; }
		public bool RefactoringExtractCredentialShowMatchingSessions { get; set; }
		public bool ShowAllStates { get; set; }
		public bool ShowCheckOutStates { get; set; }
		public bool ShowLockEditStates { get; set; }
		public bool ShowRunningStates { get; set; }
	}
}
