/*
 * Runs a macOS dialog where the user picks a variable name from grouped categories. The parameter
 * constructor copies the Include flags; on first read, Categories builds a two-level dictionary of
 * group name to category name to SelectVariablesCategory from those flags. InitSlCategories turns
 * that dictionary into source list items tagged with a running index. A selection maps the tag
 * through FlatCategories to swap CurrentVariables, which the table delegate reads by row index. OK
 * or a double-click stores the chosen name in SelectedVariable, and the extra button copies it to
 * the clipboard and closes the host.
 */
using AppKit;
using Client;
using Core;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SelectVariablesViewController")]
    public class SelectVariablesViewController : BaseViewController
    {
        #region Class: Table View Delegate

        /// <summary>
        /// Drives the variables table straight from CurrentVariables.BackingTable, so table row n
        /// is always data row n of the sorted category table. Rows flagged IsHeader are drawn as a
        /// separator line plus a label and cannot be selected.
        /// </summary>
        private class TableViewDelegate : NSTableViewDelegate
        {
            /// <summary>
            /// Owning controller, read on every callback so the delegate always sees whichever
            /// category is current.
            /// </summary>
            private readonly SelectVariablesViewController _owner;

            public TableViewDelegate(SelectVariablesViewController owner)
            {
                _owner = owner;
            }

            /// <summary>
            /// Header rows get no cell view from GetViewForItem, so the line and label added here
            /// are all they show. The line sits at y 10 across the row minus 8 points of inset on
            /// each side, and the label at y 1. The label's background is filled so it hides the
            /// line where the two overlap.
            /// </summary>
            public override void DidAddRowView(NSTableView tableView, NSTableRowView rowView, nint row)
            {
                var dataRow = _owner.CurrentVariables.BackingTable.Rows[(int)row];

                if (Convert.ToBoolean(dataRow["IsHeader"]))
                {
                    var lineView = new NSBox(new CGRect(8, 10, rowView.Frame.Width - 16, 1))
                    {
                        BoxType = NSBoxType.Separator,
                        TitlePosition = NSTitlePosition.NoTitle,
                        BorderColor = NSColor.DisabledControlText
                    };

                    var headerField = new NSTextField
                    {
                        Editable = false,
                        Selectable = false,
                        BackgroundColor = NSColor.ControlBackground,
                        DrawsBackground = true,
                        StringValue = (string)dataRow[Constants.NameColumn],
                        Bordered = false,
                        Font = NSFont.SystemFontOfSize(NSFont.SystemFontSize),
                        TextColor = NSColor.DisabledControlText
                    };

                    headerField.SizeToFit();
                    headerField.SetFrameOrigin(new CGPoint(8, 1));

                    rowView.AddSubview(lineView);
                    rowView.AddSubview(headerField);
                }
            }

            /// <summary>
            /// Strips every subview when a row view leaves the table, so a row view that is used
            /// again later does not keep a header's line and label.
            /// </summary>
            public override void DidRemoveRowView(NSTableView tableView, NSTableRowView rowView, nint row)
            {
                foreach (var subview in rowView.Subviews)
                {
                    subview.RemoveFromSuperview();
                }
            }

            /// <summary>
            /// Header rows are 19 points high to fit the label above the line; variable rows are
            /// 17.
            /// </summary>
            public override nfloat GetRowHeight(NSTableView tableView, nint row)
            {

                return Convert.ToBoolean(_owner.CurrentVariables.BackingTable.Rows[(int)row]["IsHeader"]) ? 19 : 17;
            }

            /// <summary>
            /// Returns null for header rows, leaving them to the subviews added in DidAddRowView. A
            /// column whose header title equals gbVariables shows the name; every other column
            /// shows the description. NullToEmpty covers rows added with a null description.
            /// </summary>
            public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                var dataRow = _owner.CurrentVariables.BackingTable.Rows[(int)row];
                NSTableCellView result = null;

                if (!Convert.ToBoolean(dataRow["IsHeader"]))
                {
                    result = tableView.MakeView("cellView", this) as NSTableCellView;

                    if (tableColumn.HeaderCell.Title == UIResources.gbVariables)
                    {
                        result.TextField.StringValue = ((string)dataRow[Constants.NameColumn]).NullToEmpty();
                    }
                    else
                    {
                        result.TextField.StringValue = ((string)dataRow[Constants.DescriptionColumn]).NullToEmpty();
                    }
                }

                return result;
            }

            /// <summary>
            /// Blocks selection of header rows, so CurrentRow and the OK and copy actions only ever
            /// see real variables.
            /// </summary>
            public override bool ShouldSelectRow(NSTableView tableView, nint row)
            {
                return !Convert.ToBoolean(_owner.CurrentVariables.BackingTable.Rows[(int)row]["IsHeader"]);
            }
        }

        #endregion

        #region Class: Variable Collection

        /// <summary>
        /// One selectable category: it lazily builds a sorted table of header and variable rows for
        /// one VariableMode. It also carries the column titles that the controller shows while the
        /// category is selected.
        /// </summary>
        private class SelectVariablesCategory
        {
            public const string NameColumn = "colName";
            /// <summary>
            /// When false, the generic variable list and the session default variables are skipped,
            /// so most modes end up with only their header row.
            /// </summary>
            private readonly bool _includeSessionVariables;
            private readonly VariableMode _mode;
            /// <summary>
            /// Built on first access to Variables and kept, so the table model and its selection
            /// live as long as the category.
            /// </summary>
            private DataTableModel _variables;
            private string _descriptionColumnHeader;
            private string _nameColumnHeader;

            public SelectVariablesCategory(VariableMode mode, bool includeSessionVariables, string nameColumnHeader, string descriptionColumnHeader)
            {
                _mode = mode;
                _includeSessionVariables = includeSessionVariables;
                NameColumnHeader = nameColumnHeader;
                DescriptionColumnHeader = descriptionColumnHeader;
            }

            public string DescriptionColumnHeader
            {
                get => _descriptionColumnHeader;
                set => _descriptionColumnHeader = value;
            }

            /// <summary>
            /// Loads on first read only; later reads return the same model even if the variable
            /// services have changed.
            /// </summary>
            public DataTableModel Variables
            {
                get
                {
                    if (_variables == null)
                    {
                        LoadVariables();
                    }

                    return _variables;
                }
            }

            public string NameColumnHeader
            {
                get => _nameColumnHeader;
                set => _nameColumnHeader = value;
            }

            /// <summary>
            /// Rows are added by position as name, description, Order, IsHeader, matching the
            /// columns made in LoadVariables. Each mode starts with a header row named from
            /// GetVariableModeDisplayName. Subclasses replace this method completely.
            /// </summary>
            protected virtual void InitVariables(DataTable variables)
            {
                variables.Rows.Add(GetVariableModeDisplayName(_mode), string.Empty, 0, true);

                // Adds every shared variable that supports this mode, written with the mode's name
                // formatting, but only when session variables are included.
                foreach (var variable in Kernel.VariableService.Variables)
                {
                    if (_includeSessionVariables && variable.IsSupportedMode(_mode))
                    {
                        variables.Rows.Add(variable.GetFormatedName(_mode), variable.Description, 0, false);
                    }
                }

                // Session mode also lists the default variables (when included) and, always, the
                // variables defined in the options.
                if (_mode == VariableMode.Session)
                {
                    if (_includeSessionVariables)
                    {
                        foreach (var variable in Kernel.VariableService.GetDefaultVariables())
                        {
                            variables.Rows.Add(variable.Key, variable.Value, 0, false);
                        }
                    }

                    foreach (var variable in OptionManager.Options.VariablesArray)
                    {
                        variables.Rows.Add(variable.Name, variable.Value, 0, false);
                    }
                }
                else if (_mode == VariableMode.Parent)
                {
                    foreach (var variable in Kernel.VariableService.GetParentVariables())
                    {
                        variables.Rows.Add(variable.Key, variable.Value, 0, false);
                    }
                }
                else if (_mode == VariableMode.CustomVariable)
                {
                    // Drops the mode header added at the top of this method; nothing else has been
                    // added yet in this mode, because the category is built with
                    // includeSessionVariables false.
                    variables.Rows.RemoveAt(0);

                    // A subgroup header is added only when that subgroup has at least one
                    // variable, so no empty heading is shown.
                    if (Kernel.DataSourceService.DataSourceSettings.DataSourceVariables.Length > 0)
                    {
                        variables.Rows.Add(UIResources.gbDataSource, string.Empty, 0, true);
                    }

                    foreach (var variable in Kernel.DataSourceService.DataSourceSettings.DataSourceVariables)
                    {
                        variables.Rows.Add(variable.Name, variable.Description, 0, false);
                    }

                    if (OptionManager.Options.VariablesArray.Length > 0)
                    {
                        variables.Rows.Add(UIResources.gbOptions, string.Empty, 1, true);
                    }

                    foreach (var variable in OptionManager.Options.VariablesArray)
                    {
                        variables.Rows.Add(variable.Name, variable.Value, 1, false);
                    }
                }
            }

            /// <summary>
            /// Adds a plain variable row with Order 0 that is not a header.
            /// </summary>
            private static void AppendSpecificVariable(DataTable variables, string name, string description)
            {
                variables.Rows.Add(name, description, 0, false);
            }

            #region Variables

            /// <summary>
            /// Parent and EntryParent share the parent label. Any mode not listed, Session and
            /// EntryVariable included, falls to the entry variables label.
            /// </summary>
            private string GetVariableModeDisplayName(VariableMode mode)
            {
                switch (mode)
                {
                    case VariableMode.Parent:
                        return UIResources.lblParentVariables;
                    case VariableMode.ComputerHardware:
                        return UIResources.lblComputerHardwareVariables;
                    case VariableMode.Site:
                        return UIResources.lblSiteVariables;
                    case VariableMode.Identity:
                        return UIResources.lblIdentityVariables;
                    case VariableMode.Company:
                        return UIResources.lblCompanyVariables;
                    case VariableMode.Domain:
                        return UIResources.lblDomainVariables;
                    case VariableMode.Customer:
                        return UIResources.lblCustomerVariables;
                    case VariableMode.DatabasePath:
                        return UIResources.lblDatabaseVariables;
                    case VariableMode.SoftwareList:
                        return UIResources.lblSoftwareVariables;
                    case VariableMode.EntryParent:
                        return UIResources.lblParentVariables;
                    default:
                        return UIResources.lblEntryVariables;
                }
            }

            /// <summary>
            /// Column order matters: InitVariables and the subclasses add rows positionally, and
            /// the delegate reads the IsHeader column by name.
            /// </summary>
            private void LoadVariables()
            {
                var variables = new DataTable();
                variables.Columns.Add(new DataColumn(Constants.NameColumn, typeof(string)));
                variables.Columns.Add(new DataColumn(Constants.DescriptionColumn, typeof(string)));
                variables.Columns.Add(new DataColumn("Order", typeof(int)));
                variables.Columns.Add(new DataColumn("IsHeader", typeof(bool)));

                InitVariables(variables);

                // Sorts by Order ascending, then headers before variables, then by name with an
                // ordinal compare. For example, with rows (0,header), (1,"B"), (1,"A") and
                // (1,header), the result is (0,header), (1,header), (1,"A"), (1,"B"). A header
                // therefore always leads its group, and each group is ordered by code point, not
                // by culture.
                variables.Rows.Sort((r1, r2) =>
                {
                    var result = (int)r1["Order"] - (int)r2["Order"];
                    // Subtracts the byte values of IsHeader in reverse order: r1 a header and r2
                    // not gives 0 - 1 = -1, which puts r1 first.
                    result = result != 0 ? result : Convert.ToByte((bool)r2["IsHeader"]) - Convert.ToByte((bool)r1["IsHeader"]);

                    return result == 0 ? string.CompareOrdinal((string)r1[Constants.NameColumn], (string)r2[Constants.NameColumn]) : result;
                });

                _variables = new DataTableModel(variables);
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// Native handle and coder constructors used by the runtime; they leave every Include flag
        /// false.
        /// </summary>
        public SelectVariablesViewController(nint handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public SelectVariablesViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the nib of the same name from the main bundle and copies the flags. The flags must
        /// be set before Categories is first read, because LoadCategories runs only once.
        /// </summary>
        public SelectVariablesViewController(SelectVariableParameter parameter) : base("SelectVariablesViewController", NSBundle.MainBundle)
        {
            IncludeSession = parameter.IncludeSession;
            IncludeParent = parameter.IncludeParent;
            IncludeSite = parameter.IncludeSite;
            IncludeComputer = parameter.IncludeComputer;
            IncludeIdentity = parameter.IncludeIdentity;
            IncludeCustomer = parameter.IncludeCustomer;
            IncludeDatabase = parameter.IncludeDatabase;
            IncludeCompany = parameter.IncludeCompany;
            IncludeDomain = parameter.IncludeDomain;
            IncludeSoftware = parameter.IncludeSoftware;
            IncludeCustom = parameter.IncludeCustom;
            IncludeEnvironment = parameter.IncludeEnvironment;
        }

        public SelectVariablesView View => (SelectVariablesView)base.View;

        /// <summary>
        /// Created in code rather than in the nib; the dialog host receives it through
        /// AdditionalDialogControls, and AwakeFromNib sets it up.
        /// </summary>
        private readonly NSButton btCopyToClipboard = new NSButton();

        /// <summary>
        /// Rebuilt on every read by concatenating each group's categories in enumeration order.
        /// Index i here matches the tag InitSlCategories gives the i-th item, because both walk the
        /// same unchanged dictionary.
        /// </summary>
        private SelectVariablesCategory[] FlatCategories
        {
            get
            {
                var result = new List<SelectVariablesCategory>();

                foreach (var category in Categories.Values)
                {
                    result.AddRange(category.Values);
                }
                return result.ToArray();
            }
        }

        /// <summary>
        /// Starts as an empty model, so the table delegate has a backing table to read before the
        /// first category is chosen.
        /// </summary>
        private DataTableModel _currentVariables = new DataTableModel();
        private bool _includeCompany;
        private bool _includeComputer;
        private bool _includeCustom;
        private bool _includeCustomer;
        private bool _includeDatabase;
        private bool _includeDomain;
        private bool _includeEnvironment;
        private bool _includeIdentity;
        private bool _includeParent;
        private bool _includeSession;
        private bool _includeSite;
        private bool _includeSoftware;
        private string _descriptionColumnHeader = string.Empty;
        private string _nameColumnHeader = string.Empty;

        private string _selectedVariable;

        [Outlet]
        private NSArrayController acVariables { get; set; }

        [Outlet]
        private HeaderView hvHeaderView { get; set; }

        [Outlet]
        private SourceListView slCategories { get; set; }

        [Outlet]
        private NSTableView tvVariables { get; set; }

        /// <summary>
        /// Disposes each outlet that is still set and nulls it, so a second call does nothing.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (acVariables != null)
            {
                acVariables.Dispose();
                acVariables = null;
            }

            if (slCategories != null)
            {
                slCategories.Dispose();
                slCategories = null;
            }

            if (tvVariables != null)
            {
                tvVariables.Dispose();
                tvVariables = null;
            }

            if (hvHeaderView != null)
            {
                hvHeaderView.Dispose();
                hvHeaderView = null;
            }
        }

        /// <summary>
        /// Gets or sets the displayed items in the list
        /// </summary>
        [Export("currentVariables")]
        public DataTableModel CurrentVariables
        {
            get => _currentVariables;
            // The will/did change pair raises key-value observing notifications for the exported
            // key, so views bound to currentVariables reload when the category switches.
            set
            {
                WillChangeValue("currentVariables");
                _currentVariables = value;
                DidChangeValue("currentVariables");
            }
        }

        /// <summary>
        /// Gets or sets the description column header
        /// </summary>
        [Export("descriptionColumnHeader")]
        public string DescriptionColumnHeader
        {
            get => _descriptionColumnHeader;
            // Notifies observers of descriptionColumnHeader, so a bound column title follows the
            // selected category.
            set
            {
                WillChangeValue("descriptionColumnHeader");
                _descriptionColumnHeader = value;
                DidChangeValue("descriptionColumnHeader");
            }
        }

        /// <summary>
        /// Gets or sets the name column header
        /// </summary>
        [Export("nameColumnHeader")]
        public string NameColumnHeader
        {
            get => _nameColumnHeader;
            // Notifies observers of nameColumnHeader, so a bound column title follows the selected
            // category.
            set
            {
                WillChangeValue("nameColumnHeader");
                _nameColumnHeader = value;
                DidChangeValue("nameColumnHeader");
            }
        }

        /// <summary>
        /// Gets the selected variable
        /// </summary>
        public string SelectedVariable
        {
            // Stays null until OnBeforeOKClick finds a current row.
            get => _selectedVariable;
            private set => _selectedVariable = value;
        }

        private bool IncludeSession
        {
            get => _includeSession;
            set => _includeSession = value;
        }

        private bool IncludeParent
        {
            get => _includeParent;
            set => _includeParent = value;
        }

        private bool IncludeIdentity
        {
            get => _includeIdentity;
            set => _includeIdentity = value;
        }

        private bool IncludeComputer
        {
            get => _includeComputer;
            set => _includeComputer = value;
        }

        private bool IncludeSite
        {
            get => _includeSite;
            set => _includeSite = value;
        }

        private bool IncludeCompany
        {
            get => _includeCompany;
            set => _includeCompany = value;
        }

        private bool IncludeCustomer
        {
            get => _includeCustomer;
            set => _includeCustomer = value;
        }

        private bool IncludeDatabase
        {
            get => _includeDatabase;
            set => _includeDatabase = value;
        }

        private bool IncludeDomain
        {
            get => _includeDomain;
            set => _includeDomain = value;
        }

        private bool IncludeSoftware
        {
            get => _includeSoftware;
            set => _includeSoftware = value;
        }
        private bool IncludeCustom
        {
            get => _includeCustom;
            set => _includeCustom = value;
        }

        private bool IncludeEnvironment
        {
            get => _includeEnvironment;
            set => _includeEnvironment = value;
        }

        /// <summary>
        /// Built once on first read; the Include flags are not consulted again after that.
        /// </summary>
        private Dictionary<string, Dictionary<string, SelectVariablesCategory>> Categories
        {
            get
            {
                if (_categories == null)
                {
                    LoadCategories();
                }

                return _categories;
            }
        }

        public override System.Collections.Generic.IEnumerable<NSControl> AdditionalDialogControls => new[] { btCopyToClipboard };

        private Dictionary<string, Dictionary<string, SelectVariablesCategory>> _categories;

        /// <summary>
        /// The copy button is configured before base.AwakeFromNib runs. Its data needs at least one
        /// Include flag set, so FlatCategories has an entry 0 for SelectedCategory(0).
        /// </summary>
        public override void AwakeFromNib()
        {
            btCopyToClipboard.Title = UIResources.butCopyToClipboard;
            btCopyToClipboard.BezelStyle = NSBezelStyle.Rounded;
            btCopyToClipboard.Bordered = true;
            btCopyToClipboard.Font = NSFont.SystemFontOfSize(13);
            btCopyToClipboard.SetButtonType(NSButtonType.MomentaryPushIn);
            btCopyToClipboard.Activated += bt_CopyToClipboard;

            base.AwakeFromNib();
            hvHeaderView.Image = ImageResources.RibbonVariableLarge;
            hvHeaderView.Title = UIResources.FrmSelectVariable_WizardTitle;
            // The delegate keeps a reference to this controller and reads CurrentVariables on
            // every table callback.
            tvVariables.Delegate = new TableViewDelegate(this);
            tvVariables.DoubleClick += _OnVariablesDoubleClick;
            InitSlCategories();

            slCategories.OnSelectionChanged += slCategories_OnSelectionChanged;
            // Loads the first category's rows directly, without waiting for a selection event.
            SelectedCategory(0);

            // Select the first category
            slCategories.SelectRow(1, false);
        }

        /// <summary>
        /// Copies only the name column of the current row and then closes the host. Nothing happens
        /// when no row is selected or no host is attached. This handler does not set
        /// SelectedVariable itself.
        /// </summary>
        void bt_CopyToClipboard(object sender, EventArgs e)
        {
            var dataRow = CurrentVariables.CurrentRow;
            if (dataRow != null)
            {
                if (DialogHost != null)
                {
                    var result = Kernel.ClipboardService.SetText(dataRow[Constants.NameColumn].ToString());
                    DialogHost.Close();
                }
            }
        }

        /// <summary>
        /// Unsubscribes from the source list before base disposal, so the list no longer holds this
        /// controller through the handler.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            slCategories.OnSelectionChanged -= slCategories_OnSelectionChanged;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tag is the flat index assigned in InitSlCategories, unboxed back to int to index
        /// FlatCategories.
        /// </summary>
        private void slCategories_OnSelectionChanged(StandardListItem item)
        {
            if (item != null)
            {
                SelectedCategory((int)item.Tag);
            }
        }

        /// <summary>
        /// itemIndex keeps counting across groups, so tags stay unique and line up with
        /// FlatCategories. For example, General with Session and Parent followed by Folder with
        /// Database gives tags 0, 1 and 2 and a FlatCategories of [Session, Parent, Database].
        /// </summary>
        private void InitSlCategories()
        {
            var itemIndex = 0;

            var headers = new List<HeaderListItem>();
            foreach (var category in Categories)
            {
                var items = new List<StandardListItem>();
                foreach (var value in category.Value.Keys)
                {
                    items.Add(new StandardListItem(value, null) { Tag = itemIndex++ });
                }

                if (items.Count > 0)
                {
                    headers.Add(new HeaderListItem(category.Key, items.ToArray()));
                }
            }

            // The source list gets items only when at least one group exists.
            if (headers.Count > 0)
            {
                slCategories.LoadItems(headers.ToArray());
            }
        }

        /// <summary>
        /// Loads the categories
        /// </summary>
        private void LoadCategories()
        {
            // Groups are added in the order General, Environment, Folder, and a group is added
            // only if it holds at least one category. That order fixes the source list layout and
            // the tag numbering. Dictionary.Add throws if two keys are equal, so the resource
            // strings used as keys must differ within each dictionary.
            _categories = new Dictionary<string, Dictionary<string, SelectVariablesCategory>>();

            var general = new Dictionary<string, SelectVariablesCategory>();

            if (_includeSession)
            {
                // Session and most folder categories pass _includeSession as
                // includeSessionVariables, so with IncludeSession off those categories show only
                // their mode header.
                general.Add(UIResources.gbSessionVariables,
                    new SelectVariablesCategory(VariableMode.Session, _includeSession, UIResources.gbVariables,
                        UIResources.gbDescription));
            }

            if (_includeParent)
            {
                general.Add(UIResources.gbParentVariables,
                    new SelectVariablesCategory(VariableMode.Parent, _includeSession, UIResources.gbVariables,
                        UIResources.gbDescription));
            }

            if (_includeCustom)
            {
                // Custom variables are built with includeSessionVariables false. That keeps the
                // generic variable list out of the rows before InitVariables removes row 0, which
                // must be the mode header.
                general.Add(UIResources.gbCustomVariables,
                    new SelectVariablesCategory(VariableMode.CustomVariable, false, UIResources.gbVariables,
                        UIResources.gbDescription));
            }


            if (general.Count > 0)
            {
                _categories.Add(UIResources.gbGeneral, general);
            }




            var environmentCategories = new Dictionary<string, SelectVariablesCategory>();

            // The Windows and Unix lists come from subclasses that replace InitVariables, so the
            // mode and flag they pass to the base class do not affect their rows.
            if (_includeEnvironment)
            {
                environmentCategories.Add(
                    UIResources.gbWindows,
                    new WindowsEnvironmentCategory());
                environmentCategories.Add(
                    UIResources.gbUnix,
                    new UnixEnvironmentCategory());
            }

            if (environmentCategories.Count > 0)
            {
                _categories.Add(UIResources.lblEnvironmentVariables, environmentCategories);
            }



            var folder = new Dictionary<string, SelectVariablesCategory>();

            if (_includeDatabase)
            {
                folder.Add(UIResources.gbDatabaseVariables,
                    new SelectVariablesCategory(
                        VariableMode.DatabasePath, _includeSession, UIResources.gbVariables, UIResources.gbDescription));
            }

            if (_includeDomain)
            {
                folder.Add(UIResources.gbDomainVariables,
                    new SelectVariablesCategory(
                        VariableMode.Domain, _includeSession, UIResources.gbVariables, UIResources.gbDescription));
            }

            if (_includeSoftware)
            {
                folder.Add(UIResources.gbSoftwareVariables,
                    new SelectVariablesCategory(
                        VariableMode.SoftwareList, _includeSession, UIResources.gbVariables, UIResources.gbDescription));
            }

            if (_includeCompany)
            {
                folder.Add(UIResources.gbCompanyVariables,
                    new SelectVariablesCategory(VariableMode.Company, _includeSession, UIResources.gbVariables, UIResources.gbDescription));
            }

            if (_includeSite)
            {
                folder.Add(UIResources.gbSiteVariables,
                    new SelectVariablesCategory(VariableMode.Site, _includeSession, UIResources.gbVariables, UIResources.gbDescription));
            }

            if (_includeComputer)
            {
                folder.Add(UIResources.gbComputerVariables,
                    new SelectVariablesCategory(VariableMode.ComputerHardware, _includeSession, UIResources.gbVariables, UIResources.gbDescription));
            }

            if (_includeIdentity)
            {
                folder.Add(UIResources.gbIdentityVariables,
                    new SelectVariablesCategory(VariableMode.Identity, _includeSession, UIResources.gbVariables, UIResources.gbDescription));
            }

            if (_includeCustomer)
            {
                folder.Add(UIResources.gbCustomerVariables,
                    new SelectVariablesCategory(VariableMode.Customer, _includeSession, UIResources.gbVariables, UIResources.gbDescription));
            }

            if (folder.Count > 0)
            {
                _categories.Add(UIResources.gbFolder, folder);
            }
        }

        /// <summary>
        /// Assumes tag is a valid index into FlatCategories. Each category keeps its own cached
        /// model, so the selection is cleared here; otherwise a row chosen during an earlier visit
        /// would be current again.
        /// </summary>
        private void SelectedCategory(int tag)
        {
            var category = FlatCategories[tag];
            CurrentVariables = category.Variables;
            CurrentVariables.SelectionIndexes = new NSIndexSet();
            NameColumnHeader = category.NameColumnHeader;
            DescriptionColumnHeader = category.DescriptionColumnHeader;
        }

        /// <summary>
        /// A double-click on a variable row acts like pressing OK. Clicks outside any row give
        /// ClickedRow -1, and header rows are ignored.
        /// </summary>
        private void _OnVariablesDoubleClick(object sender, EventArgs e)
        {
            if (DialogHost != null)
            {
                if (tvVariables.ClickedRow != -1)
                {
                    if (!Convert.ToBoolean(CurrentVariables.BackingTable.Rows[(int)tvVariables.ClickedRow]["IsHeader"]))
                    {
                        DialogHost.OKButton.PerformClick(this);
                    }
                }
            }
        }

        /// <summary>
        /// A veto from the base class stops here. Otherwise the result is true even with no row
        /// selected, in which case SelectedVariable keeps its previous value.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            if (!base.OnBeforeOKClick())
            {
                return false;
            }

            var currentRow = CurrentVariables.CurrentRow;
            if (currentRow != null)
            {
                // Reads the name by the literal column key "colName".
                SelectedVariable = currentRow["colName"].ToString();
            }

            return true;
        }

        /// <summary>
        /// Lists the Windows environment variables under a single header, with an Example column
        /// instead of a description.
        /// </summary>
        private class WindowsEnvironmentCategory : SelectVariablesCategory
        {
            public WindowsEnvironmentCategory() : base(VariableMode.EntryVariable, false, UIResources.gbVariables, UIResources.gbExample)
            {

            }

            /// <summary>
            /// All rows use Order 0, so the sort keeps the header first and orders the names
            /// ordinally.
            /// </summary>
            protected override void InitVariables(DataTable variables)
            {
                variables.Rows.Add(UIResources.gbWindows, string.Empty, 0, true);

                // Declare all Windows environment variables
                foreach (var variable in Kernel.VariableService.EnvironmentVariables)
                {
                    variables.Rows.Add(variable.Name, variable.Example, 0, false);
                }
            }
        }

        /// <summary>
        /// Lists the Unix environment variables under a single header, with a Value column.
        /// </summary>
        private class UnixEnvironmentCategory : SelectVariablesCategory
        {
            public UnixEnvironmentCategory() : base(VariableMode.EntryVariable, false, UIResources.gbVariables, UIResources.gbValue)
            {

            }

            /// <summary>
            /// Like the Windows list: one Order 0 header, then name and value rows sorted by name.
            /// </summary>
            protected override void InitVariables(DataTable variables)
            {
                variables.Rows.Add(UIResources.gbUnix, string.Empty, 0, true);

                // Declare all Unix environment variables
                foreach (var variable in VariableManager.UnixEnvironmentVariables)
                {
                    variables.Rows.Add(variable.Name, variable.Value, 0, false);
                }
            }
        }
    }
}
