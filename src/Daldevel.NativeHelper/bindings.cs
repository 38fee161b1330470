/*
 * Exposes two native Objective-C classes to managed code: a panel that presents identities for the
 * user to choose, and a script text view with indentation, tab and wrapping settings. Each class
 * looks up its native class handle and its selector handles once, in static fields. Every instance
 * member then forwards a single Objective-C message through the Messaging helpers. Managed strings
 * are turned into native strings just for the length of one send and released right after it. Each
 * instance decides at construction whether to message itself or its superclass implementation, and
 * every member then follows that choice.
 */
using System;
using System.ComponentModel;
using AppKit;
using Foundation;
using ObjCRuntime;
using API;

namespace Daldevel.NativeHelper {
	// @interface ChooseIdentityPanel : NSObject
	[Register ("ChooseIdentityPanel", true)]
	public unsafe partial class ChooseIdentityPanel : NSObject {
		/// <summary>
		/// Selector handles are resolved once, when the class is first used, and shared by all
		/// instances. Each name must match the native method signature exactly, colons and argument
		/// order included, or the send will not reach the intended method.
		/// </summary>
		static readonly IntPtr selBeginSheetForWindow_ModalDelegate_DidEndSelector_ContextInfo_Identities_Message = Selector.GetHandle ("beginSheetForWindow:modalDelegate:didEndSelector:contextInfo:identities:message:");
		static readonly IntPtr selDomainHandle = Selector.GetHandle ("domain");
		static readonly IntPtr selHelpAnchorHandle = Selector.GetHandle ("helpAnchor");
		static readonly IntPtr selIdentityHandle = Selector.GetHandle ("identity");
		static readonly IntPtr selInformativeTextHandle = Selector.GetHandle ("informativeText");
		static readonly IntPtr selPoliciesHandle = Selector.GetHandle ("policies");
		static readonly IntPtr selRunModalForIdentities_MessageHandle = Selector.GetHandle ("runModalForIdentities:message:");
		static readonly IntPtr selSetAlternateButtonTitle_Handle = Selector.GetHandle ("setAlternateButtonTitle:");
		static readonly IntPtr selSetDefaultButtonTitle_Handle = Selector.GetHandle ("setDefaultButtonTitle:");
		static readonly IntPtr selSetDomain_Handle = Selector.GetHandle ("setDomain:");
		static readonly IntPtr selSetHelpAnchor_Handle = Selector.GetHandle ("setHelpAnchor:");
		static readonly IntPtr selSetInformativeText_Handle = Selector.GetHandle ("setInformativeText:");
		static readonly IntPtr selSetPolicies_Handle = Selector.GetHandle ("setPolicies:");
		static readonly IntPtr selSetShowsHelp_Handle = Selector.GetHandle ("setShowsHelp:");
		static readonly IntPtr selSharedChooseIdentityPanelHandle = Selector.GetHandle ("sharedChooseIdentityPanel");
		static readonly IntPtr selShowsHelpHandle = Selector.GetHandle ("showsHelp");
		/// <summary>
		/// Handle of the native class with this registered name. ClassHandle returns it, and the
		/// static shared-panel getter sends its class message to it.
		/// </summary>
		static readonly IntPtr class_ptr = Class.GetHandle ("ChooseIdentityPanel");
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public override IntPtr ClassHandle { get { return class_ptr; } }

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public ChooseIdentityPanel () : base (NSObjectFlag.Empty)
		{
			// True only when the runtime type is declared in the same assembly as Messaging. A
			// subclass defined elsewhere gets false, and every member then messages SuperHandle so
			// that the native base implementation runs, not an override the subclass may export
			// under the same selector.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				// InitializeHandle takes the object returned by init, which may differ from the
				// receiver; the selector name goes with it for its error reporting.
				InitializeHandle (Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public ChooseIdentityPanel (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public ChooseIdentityPanel (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		[Export ("beginSheetForWindow:modalDelegate:didEndSelector:contextInfo:identities:message:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual void BeginSheet (AppKit.NSWindow docWindow, IntPtr theDelegate, Selector didEndSelector, IntPtr contextInfo, Foundation.NSArray identities, string message)
		{
			// All argument checks run before any native string is created, so a rejected call
			// leaves nothing behind to release.
			if (docWindow == null)
				throw new ArgumentNullException ("docWindow");
			if (didEndSelector == null)
				throw new ArgumentNullException ("didEndSelector");
			if (identities == null)
				throw new ArgumentNullException ("identities");
			if (message == null)
				throw new ArgumentNullException ("message");
			// The native copy of message is needed only during the send and is released right
			// after it; the native side must retain or copy the text if it keeps it.
			var nsmessage = NSString.CreateNative (message);
			if (IsDirectBinding) {
				Messaging.void_objc_msgSend_IntPtr_IntPtr_IntPtr_IntPtr_IntPtr_IntPtr (this.Handle, selBeginSheetForWindow_ModalDelegate_DidEndSelector_ContextInfo_Identities_Message, docWindow.Handle, theDelegate, didEndSelector.Handle, contextInfo, identities.Handle, nsmessage);
			} else {
				Messaging.void_objc_msgSendSuper_IntPtr_IntPtr_IntPtr_IntPtr_IntPtr_IntPtr (this.SuperHandle, selBeginSheetForWindow_ModalDelegate_DidEndSelector_ContextInfo_Identities_Message, docWindow.Handle, theDelegate, didEndSelector.Handle, contextInfo, identities.Handle, nsmessage);
			}
			NSString.ReleaseNative (nsmessage);
		}

		[Export ("runModalForIdentities:message:")]
		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual int RunModal (Foundation.NSArray identities, string message)
		{
			if (identities == null)
				throw new ArgumentNullException ("identities");
			if (message == null)
				throw new ArgumentNullException ("message");
			var nsmessage = NSString.CreateNative (message);
			int ret;
			if (IsDirectBinding) {
				// The identities array goes across by handle, so the native side sees that same
				// array object.
				ret = Messaging.int_objc_msgSend_IntPtr_IntPtr (this.Handle, selRunModalForIdentities_MessageHandle, identities.Handle, nsmessage);
			} else {
				ret = Messaging.int_objc_msgSendSuper_IntPtr_IntPtr (this.SuperHandle, selRunModalForIdentities_MessageHandle, identities.Handle, nsmessage);
			}
			NSString.ReleaseNative (nsmessage);
			return ret;
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual string AlternateButtonTitle {
			[Export ("setAlternateButtonTitle:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				var nsvalue = NSString.CreateNative (value);
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetAlternateButtonTitle_Handle, nsvalue);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetAlternateButtonTitle_Handle, nsvalue);
				}
				NSString.ReleaseNative (nsvalue);
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual string DefaultButtonTitle {
			[Export ("setDefaultButtonTitle:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				var nsvalue = NSString.CreateNative (value);
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetDefaultButtonTitle_Handle, nsvalue);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetDefaultButtonTitle_Handle, nsvalue);
				}
				NSString.ReleaseNative (nsvalue);
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual string Domain {
			[Export ("domain")]
			get {
				if (IsDirectBinding) {
					return NSString.FromHandle (Messaging.IntPtr_objc_msgSend (this.Handle, selDomainHandle));
				} else {
					return NSString.FromHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selDomainHandle));
				}
			}
			[Export ("setDomain:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				var nsvalue = NSString.CreateNative (value);
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetDomain_Handle, nsvalue);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetDomain_Handle, nsvalue);
				}
				NSString.ReleaseNative (nsvalue);
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual string HelpAnchor {
			[Export ("helpAnchor")]
			get {
				if (IsDirectBinding) {
					return NSString.FromHandle (Messaging.IntPtr_objc_msgSend (this.Handle, selHelpAnchorHandle));
				} else {
					return NSString.FromHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selHelpAnchorHandle));
				}
			}
			[Export ("setHelpAnchor:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				var nsvalue = NSString.CreateNative (value);
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetHelpAnchor_Handle, nsvalue);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetHelpAnchor_Handle, nsvalue);
				}
				NSString.ReleaseNative (nsvalue);
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual IntPtr Identity {
			[Export ("identity")]
			get {
				if (IsDirectBinding) {
					return Messaging.IntPtr_objc_msgSend (this.Handle, selIdentityHandle);
				} else {
					return Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selIdentityHandle);
				}
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual string InformativeText {
			[Export ("informativeText")]
			get {
				if (IsDirectBinding) {
					return NSString.FromHandle (Messaging.IntPtr_objc_msgSend (this.Handle, selInformativeTextHandle));
				} else {
					return NSString.FromHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selInformativeTextHandle));
				}
			}
			[Export ("setInformativeText:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				var nsvalue = NSString.CreateNative (value);
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetInformativeText_Handle, nsvalue);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetInformativeText_Handle, nsvalue);
				}
				NSString.ReleaseNative (nsvalue);
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual string Policies {
			[Export ("policies")]
			get {
				if (IsDirectBinding) {
					return NSString.FromHandle (Messaging.IntPtr_objc_msgSend (this.Handle, selPoliciesHandle));
				} else {
					return NSString.FromHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selPoliciesHandle));
				}
			}
			[Export ("setPolicies:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				var nsvalue = NSString.CreateNative (value);
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetPolicies_Handle, nsvalue);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetPolicies_Handle, nsvalue);
				}
				NSString.ReleaseNative (nsvalue);
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public static ChooseIdentityPanel SharedChooseIdentityPanel {
			[Export ("sharedChooseIdentityPanel")]
			get {
				return Runtime.GetNSObject<ChooseIdentityPanel> (Messaging.IntPtr_objc_msgSend (class_ptr, selSharedChooseIdentityPanelHandle));
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual bool ShowsHelp {
			[Export ("showsHelp")]
			get {
				if (IsDirectBinding) {
					return Messaging.bool_objc_msgSend (this.Handle, selShowsHelpHandle);
				} else {
					return Messaging.bool_objc_msgSendSuper (this.SuperHandle, selShowsHelpHandle);
				}
			}
			[Export ("setShowsHelp:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_bool (this.Handle, selSetShowsHelp_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetShowsHelp_Handle, value);
				}
			}
		}
	}
}

namespace Daldevel.NativeHelper {
	// @interface DevOSAScriptView : NSTextView
	[Register ("DevOSAScriptView", true)]
	public unsafe partial class DevOSAScriptView : AppKit.NSTextView {
		/// <summary>
		/// These selector handles serve the script view's settings in the same way as the panel's
		/// handles above.
		/// </summary>
		static readonly IntPtr selIndentWidthHandle = Selector.GetHandle ("indentWidth");
		static readonly IntPtr selIndentsWrappedLinesHandle = Selector.GetHandle ("indentsWrappedLines");
		static readonly IntPtr selSetIndentWidth_Handle = Selector.GetHandle ("setIndentWidth:");
		static readonly IntPtr selSetIndentsWrappedLines_Handle = Selector.GetHandle ("setIndentsWrappedLines:");
		static readonly IntPtr selSetSource_Handle = Selector.GetHandle ("setSource:");
		static readonly IntPtr selSetTabWidth_Handle = Selector.GetHandle ("setTabWidth:");
		static readonly IntPtr selSetUsesScriptAssistant_Handle = Selector.GetHandle ("setUsesScriptAssistant:");
		static readonly IntPtr selSetUsesTabs_Handle = Selector.GetHandle ("setUsesTabs:");
		static readonly IntPtr selSetWrapsLines_Handle = Selector.GetHandle ("setWrapsLines:");
		static readonly IntPtr selSourceHandle = Selector.GetHandle ("source");
		static readonly IntPtr selTabWidthHandle = Selector.GetHandle ("tabWidth");
		static readonly IntPtr selUsesScriptAssistantHandle = Selector.GetHandle ("usesScriptAssistant");
		static readonly IntPtr selUsesTabsHandle = Selector.GetHandle ("usesTabs");
		static readonly IntPtr selWrapsLinesHandle = Selector.GetHandle ("wrapsLines");
		/// <summary>
		/// Handle of the native DevOSAScriptView class, which ClassHandle returns so that new
		/// instances are created as that class.
		/// </summary>
		static readonly IntPtr class_ptr = Class.GetHandle ("DevOSAScriptView");
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public override IntPtr ClassHandle { get { return class_ptr; } }

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public DevOSAScriptView () : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		/// <summary>
		/// Builds the view from archived data. The coder's handle is read directly, so the coder
		/// must not be null.
		/// </summary>
		[DesignatedInitializer]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("initWithCoder:")]
		public DevOSAScriptView (Foundation.NSCoder coder) : base (NSObjectFlag.Empty)
		{
			// The same direct-versus-super test as the panel's. It must be done before the init
			// message is sent, because it decides which receiver gets that message.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public DevOSAScriptView (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public DevOSAScriptView (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual uint IndentWidth {
			[Export ("indentWidth")]
			get {
				if (IsDirectBinding) {
					return Messaging.UInt32_objc_msgSend (this.Handle, selIndentWidthHandle);
				} else {
					return Messaging.UInt32_objc_msgSendSuper (this.SuperHandle, selIndentWidthHandle);
				}
			}
			[Export ("setIndentWidth:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_UInt32 (this.Handle, selSetIndentWidth_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_UInt32 (this.SuperHandle, selSetIndentWidth_Handle, value);
				}
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual bool IndentsWrappedLines {
			[Export ("indentsWrappedLines")]
			get {
				if (IsDirectBinding) {
					return Messaging.bool_objc_msgSend (this.Handle, selIndentsWrappedLinesHandle);
				} else {
					return Messaging.bool_objc_msgSendSuper (this.SuperHandle, selIndentsWrappedLinesHandle);
				}
			}
			[Export ("setIndentsWrappedLines:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_bool (this.Handle, selSetIndentsWrappedLines_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetIndentsWrappedLines_Handle, value);
				}
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual string Source {
			[Export ("source")]
			get {
				if (IsDirectBinding) {
					return NSString.FromHandle (Messaging.IntPtr_objc_msgSend (this.Handle, selSourceHandle));
				} else {
					return NSString.FromHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selSourceHandle));
				}
			}
			[Export ("setSource:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				var nsvalue = NSString.CreateNative (value);
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetSource_Handle, nsvalue);
				} else {
					Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetSource_Handle, nsvalue);
				}
				NSString.ReleaseNative (nsvalue);
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual uint TabWidth {
			[Export ("tabWidth")]
			get {
				if (IsDirectBinding) {
					return Messaging.UInt32_objc_msgSend (this.Handle, selTabWidthHandle);
				} else {
					return Messaging.UInt32_objc_msgSendSuper (this.SuperHandle, selTabWidthHandle);
				}
			}
			[Export ("setTabWidth:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_UInt32 (this.Handle, selSetTabWidth_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_UInt32 (this.SuperHandle, selSetTabWidth_Handle, value);
				}
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual bool UsesScriptAssistant {
			[Export ("usesScriptAssistant")]
			get {
				if (IsDirectBinding) {
					return Messaging.bool_objc_msgSend (this.Handle, selUsesScriptAssistantHandle);
				} else {
					return Messaging.bool_objc_msgSendSuper (this.SuperHandle, selUsesScriptAssistantHandle);
				}
			}
			[Export ("setUsesScriptAssistant:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_bool (this.Handle, selSetUsesScriptAssistant_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetUsesScriptAssistant_Handle, value);
				}
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual bool UsesTabs {
			[Export ("usesTabs")]
			get {
				if (IsDirectBinding) {
					return Messaging.bool_objc_msgSend (this.Handle, selUsesTabsHandle);
				} else {
					return Messaging.bool_objc_msgSendSuper (this.SuperHandle, selUsesTabsHandle);
				}
			}
			[Export ("setUsesTabs:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_bool (this.Handle, selSetUsesTabs_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetUsesTabs_Handle, value);
				}
			}
		}

		[BindingImpl (BindingImplOptions.GeneratedCode | BindingImplOptions.Optimizable)]
		public virtual bool WrapsLines {
			[Export ("wrapsLines")]
			get {
				if (IsDirectBinding) {
					return Messaging.bool_objc_msgSend (this.Handle, selWrapsLinesHandle);
				} else {
					return Messaging.bool_objc_msgSendSuper (this.SuperHandle, selWrapsLinesHandle);
				}
			}
			[Export ("setWrapsLines:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_bool (this.Handle, selSetWrapsLines_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetWrapsLines_Handle, value);
				}
			}
		}
	}
}
