/*
 * Lets the user pick one OnePassword account from the given vaults in an outline list. The vaults
 * are loaded into a tree view model by a deferred initializeTree call once the nib wakes. The
 * outline shows that model's tree through the treeItems key, and setting filter re-filters the
 * model. Selection in the tree controller enables the dialog's OK button, first through a not-nil
 * binding and then through an observer that requires an account.
 */
using System;
using Foundation;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using static Daldevel.RemoteDesktopManager.Kernel;
using Client;
using Daldevel.RemoteDesktopManager.Services;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectOnePasswordWebEntryView")]
	public class SelectOnePasswordWebEntryView : BaseView
	{
		public SelectOnePasswordWebEntryView(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public SelectOnePasswordWebEntryView(NSCoder coder) : base(coder) { }
	}



	[Register("SelectOnePasswordWebEntryViewController")]
	public class SelectOnePasswordWebEntryViewController : BaseViewController
	{
		private Core.Graphics.ImageList _imageList;
		private readonly OnePassword.Vault[] vaults;

		public SelectOnePasswordWebEntryViewController(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public SelectOnePasswordWebEntryViewController(NSCoder coder) : base(coder) { }
		public SelectOnePasswordWebEntryViewController(OnePassword.Vault[] vaults) : base("SelectOnePasswordWebEntryView", NSBundle.MainBundle)
		{
			this.vaults = vaults;
		}


		/// <summary>
		/// The model holds the filter text and the tree that treeItems exposes.
		/// </summary>
		private readonly OnePasswordWebTreeViewModel c_treeViewModel = new OnePasswordWebTreeViewModel();
		private readonly ITreeList c_treeItems = new TreeList();

		[Outlet]
		private HeaderView hvHeaderView { get; set; }

		[Outlet]
		private NSOutlineView ovCredentialList { get; set; }

		[Outlet]
		private NSTreeController tcCredentialList { get; set; }

		[Export("filter")]
		public string Filter
		{
			get { return this.c_treeViewModel.Filter; }
			set
			{
				this.WillChangeValue("filter");
				// The filter is stored before FilterEntries runs, so the entries are filtered by
				// the new text. The outline is then fully expanded again.
				this.c_treeViewModel.Filter = value;
				this.c_treeViewModel.FilterEntries();
				this.ovCredentialList.ExpandAll();
				this.DidChangeValue("filter");
			}
		}

		public new SelectOnePasswordWebEntryView View { get { return base.View as SelectOnePasswordWebEntryView; } }

		public ImageList ImageList
		{
			get
			{
				// Created on first read: index 0 holds the group image and index 1 the default
				// credential image.
				if (_imageList == null)
				{
					_imageList = new ImageList();

					// group image
					_imageList.Images.Add(Properties.Resources.GroupSmall, null);

					// icon image
					_imageList.Images.Add(Managers.ImageResources.CredentialDefaultSmall, null);
				}

				return _imageList;
			}
		}

		[Export("keyPathsForValuesAffectingTreeItems")]
		public static NSSet GetKeyValuePathsForValuesAffectingTreeItems()
		{
			return new NSSet(new string[] { "filter" });
		}


		[Export("initializeTree")]
		private void InitializeTree()
		{
			this.c_treeItems.Clear();
         
			// With null vaults, the tree is left unloaded.
			if (vaults != null)
			{
				this.c_treeViewModel.LoadOnePasswordEntry(vaults);
			}

			this.ovCredentialList.ExpandAll();
		}

		public OnePassword.Account SelectedAccount
		{
			get
			{
				// Null when nothing is selected, or when the first selected node's Tag is not an
				// Account.
				if (this.tcCredentialList.SelectedObjects.Length == 0) return null;
				return (this.tcCredentialList.SelectedObjects[0] as ITreeListNode)?.Tag as OnePassword.Account;
			}
		}

		[Export("treeItems")]
		public TreeList TreeItems
		{
			get
			{
				return this.c_treeViewModel.TreeView as TreeList;
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			this.hvHeaderView.Image = Managers.ImageResources.CredentialOnePasswordLarge;
			this.hvHeaderView.Title = BusinessResources.CredentialResolverConnectionType_OnePassword;
         
			// The delegate takes the model's image list, not this controller's ImageList property.
			this.ovCredentialList.Delegate = new ReadOnlyOutlineViewDelegate( this.c_treeViewModel.ImageList );

			// A zero delay still defers initializeTree to a later pass of the run loop instead of
			// running it inline.
			this.PerformSelector(new ObjCRuntime.Selector("initializeTree"), null, 0);

          
			// Without a dialog host no OK button is wired. With one, the binding enables the
			// button whenever the selection is not nil.
			if(this.DialogHost != null)
				this.DialogHost.OKButton.Bind(new NSString("Enabled"), this.tcCredentialList, "selection", NSDictionary.FromObjectAndKey(AppkitConstants.NSIsNotNilTransformerName, AppkitConstants.NSValueTransformerNameBindingOption));
			// The observer below narrows that rule to selections that resolve to an account.
			this.tcCredentialList.AddObserver(this, "selection".ToNSString(), NSKeyValueObservingOptions.New, IntPtr.Zero);
		}
		public override void ObserveValue(NSString keyPath, NSObject observedObject, NSDictionary change, IntPtr context)
		{
			if (keyPath == "selection".ToNSString())
			{
				if (observedObject == this.tcCredentialList)
				{
					if(this.DialogHost != null)
						this.DialogHost.OKButton.Enabled = this.SelectedAccount != null;
					return;
				}
			}

			base.ObserveValue(keyPath, observedObject, change, context);
		}

		private void ReleaseDesignerOutlets()
		{
			if (ovCredentialList != null)
			{
				ovCredentialList.Dispose();
				ovCredentialList = null;
			}

			if (tcCredentialList != null)
			{
				tcCredentialList.Dispose();
				tcCredentialList = null;
			}

			if (hvHeaderView != null)
			{
				hvHeaderView.Dispose();
				hvHeaderView = null;
			}
		}

		/// <summary>
		/// Builds each outline cell from the outlineTextCell prototype. The cell's text is bound to
		/// the node's Name, and its image to the node's ImageIndex through a transformer over the
		/// given image list.
		/// </summary>
		private class ReadOnlyOutlineViewDelegate : NSOutlineViewDelegate
		{
			private readonly ImageListIndexToImageTransformer _imageToImageListIndexTransformer;

			public ReadOnlyOutlineViewDelegate( ImageList imageList )
			{
				this._imageToImageListIndexTransformer = new ImageListIndexToImageTransformer( imageList );
			}

			public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
			{
				NSTableCellView view = (NSTableCellView)outlineView.MakeView("outlineTextCell", this);
				view.TextField.Bind(new NSString("value"), item, "Name", ObjectHelper.NSDictionaryEmpty);
				// The transformer maps the node's ImageIndex to the image at that position in the
				// list passed to the constructor.
				view.ImageView.Bind(new NSString("value"), item, "ImageIndex", NSDictionary.FromObjectAndKey(_imageToImageListIndexTransformer, AppkitConstants.NSValueTransformerBindingOption));
				return view;
			}
		}
	}
}
