/*
 * Exposes the native Objective-C class MMTabBarView to managed code as an NSView subclass. Each
 * method and property becomes exactly one Objective-C message. The selector handle is cached once
 * in a static field, and arguments are passed as handles, ints, floats or bools. Replies come back
 * wrapped with Runtime.GetNSObject or cast to an enum. The IsDirectBinding flag, set by every
 * constructor, decides per call whether the message goes to this object's Handle or through
 * SuperHandle to the native superclass implementation. No setting is stored in managed fields, so
 * every read asks the native object again.
 */
using System;
using System.ComponentModel;
using ObjCRuntime;
using Foundation;
using AppKit;
using CoreGraphics;
using API;

namespace Daldevel.MMTabBar {
	/// <summary>
	/// The true argument binds this type to the existing native class of the same name instead of
	/// registering a new one; the name must match the one looked up for class_ptr.
	/// </summary>
	[Register ("MMTabBarView", true)]
	public class MMTabBarView : NSView {
		/// <summary>
		/// Returning the native class handle lets the base NSObject machinery allocate and identify
		/// instances as MMTabBarView rather than as a plain NSView.
		/// </summary>
		public override IntPtr ClassHandle { get { return class_ptr; } }

		/// <summary>
		/// Passing NSObjectFlag.Empty to the base skips the base's own allocation and init. This
		/// constructor then sends init itself and adopts the returned handle through
		/// InitializeHandle.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public MMTabBarView ()
			: base (NSObjectFlag.Empty)
		{
			// True only when the runtime type of this object is declared in the same assembly as
			// Messaging. An instance of a subclass defined in any other assembly gets false.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;

			// A type from this assembly messages its own Handle directly; a subclass goes through
			// objc_msgSendSuper instead.
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				// Going through SuperHandle makes the native MMTabBarView init run rather than a
				// managed override exported under the same selector, so initialization cannot loop
				// back into the subclass.
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		/// <summary>
		/// Builds the view from an archive, for example when a nib is loaded. The coder must not be
		/// null, because coder.Handle is read before any message is sent.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("initWithCoder:")]
		[DesignatedInitializer]
		public MMTabBarView (NSCoder coder)
			: base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;

			if (IsDirectBinding) {
				// The coder's native handle is the single argument of initWithCoder:, and the
				// object the native side returns becomes this wrapper's handle.
				InitializeHandle (Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}

		/// <summary>
		/// Meant for subclasses that perform their own native initialization. Only the dispatch
		/// flag is set here, and obtaining a handle is left to the caller.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public MMTabBarView (NSObjectFlag t) : base (t) 
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		/// <summary>
		/// Wraps a native MMTabBarView that already exists, such as one the runtime hands back from
		/// a message reply. No init message is sent, so the native object keeps its current state.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public MMTabBarView (IntPtr handle) : base (handle) 
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		/// <summary>
		/// Selector handles are resolved once when the type is first used and are shared by all
		/// instances. A trailing colon in a selector name marks a message that takes one argument.
		/// Each property's getter and setter use separate selectors, for example tabView and
		/// setTabView:.
		/// </summary>
		static readonly IntPtr selAllowsBackgroundTabClosingHandle = Selector.GetHandle ("allowsBackgroundTabClosing");
		static readonly IntPtr selAllowsScrubbingHandle = Selector.GetHandle ("allowsScrubbing");
		static readonly IntPtr selAutomaticallyAnimatesHandle = Selector.GetHandle ("automaticallyAnimates");
		static readonly IntPtr selButtonMaxWidthHandle = Selector.GetHandle ("buttonMaxWidth");
		static readonly IntPtr selButtonMinWidthHandle = Selector.GetHandle ("buttonMinWidth");
		static readonly IntPtr selButtonOptimumWidthHandle = Selector.GetHandle ("buttonOptimumWidth");
		static readonly IntPtr selCanCloseOnlyTabHandle = Selector.GetHandle ("canCloseOnlyTab");
		static readonly IntPtr selDelegateHandle = Selector.GetHandle ("delegate");
		static readonly IntPtr selDisableTabCloseHandle = Selector.GetHandle ("disableTabClose");
		static readonly IntPtr selHasBoldSelectionHandle = Selector.GetHandle ("hasBoldSelection");
		static readonly IntPtr selHideForSingleTabHandle = Selector.GetHandle ("hideForSingleTab");
		static readonly IntPtr selLeftMarginHandle = Selector.GetHandle ("leftMargin");
		static readonly IntPtr selNumberOfTabViewItemsHandle = Selector.GetHandle ("numberOfTabViewItems");
		static readonly IntPtr selOnlyShowCloseOnHoverHandle = Selector.GetHandle ("onlyShowCloseOnHover");
		static readonly IntPtr selPartnerViewHandle = Selector.GetHandle ("partnerView");
		static readonly IntPtr selRemoveTabViewItem_Handle = Selector.GetHandle ("removeTabViewItem:");
		static readonly IntPtr selResizeTabsToFitTotalWidthHandle = Selector.GetHandle ("resizeTabsToFitTotalWidth");
		static readonly IntPtr selSelectTabViewItem_Handle = Selector.GetHandle ("selectTabViewItem:");
		static readonly IntPtr selSelectedAttachedButtonHandle = Selector.GetHandle ("selectedAttachedButton");
		static readonly IntPtr selSelectedTabViewItemHandle = Selector.GetHandle ("selectedTabViewItem");
		static readonly IntPtr selSetAllowsBackgroundTabClosing_Handle = Selector.GetHandle ("setAllowsBackgroundTabClosing:");
		static readonly IntPtr selSetAllowsScrubbing_Handle = Selector.GetHandle ("setAllowsScrubbing:");
		static readonly IntPtr selSetAutomaticallyAnimates_Handle = Selector.GetHandle ("setAutomaticallyAnimates:");
		static readonly IntPtr selSetButtonMaxWidth_Handle = Selector.GetHandle ("setButtonMaxWidth:");
		static readonly IntPtr selSetButtonMinWidth_Handle = Selector.GetHandle ("setButtonMinWidth:");
		static readonly IntPtr selSetButtonOptimumWidth_Handle = Selector.GetHandle ("setButtonOptimumWidth:");
		static readonly IntPtr selSetCanCloseOnlyTab_Handle = Selector.GetHandle ("setCanCloseOnlyTab:");
		static readonly IntPtr selSetDelegate_Handle = Selector.GetHandle ("setDelegate:");
		static readonly IntPtr selSetDisableTabClose_Handle = Selector.GetHandle ("setDisableTabClose:");
		static readonly IntPtr selSetHasBoldSelection_Handle = Selector.GetHandle ("setHasBoldSelection:");
		static readonly IntPtr selSetHideForSingleTab_Handle = Selector.GetHandle ("setHideForSingleTab:");
		static readonly IntPtr selSetOnlyShowCloseOnHover_Handle = Selector.GetHandle ("setOnlyShowCloseOnHover:");
		static readonly IntPtr selSetPartnerView_Handle = Selector.GetHandle ("setPartnerView:");
		static readonly IntPtr selSetResizeTabsToFitTotalWidth_Handle = Selector.GetHandle ("setResizeTabsToFitTotalWidth:");
		static readonly IntPtr selSetShowAddTabButton_Handle = Selector.GetHandle ("setShowAddTabButton:");
		static readonly IntPtr selSetSizeButtonsToFit_Handle = Selector.GetHandle ("setSizeButtonsToFit:");
		static readonly IntPtr selSetStyle_Handle = Selector.GetHandle ("setStyle:");
		static readonly IntPtr selSetStyleNamed_Handle = Selector.GetHandle ("setStyleNamed:");
		static readonly IntPtr selSetTabView_Handle = Selector.GetHandle ("setTabView:");
		static readonly IntPtr selSetTearOffStyle_Handle = Selector.GetHandle ("setTearOffStyle:");
		static readonly IntPtr selSetUseOverflowMenu_Handle = Selector.GetHandle ("setUseOverflowMenu:");
		static readonly IntPtr selShowAddTabButtonHandle = Selector.GetHandle ("showAddTabButton");
		static readonly IntPtr selSizeButtonsToFitHandle = Selector.GetHandle ("sizeButtonsToFit");
		static readonly IntPtr selStyleHandle = Selector.GetHandle ("style");
		static readonly IntPtr selTabViewHandle = Selector.GetHandle ("tabView");
		static readonly IntPtr selTearOffStyleHandle = Selector.GetHandle ("tearOffStyle");
		static readonly IntPtr selUseOverflowMenuHandle = Selector.GetHandle ("useOverflowMenu");
		/// <summary>
		/// The native class is looked up by name; ClassHandle returns this value for every
		/// instance.
		/// </summary>
		static readonly IntPtr class_ptr = Class.GetHandle ("MMTabBarView");

		/// <summary>
		/// The reply is read as an unsigned 32-bit value, so a count can never come back negative.
		/// </summary>
		[Export ("numberOfTabViewItems")]
		public virtual uint NumberOfTabViewItems ()
		{
			if (IsDirectBinding) {
				return Messaging.UInt32_objc_msgSend (this.Handle, selNumberOfTabViewItemsHandle);
			} else {
				return Messaging.UInt32_objc_msgSendSuper (this.SuperHandle, selNumberOfTabViewItemsHandle);
			}
		}

		[Export ("removeTabViewItem:")]
		public virtual void RemoveTabViewItem (NSTabViewItem anItem)
		{
			// A null item throws ArgumentNullException before anything reaches the native side;
			// otherwise only the item's handle is passed.
			if (anItem == null)
				throw new ArgumentNullException ("anItem");
			if (IsDirectBinding) {
				Messaging.void_objc_msgSend_IntPtr (this.Handle, selRemoveTabViewItem_Handle, anItem.Handle);
			} else {
				Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selRemoveTabViewItem_Handle, anItem.Handle);
			}
		}

		[Export ("selectTabViewItem:")]
		public virtual void SelectTabViewItem (NSTabViewItem anItem)
		{
			// Same null rule as RemoveTabViewItem. Selection changes are made on the native
			// object, so SelectedTabViewItem reflects them on its next call.
			if (anItem == null)
				throw new ArgumentNullException ("anItem");
			if (IsDirectBinding) {
				Messaging.void_objc_msgSend_IntPtr (this.Handle, selSelectTabViewItem_Handle, anItem.Handle);
			} else {
				Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSelectTabViewItem_Handle, anItem.Handle);
			}
		}

