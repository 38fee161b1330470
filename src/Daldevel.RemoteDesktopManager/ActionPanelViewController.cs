/*
 * Shows a panel of menu-item actions and tracks which ones are visible and where separators fall.
 * Add starts observing each item's "hidden" key, stores an ActionModel in ActionsModel and files
 * it into a separator group. Every visibility change rebuilds ContentModel from the visible items,
 * and HasActions follows from that. Bindings read both through key-value coding. Each group moves
 * its single bottom separator to its last visible member. ActionsModel is created in Initialize,
 * and Add, Clear and UpdateHasActions all use it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client;
using Foundation;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
    [Register("ActionPanelViewController")]
    public class ActionPanelViewController : BaseViewController
    {
        const string ActionsModelKey = "actionsModel";

        /// <summary>
        /// Clear runs first so that observers are removed and models are released while the handler
        /// is still alive.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Clear();
            observingHandler.Dispose();
            base.Dispose(disposing);
        }

        #region Constructor
        public ActionPanelViewController(IntPtr handle) : base(handle)
        {

        }

        [Export("initWithCoder:")]
        public ActionPanelViewController(NSCoder coder) : base(coder)
        {
        }

        public ActionPanelViewController() : base("ActionPanelViewController", NSBundle.MainBundle)
        {
        }
        #endregion

        [Action("actionButton_Click:")]
        void ActionButton_Click(NSObject sender)
        {
            // The button cell's represented object is the collection view item, and that item's
            // represented object is the ActionModel bound to the button.
            var item = (((sender as NSButton).Cell as NSButtonCell).RepresentedObject as NSCollectionViewItem).RepresentedObject as ActionModel;
            // Forwards the click to the menu item's own target and action, passing the item as the
            // argument with zero delay, so it behaves like choosing the menu item.
            item.Item.Target.PerformSelector(item.Item.Action, item.Item, 0d);
        }

        void ReleaseDesignerOutlets()
        {
        }

        [Export("hasActions")]
        public bool HasActions
        {
            get => hasActions;
            set 
			{
				// The will/did change pair lets bound views see the new value through key-value
				// observing.
				WillChangeValue("hasActions");
				hasActions = value;
				DidChangeValue("hasActions");
			}
        }

        public new ActionPanelView View => (ActionPanelView)base.View;

        readonly ObservingHandler observingHandler = new ObservingHandler();

        BaseArrayModel actionsModel;

        BaseArrayModel ActionsModel
        {
            get => actionsModel;
            set => actionsModel = value;
        }

        /// <summary>
        /// Exported under "actionsModel", so bindings for that key get only the visible actions and
        /// not the full ActionsModel.
        /// </summary>
        [Export(ActionsModelKey)]
        ActionModel[] ContentModel
        {
            get
            {
                // Created lazily so that readers such as UpdateHasActions never see null.
                if (contentModel == null)
                {
                    contentModel = new ActionModel[] { };
                }
                return contentModel;
            }
            set
            {
				WillChangeValue(ActionsModelKey);
				contentModel = value;
                DidChangeValue(ActionsModelKey);
            }
        }

        bool hasActions;
        ActionModel[] contentModel;

        List<ActionSeparatorModel> separators = new List<ActionSeparatorModel>();

        public void Add(IToolStripMenuItem action, bool bottomSeparatorHidden = true)
        {
            var item = action as ToolStripMenuItem;
            // The panel-level observer only refreshes ContentModel and HasActions; separator
            // placement is handled by the group's own observer.
            observingHandler.StartObserving(item, "hidden", NSKeyValueObservingOptions.New, NSMenuItem_VisibilityChanged);

            var model = new ActionModel(item, bottomSeparatorHidden);
            ActionsModel.InsertObject(model);

            UpdateHasActions();

            // Items are appended to the last group. An item with a visible bottom separator closes
            // its group. Example: Add(a), Add(b, false), Add(c) gives groups [a, b] and [c].
            if (separators.Count == 0)
            {
                separators.Add(new ActionSeparatorModel());
            }

            separators[separators.Count - 1].Add(model);
            if (!bottomSeparatorHidden)
            {
                separators.Add(new ActionSeparatorModel());
            }
        }

        void NSMenuItem_VisibilityChanged(string keyPath, NSObject ofObject, NSDictionary change)
        {
            UpdateHasActions();
        }

        public void Clear()
        {
            observingHandler.Clear();
            ActionsModel.RemoveAllObjects();
            // ContentModel and HasActions are reset directly, because RemoveAllObjects does not go
            // through UpdateHasActions.
            ContentModel = new ActionModel[] { };
            HasActions = false;
        }

        protected override void Initialize()
        {
            ActionsModel = new SimpleArrayModel();
        }

        void UpdateHasActions()
        {
            // Example: with three items of which the second is not visible, ContentModel holds
            // items one and three and HasActions becomes true.
            ContentModel = ActionsModel.ContentArray.ToManagedArray<ActionModel>()
                .Where(x => x.Item.Visible).ToArray();

            HasActions = ContentModel.Length > 0;
        }

        class ActionModel : NSObject
        {
            public ActionModel(ToolStripMenuItem item, bool bottomSeparatorHidden)
            {
                Item = item;
                BottomSeparatorHidden = bottomSeparatorHidden;
            }

            [Export("bottomSeparatorHidden")]
            public bool BottomSeparatorHidden
            {
                get => bottomSeparatorHidden;
                set
                {
                    WillChangeValue("bottomSeparatorHidden");
                    bottomSeparatorHidden = value;
                    DidChangeValue("bottomSeparatorHidden");
                }
            }

            [Export("item")]
            public ToolStripMenuItem Item
            {
                get;
                private set;
            }

            bool bottomSeparatorHidden;
        }

        /// <summary>
        /// A run of actions that shares one bottom separator, keeping it under the last visible
        /// member.
        /// </summary>
        class ActionSeparatorModel : NSObject
        {
            List<ActionModel> models = new List<ActionModel>();
            readonly ObservingHandler observingHandler = new ObservingHandler();

            public ActionSeparatorModel()
            {
            }

            public void Add(ActionModel model)
            {
                if (null != model)
                {
                    models.Add(model);
                    observingHandler.StartObserving(model.Item, "hidden", NSKeyValueObservingOptions.New, Item_VisibilityChanged);
                }
            }

            protected override void Dispose(bool disposing)
            {
                observingHandler.Dispose();
                base.Dispose(disposing);
            }

            void Item_VisibilityChanged(string keyPath, NSObject ofObject, NSDictionary change)
            {
                // Walks the group from last to first. Example: for a, b, c with c hidden, c gets
                // true, b is the first visible item and gets false, and a gets true.
                var items = Enumerable.Reverse(models.ToArray());
                var hasVisibleItem = false;
                foreach (var model in items)
                {
                    if (model.Item.Hidden == false)
                    {
                        if (hasVisibleItem == false)
                        {
                            model.BottomSeparatorHidden = false;
                            hasVisibleItem = true;
                            continue;
                        }
                    }

                    model.BottomSeparatorHidden = true;
                }
            }
        }
    }
}
