/*
 * Lets the user switch individual ProfilerLevel flags on and off through a list bound to an array
 * controller. AwakeFromNib sets the header title, sorts the list by translated name and adds one
 * wrapper object per enum value. Each wrapper reads and writes its own bits in the controller's
 * ProfilerLevel property. That property therefore serves as both the starting state shown in the
 * list and the combined result of the user's choices.
 */
using AppKit;
using Client;
using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    public partial class ProfilerLevelViewController : BaseViewController
    {
        public ProfilerLevelViewController (IntPtr handle) : base (handle)
        {
        }

        [Export("initWithCoder:")]
        public ProfilerLevelViewController(NSCoder coder) : base (coder)
        {
        }

        public ProfilerLevelViewController() : base("ProfilerLevelView", NSBundle.MainBundle)
        {
        }

        #region Properties

        public ProfilerLevel ProfilerLevel { get; set; }

        public new ProfilerLevelView View => (ProfilerLevelView)base.View;


        #endregion

        #region Methods

        #region Public

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            this.hvHeaderView.Title = UIResources.FrmDebugLevel_WizardTitle;

            // Sorts ascending on each wrapper's exported name key, so the order follows the
            // translated text and the current locale rather than the enum values.
            this.acProfilerLevels.SortDescriptors = new NSObject[] { new NSSortDescriptor("name", true, new ObjCRuntime.Selector("localizedCompare:")), };

            // Enum.GetValues yields every declared member, including any zero or combined member,
            // and each one becomes its own wrapper.
            var profilerLevels = ((ProfilerLevel[])Enum.GetValues(typeof (ProfilerLevel))).ToList().Select(this.Translate);
            this.acProfilerLevels.AddObjects(NSArray.FromNSObjects(profilerLevels.ToArray()));
        }

        #endregion

        #region Private

        private TranslatorEnumDrapper Translate(ProfilerLevel level)
        {
            return new TranslatorEnumDrapper(LocalizationManager.TranslateEnum(level), level, this);
        }

        #endregion

        #endregion

        #region Nested Types

        private class TranslatorEnumDrapper : NSObject
        {
            /// <summary>
            /// The owner reference lets every wrapper read and update the same ProfilerLevel value
            /// on the controller.
            /// </summary>
            private readonly ProfilerLevelViewController owner;
            private readonly ProfilerLevel level;
            private string name;

            public TranslatorEnumDrapper(string name, ProfilerLevel level, ProfilerLevelViewController owner)
            {
                this.name = name;
                this.level = level;
                this.owner = owner;
            }

            [Export("activated")]
            public bool Activated
            {
                // True only when all bits of Level are set. With ProfilerLevel at 6 (110) and
                // Level 4, 6 & 4 is 4, so it is active; with Level 1, 6 & 1 is 0, so it is not. A
                // zero Level always reads as active.
                get { return (this.owner.ProfilerLevel & this.Level) == this.Level; }
                set
                {
                    WillChangeValue("activated");
                    if (value)
                    {
                        // OR adds this member's bits and AND with the complement removes them,
                        // leaving the other flags as they were; only this wrapper's activated key
                        // is announced.
                        this.owner.ProfilerLevel = this.owner.ProfilerLevel | this.Level;
                    }
                    else
                    {
                        this.owner.ProfilerLevel = this.owner.ProfilerLevel & ~this.Level;
                    }
                    DidChangeValue("activated");
                }
            }

            [Export("name")]
            public string Name
            {
                get { return this.name; }
                set
                {
                    WillChangeValue("name");
                    this.name = value;
                    DidChangeValue("name");
                }
            }

            public ProfilerLevel Level => this.level;
        }

        #endregion
    }

}
