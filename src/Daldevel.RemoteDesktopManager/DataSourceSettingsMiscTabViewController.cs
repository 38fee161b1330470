/*
 * Shows a data source's default tags in a read-only text field and lets the user replace them
 * through a keyword dialog. AwakeFromNib locks the field. The add-keyword button opens
 * AddKeywordViewController as a sheet, seeded with the current tags. It joins the visible keywords
 * that come back into one semicolon-separated string and writes it through the KVO-exported
 * DataSourceTagsList property, which stores it in DataSourceSettingsModel.DefaultTags.
 */
using AppKit;
using Client;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
    [Register("DataSourceSettingsMiscTabView")]
    public class DataSourceSettingsMiscTabView : BaseView
    {
        public DataSourceSettingsMiscTabView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DataSourceSettingsMiscTabView(Foundation.NSCoder coder) : base(coder)
        {
        }
    }

    [Register("DataSourceSettingsMiscTabViewController")]
    public class DataSourceSettingsMiscTabViewController : BaseDataSourceSettingsViewController
    {
        public DataSourceSettingsMiscTabViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DataSourceSettingsMiscTabViewController(Foundation.NSCoder coder) : base(coder)
        {
        }

        public DataSourceSettingsMiscTabViewController() : base("DataSourceSettingsMiscTabViewController", NSBundle.MainBundle)
        {
        }

        /// <summary>
        /// Casts the base view to this tab's own view type; the cast throws if the loaded view is
        /// of another type.
        /// </summary>
        public DataSourceSettingsMiscTabView View
        {
            get
            {
                return (DataSourceSettingsMiscTabView)base.View;
            }
        }

        [Outlet]
        NSTextField txtTagsList { get; set; }

        /// <summary>
        /// Exported under the key dataSourceTagsList for bindings; the getter reads the model
        /// directly, so the controller keeps no copy of its own.
        /// </summary>
        [Export("dataSourceTagsList")]
        string DataSourceTagsList
        {
            get { return DataSourceSettingsModel.DefaultTags; }
            set
            {
                // The Will/Did pair around the write tells observers of dataSourceTagsList to
                // refresh. The field is editable only while the model changes and is locked again,
                // so it ends read-only as AwakeFromNib left it.
                WillChangeValue("dataSourceTagsList");
                txtTagsList.Editable = true;
                DataSourceSettingsModel.DefaultTags = value;
                txtTagsList.Editable = false;
                DidChangeValue("dataSourceTagsList");
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            txtTagsList.Editable = false;
        }

        [Action("butAddKeyWord_Click:")]
        void butAddKeyWord_Click(Foundation.NSObject sender)
        {
            // The dialog is seeded with the current tags; the using block disposes the controller
            // even on the early return below.
            using (var controller = new AddKeywordViewController(DataSourceTagsList,true))
            {
                if (DialogHelper.RunSheetForController(controller) != System.Windows.Forms.DialogResult.OK)
                    return;
                var value = string.Empty;
                // Hidden keywords are dropped, and a keyword containing a semicolon is wrapped in
                // double quotes so it stays one entry; for example, web and a;b give web;"a;b";
                // with a trailing semicolon.
                foreach (var k in controller.Keywords)
                {
                    var keyword = k;
                    if (!keyword.isVisible)
                        continue;

                    if (keyword.Text.Contains(";"))
                    {
                        value += "\"" + keyword.Text + "\"" + ";";
                    }
                    else
                    {
                        value += keyword.Text + ";";
                    }

                }
                // TrimEnd strips only whitespace, so the final semicolon is kept.
                value = value.TrimEnd();
                this.DataSourceTagsList = value;
            }
        }

        void ReleaseDesignerOutlets()
        {
            if (txtTagsList != null)
            {
                txtTagsList.Dispose();
                txtTagsList = null;
            }
        }
    }
}
