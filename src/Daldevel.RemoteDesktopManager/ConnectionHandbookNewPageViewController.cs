using System;
using System.Linq;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionHandbookNewPageViewController")]
	public class ConnectionHandbookNewPageViewController : BaseViewController
	{
		private readonly HandbookTemplate[] _templates = new HandbookTemplate[0];
		private string _pageName;
		private HandbookTemplateType _templateType;
		private HandbookTemplate _template;

		#region Constructors

		public ConnectionHandbookNewPageViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionHandbookNewPageViewController(NSCoder coder) : base(coder)
		{
		}

		/// <summary>The templates and the default choice come from the settings of the data source's root.</summary>
		public ConnectionHandbookNewPageViewController(Connection rootConnection) : base(nameof(ConnectionHandbookNewPageViewController), NSBundle.MainBundle)
		{
			var root = rootConnection != null ? rootConnection.Root : null;
			if (root == null)
			{
				return;
			}

			_templates = root.HandbookTemplates ?? new HandbookTemplate[0];
			_templateType = root.HandbookTemplateType;
			_template = _templates.FirstOrDefault(t => t.ID == root.HandbookDefaultCustomTemplateID) ?? _templates.FirstOrDefault();
		}

		#endregion

		[Export("pageName")]
		public string PageName
		{
			get { return _pageName; }
			set
			{
				WillChangeValue("pageName");
				_pageName = value;
				DidChangeValue("pageName");
			}
		}

		public HandbookTemplateType TemplateType
		{
			get { return _templateType; }
			set
			{
				WillChangeValue("templateTypeValue");
				WillChangeValue("canChooseTemplate");
				_templateType = value;
				DidChangeValue("canChooseTemplate");
				DidChangeValue("templateTypeValue");
			}
		}

		[Export("templateTypes")]
		public NSArray TemplateTypes
		{
			get { return UIHelper.GetEnumValues<HandbookTemplateType>(t => _templates.Length > 0 || (HandbookTemplateType)t.Value != HandbookTemplateType.CustomTemplate); }
		}

		[Export("templateTypeValue")]
		public EnumValueModel TemplateTypeValue
		{
			get { return TemplateTypes.ToManagedArray<EnumValueModel>().FirstOrDefault(m => m.Value == (int)TemplateType); }
			set { TemplateType = value == null ? HandbookTemplateType.Default : (HandbookTemplateType)value.Value; }
		}

		[Export("canChooseTemplate")]
		public bool CanChooseTemplate
		{
			get { return TemplateType == HandbookTemplateType.CustomTemplate && _templates.Length > 0; }
		}

		[Export("templateIndex")]
		public int TemplateIndex
		{
			get { return Array.IndexOf(_templates, _template); }
			set
			{
				WillChangeValue("templateIndex");
				_template = value >= 0 && value < _templates.Length ? _templates[value] : null;
				DidChangeValue("templateIndex");
			}
		}

		/// <summary>The custom template chosen (used when TemplateType is CustomTemplate).</summary>
		public HandbookTemplate Template
		{
			get { return _template; }
		}

		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
			{
				return false;
			}

			return !string.IsNullOrWhiteSpace(PageName);
		}
	}
}