		[Export ("selectedAttachedButton")]
		public virtual NSButton SelectedAttachedButton ()
		{
			NSButton ret;
			if (IsDirectBinding) {
				// The native reply is wrapped as an NSButton; a nil reply comes back as null.
				ret = Runtime.GetNSObject<NSButton> (Messaging.IntPtr_objc_msgSend (this.Handle, selSelectedAttachedButtonHandle));
			} else {
				ret = Runtime.GetNSObject<NSButton> (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selSelectedAttachedButtonHandle));
			}
			return ret;
		}

		[Export ("selectedTabViewItem")]
		public virtual NSTabViewItem SelectedTabViewItem ()
		{
			NSTabViewItem ret;
			if (IsDirectBinding) {
				// The reply is wrapped as an NSTabViewItem, so a caller can compare it with items
				// passed to SelectTabViewItem or RemoveTabViewItem.
				ret = Runtime.GetNSObject<NSTabViewItem> (Messaging.IntPtr_objc_msgSend (this.Handle, selSelectedTabViewItemHandle));
			} else {
				ret = Runtime.GetNSObject<NSTabViewItem> (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selSelectedTabViewItemHandle));
			}
			return ret;
		}

		/// <summary>
		/// Sends setStyleNamed:, which picks a style by its name. The Style property setter sends
		/// setStyle: with a style object instead; the two are separate native entry points that
		/// share one managed name.
		/// </summary>
		[Export ("setStyleNamed:")]
		public virtual void SetStyle (NSString name)
		{
			if (name == null)
				throw new ArgumentNullException ("name");
			if (IsDirectBinding) {
				Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetStyleNamed_Handle, name.Handle);
			} else {
				Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetStyleNamed_Handle, name.Handle);
			}
		}

		/// <summary>
		/// Like the other bool properties below, the getter and setter each send exactly one
		/// message and keep no managed copy of the value.
		/// </summary>
		public virtual bool AllowsBackgroundTabClosing {
			[Export ("allowsBackgroundTabClosing")]
			get {
				if (IsDirectBinding) {
					return Messaging.bool_objc_msgSend (this.Handle, selAllowsBackgroundTabClosingHandle);
				} else {
					return Messaging.bool_objc_msgSendSuper (this.SuperHandle, selAllowsBackgroundTabClosingHandle);
				}
			}
			[Export ("setAllowsBackgroundTabClosing:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_bool (this.Handle, selSetAllowsBackgroundTabClosing_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetAllowsBackgroundTabClosing_Handle, value);
				}
			}
		}

		/// <summary>
		/// Same one-message pattern as AllowsBackgroundTabClosing, with the allowsScrubbing pair of
		/// selectors.
		/// </summary>
		public virtual bool AllowsScrubbing {
			[Export ("allowsScrubbing")]
			get {
				if (IsDirectBinding) {
					return Messaging.bool_objc_msgSend (this.Handle, selAllowsScrubbingHandle);
				} else {
					return Messaging.bool_objc_msgSendSuper (this.SuperHandle, selAllowsScrubbingHandle);
				}
			}
			[Export ("setAllowsScrubbing:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_bool (this.Handle, selSetAllowsScrubbing_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetAllowsScrubbing_Handle, value);
				}
			}
		}

		/// <summary>
		/// Reads and writes the native automaticallyAnimates value without any managed caching.
		/// </summary>
		public virtual bool AutomaticallyAnimates {
			[Export ("automaticallyAnimates")]
			get {
				if (IsDirectBinding) {
					return Messaging.bool_objc_msgSend (this.Handle, selAutomaticallyAnimatesHandle);
				} else {
					return Messaging.bool_objc_msgSendSuper (this.SuperHandle, selAutomaticallyAnimatesHandle);
				}
			}
			[Export ("setAutomaticallyAnimates:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_bool (this.Handle, selSetAutomaticallyAnimates_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetAutomaticallyAnimates_Handle, value);
				}
			}
		}

		/// <summary>
		/// The width crosses the boundary as a 32-bit int both ways, and no check against
		/// ButtonMinWidth or ButtonOptimumWidth is made on this side.
		/// </summary>
		public virtual int ButtonMaxWidth {
			[Export ("buttonMaxWidth")]
			get {
				if (IsDirectBinding) {
					return Messaging.int_objc_msgSend (this.Handle, selButtonMaxWidthHandle);
				} else {
					return Messaging.int_objc_msgSendSuper (this.SuperHandle, selButtonMaxWidthHandle);
				}
			}
			[Export ("setButtonMaxWidth:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_int (this.Handle, selSetButtonMaxWidth_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_int (this.SuperHandle, selSetButtonMaxWidth_Handle, value);
				}
			}
		}

		/// <summary>
		/// Same int transport as ButtonMaxWidth; any ordering between the three widths is left to
		/// the native object.
		/// </summary>
		public virtual int ButtonMinWidth {
			[Export ("buttonMinWidth")]
			get {
				if (IsDirectBinding) {
					return Messaging.int_objc_msgSend (this.Handle, selButtonMinWidthHandle);
				} else {
					return Messaging.int_objc_msgSendSuper (this.SuperHandle, selButtonMinWidthHandle);
				}
			}
			[Export ("setButtonMinWidth:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_int (this.Handle, selSetButtonMinWidth_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_int (this.SuperHandle, selSetButtonMinWidth_Handle, value);
				}
			}
		}

		/// <summary>
		/// Third width setting, passed through unchanged as a 32-bit int.
		/// </summary>
		public virtual int ButtonOptimumWidth {
			[Export ("buttonOptimumWidth")]
			get {
				if (IsDirectBinding) {
					return Messaging.int_objc_msgSend (this.Handle, selButtonOptimumWidthHandle);
				} else {
					return Messaging.int_objc_msgSendSuper (this.SuperHandle, selButtonOptimumWidthHandle);
				}
			}
			[Export ("setButtonOptimumWidth:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_int (this.Handle, selSetButtonOptimumWidth_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_int (this.SuperHandle, selSetButtonOptimumWidth_Handle, value);
				}
			}
		}

		/// <summary>
		/// Bool forwarded to canCloseOnlyTab and setCanCloseOnlyTab: on the native object.
		/// </summary>
		public virtual bool CanCloseOnlyTab {
			[Export ("canCloseOnlyTab")]
			get {
				if (IsDirectBinding) {
					return Messaging.bool_objc_msgSend (this.Handle, selCanCloseOnlyTabHandle);
				} else {
					return Messaging.bool_objc_msgSendSuper (this.SuperHandle, selCanCloseOnlyTabHandle);
				}
			}
			[Export ("setCanCloseOnlyTab:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_bool (this.Handle, selSetCanCloseOnlyTab_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetCanCloseOnlyTab_Handle, value);
				}
			}
		}

		/// <summary>
		/// Gives a typed view of WeakDelegate. Because the getter uses as, it returns null when the
		/// current delegate is some other NSObject type. Assigning null throws
		/// ArgumentNullException from the WeakDelegate setter, so neither property can clear the
		/// delegate.
		/// </summary>
		public MMTabBarViewDelegate Delegate {
			get { return WeakDelegate as MMTabBarViewDelegate; }
			set { WeakDelegate = value; }
		}

		/// <summary>
		/// Bool forwarded to disableTabClose and setDisableTabClose: with no managed state.
		/// </summary>
		public virtual bool DisableTabClose {
			[Export ("disableTabClose")]
			get {
				if (IsDirectBinding) {
					return Messaging.bool_objc_msgSend (this.Handle, selDisableTabCloseHandle);
				} else {
					return Messaging.bool_objc_msgSendSuper (this.SuperHandle, selDisableTabCloseHandle);
				}
			}
			[Export ("setDisableTabClose:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_bool (this.Handle, selSetDisableTabClose_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetDisableTabClose_Handle, value);
				}
			}
		}

		/// <summary>
		/// Bool forwarded to the hasBoldSelection pair of selectors.
		/// </summary>
		public virtual bool HasBoldSelection {
			[Export ("hasBoldSelection")]
			get {
				if (IsDirectBinding) {
					return Messaging.bool_objc_msgSend (this.Handle, selHasBoldSelectionHandle);
				} else {
					return Messaging.bool_objc_msgSendSuper (this.SuperHandle, selHasBoldSelectionHandle);
				}
			}
			[Export ("setHasBoldSelection:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_bool (this.Handle, selSetHasBoldSelection_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetHasBoldSelection_Handle, value);
				}
			}
		}

		/// <summary>
		/// Bool forwarded to the hideForSingleTab pair of selectors.
		/// </summary>
		public virtual bool HideForSingleTab {
			[Export ("hideForSingleTab")]
			get {
				if (IsDirectBinding) {
					return Messaging.bool_objc_msgSend (this.Handle, selHideForSingleTabHandle);
				} else {
					return Messaging.bool_objc_msgSendSuper (this.SuperHandle, selHideForSingleTabHandle);
				}
			}
			[Export ("setHideForSingleTab:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_bool (this.Handle, selSetHideForSingleTab_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetHideForSingleTab_Handle, value);
				}
			}
		}

		/// <summary>
		/// Exposed read-only here, because only the leftMargin getter is bound. The reply is read
		/// as a 32-bit float.
		/// </summary>
		public virtual float LeftMargin {
			[Export ("leftMargin")]
			get {
				if (IsDirectBinding) {
					return Messaging.float_objc_msgSend (this.Handle, selLeftMarginHandle);
				} else {
					return Messaging.float_objc_msgSendSuper (this.SuperHandle, selLeftMarginHandle);
				}
			}
		}

		/// <summary>
		/// Bool forwarded to the onlyShowCloseOnHover pair of selectors.
		/// </summary>
		public virtual bool OnlyShowCloseOnHover {
			[Export ("onlyShowCloseOnHover")]
			get {
				if (IsDirectBinding) {
					return Messaging.bool_objc_msgSend (this.Handle, selOnlyShowCloseOnHoverHandle);
				} else {
					return Messaging.bool_objc_msgSendSuper (this.SuperHandle, selOnlyShowCloseOnHoverHandle);
				}
			}
			[Export ("setOnlyShowCloseOnHover:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_bool (this.Handle, selSetOnlyShowCloseOnHover_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetOnlyShowCloseOnHover_Handle, value);
				}
			}
		}

		/// <summary>
		/// The getter wraps the reply as an NSView and gives null for nil. The setter rejects null,
		/// so the partner view cannot be cleared through this property.
		/// </summary>
		public virtual NSView PartnerView {
			[Export ("partnerView")]
			get {
				NSView ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<NSView> (Messaging.IntPtr_objc_msgSend (this.Handle, selPartnerViewHandle));
				} else {
					ret = Runtime.GetNSObject<NSView> (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selPartnerViewHandle));
				}
				return ret;
			}
			[Export ("setPartnerView:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetPartnerView_Handle, value.Handle);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetPartnerView_Handle, value.Handle);
				}
			}
		}

		/// <summary>
		/// Bool forwarded to the resizeTabsToFitTotalWidth pair of selectors.
		/// </summary>
		public virtual bool ResizeTabsToFitTotalWidth {
			[Export ("resizeTabsToFitTotalWidth")]
			get {
				if (IsDirectBinding) {
					return Messaging.bool_objc_msgSend (this.Handle, selResizeTabsToFitTotalWidthHandle);
				} else {
					return Messaging.bool_objc_msgSendSuper (this.SuperHandle, selResizeTabsToFitTotalWidthHandle);
				}
			}
			[Export ("setResizeTabsToFitTotalWidth:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_bool (this.Handle, selSetResizeTabsToFitTotalWidth_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetResizeTabsToFitTotalWidth_Handle, value);
				}
			}
		}

		/// <summary>
		/// Bool forwarded to the showAddTabButton pair of selectors.
		/// </summary>
		public virtual bool ShowAddTabButton {
			[Export ("showAddTabButton")]
			get {
				if (IsDirectBinding) {
					return Messaging.bool_objc_msgSend (this.Handle, selShowAddTabButtonHandle);
				} else {
					return Messaging.bool_objc_msgSendSuper (this.SuperHandle, selShowAddTabButtonHandle);
				}
			}
			[Export ("setShowAddTabButton:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_bool (this.Handle, selSetShowAddTabButton_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetShowAddTabButton_Handle, value);
				}
			}
		}

		/// <summary>
		/// Bool forwarded to the sizeButtonsToFit pair of selectors.
		/// </summary>
		public virtual bool SizeButtonsToFit {
			[Export ("sizeButtonsToFit")]
			get {
				if (IsDirectBinding) {
					return Messaging.bool_objc_msgSend (this.Handle, selSizeButtonsToFitHandle);
				} else {
					return Messaging.bool_objc_msgSendSuper (this.SuperHandle, selSizeButtonsToFitHandle);
				}
			}
			[Export ("setSizeButtonsToFit:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_bool (this.Handle, selSetSizeButtonsToFit_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetSizeButtonsToFit_Handle, value);
				}
			}
		}

		/// <summary>
		/// The getter uses the untyped GetNSObject, so the managed type of the result depends on
		/// which wrapper the runtime has for the native object, and callers must cast it. The
		/// setter rejects null, just as PartnerView does.
		/// </summary>
		public virtual NSObject Style {
			[Export ("style")]
			get {
				NSObject ret;
				if (IsDirectBinding) {
					// A nil reply gives null, for example when no style object has been set on the
					// native side.
					ret = Runtime.GetNSObject (Messaging.IntPtr_objc_msgSend (this.Handle, selStyleHandle));
				} else {
					ret = Runtime.GetNSObject (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selStyleHandle));
				}
				return ret;
			}
			[Export ("setStyle:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetStyle_Handle, value.Handle);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetStyle_Handle, value.Handle);
				}
			}
		}

		/// <summary>
		/// The getter wraps the reply as an NSTabView. The setter throws on null before sending, so
		/// a non-null value is always passed to setTabView:.
		/// </summary>
		public virtual NSTabView TabView {
			[Export ("tabView")]
			get {
				NSTabView ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<NSTabView> (Messaging.IntPtr_objc_msgSend (this.Handle, selTabViewHandle));
				} else {
					ret = Runtime.GetNSObject<NSTabView> (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selTabViewHandle));
				}
				return ret;
			}
			[Export ("setTabView:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetTabView_Handle, value.Handle);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetTabView_Handle, value.Handle);
				}
			}
		}

		/// <summary>
		/// The enum crosses as a 32-bit int: the setter sends the member's underlying integer, and
		/// the getter casts the reply back without a range check. A native value that matches no
		/// named member therefore arrives as that raw number inside the enum.
		/// </summary>
		public virtual MMTabBarTearOffStyle TearOffStyle {
			[Export ("tearOffStyle")]
			get {
				if (IsDirectBinding) {
					return (MMTabBarTearOffStyle) Messaging.int_objc_msgSend (this.Handle, selTearOffStyleHandle);
				} else {
					return (MMTabBarTearOffStyle) Messaging.int_objc_msgSendSuper (this.SuperHandle, selTearOffStyleHandle);
				}
			}
			[Export ("setTearOffStyle:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_int (this.Handle, selSetTearOffStyle_Handle, (int) value);
				} else {
					Messaging.void_objc_msgSendSuper_int (this.SuperHandle, selSetTearOffStyle_Handle, (int) value);
				}
			}
		}

		/// <summary>
		/// Bool forwarded to the useOverflowMenu pair of selectors, like the other flags.
		/// </summary>
		public virtual bool UseOverflowMenu {
			[Export ("useOverflowMenu")]
			get {
				if (IsDirectBinding) {
					return Messaging.bool_objc_msgSend (this.Handle, selUseOverflowMenuHandle);
				} else {
					return Messaging.bool_objc_msgSendSuper (this.SuperHandle, selUseOverflowMenuHandle);
				}
			}
			[Export ("setUseOverflowMenu:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_bool (this.Handle, selSetUseOverflowMenu_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetUseOverflowMenu_Handle, value);
				}
			}
		}

		/// <summary>
		/// Untyped storage behind Delegate. The getter wraps whatever object the native delegate
		/// reply names, or gives null for nil. The setter throws ArgumentNullException on null
		/// before any message is sent.
		/// </summary>
		public virtual NSObject WeakDelegate {
			[Export ("delegate")]
			get {
				NSObject ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject (Messaging.IntPtr_objc_msgSend (this.Handle, selDelegateHandle));
				} else {
					ret = Runtime.GetNSObject (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selDelegateHandle));
				}
				return ret;
			}
			[Export ("setDelegate:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetDelegate_Handle, value.Handle);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetDelegate_Handle, value.Handle);
				}
			}
		}
	}
}
