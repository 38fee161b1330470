/*
 * Lets the user tick several users from a list taken from the user service and reports the Guids
 * of the ticked ones. The list is built on the first read of UserNames and cached in _userNames.
 * The constructor that takes Guids pre-ticks the matching entries, and Selected reads back
 * whatever is checked at that moment. Each entry is an NSObject whose exported members are
 * reachable through key-value coding, so the view can read and toggle them.
 */
using AppKit;
using Client;
using Foundation;
using static Daldevel.RemoteDesktopManager.Kernel;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// View controller that permit to choose multiple options
    /// </summary>
    [Register("MultiSelectUsersViewController")]
    public class MultiSelectUsersViewController : BaseViewController
    {
        #region Field

        /// <summary>
        /// Stays null until UserNames is first read, then holds the same array for the life of the
        /// controller.
        /// </summary>
        private MultiSelectChoice[] _userNames;

        /// <summary>
        /// One row of the list: the display key, the user's Guid and whether it is ticked.
        /// </summary>
        private class MultiSelectChoice : NSObject
        {
            private bool _checked;
            private string _key;
            private Guid _value;

            public MultiSelectChoice(string key, Guid value)
            {
                this.Key = key;
                this.Value = value;
            }

            public MultiSelectChoice(string key, Guid value, bool @checked)
            {
                this.Key = key;
                this.Value = value;
                this._checked = @checked;
            }

            [Export("isChecked")]
            public bool IsChecked
            {
                get
                {
                    return (this._checked);
                }
                set
                {
                    // The Will/Did pair around the write lets key-value observers of isChecked see
                    // the change.
                    this.WillChangeValue("isChecked");
                    this._checked = value;
                    this.DidChangeValue("isChecked");
                }
            }

            [Export("key")]
            public string Key
            {
                get { return (this._key); }
                private set { _key = value; }
            }

            /// <summary>
            /// Not exported, so only managed code reads the Guid; key-value coding sees only key
            /// and isChecked.
            /// </summary>
            public Guid Value
            {
                get { return (this._value); }
                private set { _value = value; }
            }
        }

        #endregion

        #region property

        [Export("userNames")]
        private MultiSelectChoice[] UserNames
        {
            get
            {
                if (_userNames == null)
                {
                    // Entries are sorted by Key in ascending order and start unticked, so keys
                    // "b","a" become rows "a","b".
                    var datas =
                        Kernel.UserService.GetUserNamesForComboBox()
                                           .OrderBy(df => df.Key)
                                           .Select(df => new MultiSelectChoice(df.Key, df.Value))
                                           .ToArray();
                    _userNames = datas;
                }
                return (_userNames);
            }
        }

        public new MultiSelectUsersView View
        {
            get { return (MultiSelectUsersView)base.View; }
        }

        /// <summary>
        /// Selected items
        /// </summary>
        public Guid[] Selected
        {
            get
            {
                // Follows the sorted row order and yields an empty array when nothing is ticked.
                return (from v in this.UserNames.Where(df => df.IsChecked) select v.Value).ToArray();
            }
        }

        #endregion

        #region Constructor

        // Called when created from unmanaged code
        public MultiSelectUsersViewController(IntPtr handle) : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public MultiSelectUsersViewController(NSCoder coder) : base(coder)
        {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="T:MultiSelectUsersViewController"/> class.
		/// </summary>
		/// <param name="selected">Selected.</param>
		public MultiSelectUsersViewController(System.Collections.Generic.IEnumerable<Guid> selected) : base("MultiSelectUsersViewController", NSBundle.MainBundle)
        {
            this.PopulateSelected(selected);
        }

        #endregion

        #region Method

        /// <summary>
        /// Will preselect the items
        /// </summary>
        /// <param name="selected"></param>
        private void PopulateSelected(IEnumerable<Guid> selected)
        {
            // A null input leaves every row unticked.
            if (selected == null)
                return;
            // Guids with no matching row are ignored, and a Guid listed twice ticks its row only
            // once.
            foreach (var t in this.UserNames.Where(df => selected.Contains(df.Value)).ToArray())
            {
                t.IsChecked = true;
            }
        }

        #endregion

    }
}
