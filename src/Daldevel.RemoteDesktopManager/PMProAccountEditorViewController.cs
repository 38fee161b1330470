/*
 * Edits one authorization token record (user name, workstation, token) in a dialog, or asks only
 * for the token in token-only mode. The constructor wraps the passed tokens and the current token
 * in models, fills a blank user name and workstation from the current user and machine, and
 * collects the distinct user names. Once the view loads, the password field is bound to the token,
 * and the controller observes three fields so that OK stays enabled only while all three are
 * non-empty. Before OK is accepted, the token is checked for duplicates against the other tokens
 * or, when none were passed, against stored settings.
 */
using System;
using System.Linq;
using AppKit;
using Client;
using Client.Controls;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using Core;

namespace Daldevel.RemoteDesktopManager
{
    [Register("PMProAccountEditorViewController")]
    public class PMProAccountEditorViewController : BaseViewController
    {
        private readonly bool _isNew;

        private readonly bool _tokenOnly;
		/// <summary>
		/// Holds models built from the tokens passed to the constructor. It is null when none were
		/// passed, which sends the duplicate check to the stored settings instead.
		/// </summary>
		private readonly PMProTokenModel[] _tokens;

		private string _headerTitle;
		private PMProTokenModel _pmProToken;
		private string[] _usernames;

        public PMProAccountEditorViewController(nint handle) : base(handle)
        {
        }
		
        [Export("initWithCoder:")]
        public PMProAccountEditorViewController(NSCoder coder) : base(coder)
		{
		}

		public PMProAccountEditorViewController(PMProToken [] tokens, PMProToken currentToken, bool isNew, bool tokenOnly = false)
			: base("PMProAccountEditorViewController", NSBundle.MainBundle)
		{
			_tokens = tokens?.Select(t => new PMProTokenModel(t)).ToArray();
			_isNew = isNew;
			_tokenOnly = tokenOnly;
			// Token-only mode replaces the wizard title with a prompt saying the token is missing.
			HeaderTitle = tokenOnly ? MsgResources.TheAuthorizationTokenIsMissingForThisWorkstationPleaseProvideIt : UIResources.FrmPMProAccountEditor_WizardTitle;

			// With no current token, PmProToken stays null and the user name list is never built,
			// so AwakeFromNib later disables OK and binds nothing.
			if (currentToken == null)
			    return;

            PmProToken = new PMProTokenModel(currentToken);
			CalculateAllUsername();

			if (string.IsNullOrEmpty(PmProToken.UserName))
                PmProToken.UserName = System.IO.Path.GetFileName(Kernel.SecurityService.CurrentWindowsUserName);

			if (string.IsNullOrEmpty(PmProToken.Workstation))
			    PmProToken.Workstation = Environment.MachineName;
        }

		[Export("pmProToken")]
		public PMProTokenModel PmProToken
		{
			get => _pmProToken;
			
			private set => _pmProToken = value;
		}

		public new PMProAccountEditorView View => (PMProAccountEditorView) base.View;

		[Export("headerTitle")]
		private string HeaderTitle
		{
			get => _headerTitle;

			set
			{
				// Wrapping the assignment in will and did change notifications lets bindings on
				// headerTitle pick up the new value.
				WillChangeValue("headerTitle");
				_headerTitle = value;
				DidChangeValue("headerTitle");
			}
		}

		[Export("tokenOnlyMode")]
		private bool TokenOnlyMode => _tokenOnly;

		[Export("usernames")]
		private string[] Usernames
		{
			get => _usernames;
			set => _usernames = value;
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			pvPassword.ShowToggleButton = true;
			pvPassword.ShowOptionButton = false;

			if (PmProToken == null)
			{
				DialogHost.OKButton.Enabled = false;
				return;
			}

			// PVPASSWORD
			pvPassword.TextField.Bind("value".ToNSString(), PmProToken, "token", new NSDictionary(AppkitConstants.NSContinuouslyUpdatesValueBindingOption, 1));

			// Observing these three keys sends every edit to ObserveValue, which recomputes
			// whether OK is enabled. The key strings must match the ones removed in Dispose.
			PmProToken.AddObserver(this, "UserName".ToNSString(), NSKeyValueObservingOptions.New, IntPtr.Zero);
            PmProToken.AddObserver(this, "Workstation".ToNSString(), NSKeyValueObservingOptions.New, IntPtr.Zero);
            PmProToken.AddObserver(this, "token".ToNSString(), NSKeyValueObservingOptions.New, IntPtr.Zero);

			// This sets the initial state, because observation reports only later changes. For
			// example, a preset user name and workstation with an empty token leave OK disabled.
			DialogHost.OKButton.Enabled = !string.IsNullOrEmpty(PmProToken.UserName) && !string.IsNullOrEmpty(PmProToken.Workstation) && !string.IsNullOrEmpty(PmProToken.Token);
		}
		protected override void Dispose(bool disposing)
		{
			// Observers are removed only when a token exists, which matches AwakeFromNib adding
			// them only in that case.
			if (this.PmProToken != null)
			{
				this.PmProToken.RemoveObserver(this, "UserName", IntPtr.Zero);
				this.PmProToken.RemoveObserver(this, "Workstation", IntPtr.Zero);
				this.PmProToken.RemoveObserver(this, "token", IntPtr.Zero);
			}

			base.Dispose(disposing);
		}
		public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, nint context)
        {
            // Notifications for other keys or other objects are passed to the base class.
            if ((keyPath == "UserName" || keyPath == "Workstation" || keyPath == "token") && ofObject == PmProToken)
            {
				DialogHost.OKButton.Enabled = !string.IsNullOrEmpty(PmProToken.UserName) && !string.IsNullOrEmpty(PmProToken.Workstation) && !string.IsNullOrEmpty(PmProToken.Token);
            }
            else
            {
                base.ObserveValue(keyPath, ofObject, change, context);
            }
		}
		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
				return false;

			if (TokenIsExist(PmProToken.Token))
			{
				Kernel.UIService.ShowErrorMessage(MsgResources.ThisAuthorizationTokenIsAlreadyUsed, false);
				return  false;
			}

			return true;
		}
		private bool TokenIsExist(string token)
		{
			// An empty token is never treated as a duplicate.
			if (string.IsNullOrEmpty(token))
				return false;

			if (_tokens == null)
				return PMProManager.IsAuthTokenAlreadyInSettings(token);

			// Comparing upper-cased strings makes the match ignore case, so "abc" and "ABC" count
			// as the same token.
			foreach (var t in _tokens)
			{
				// When editing, the entry that wraps the same underlying token is skipped, so the
				// token is not reported as clashing with itself.
				if (!this._isNew && PmProToken.PmProToken == t.PmProToken)
					continue;

                if (t.Token.ToUpper() == token.ToUpper())
					return  true;
			}

			return false;
		}
		private void CalculateAllUsername()
		{
		    // Null entries are skipped and repeated names are removed. A null token list gives an
		    // empty array.
		    var usernames = (
                from sTok in _tokens ?? new PMProTokenModel[0] 
                where sTok != null
                select sTok.UserName).Distinct();

			Usernames = usernames.ToArray();
		}

		[Outlet]
		private RDMPasswordView pvPassword { get; set; }

		[Action("butBrowseClick:")]
		private void butBrowse_Click(NSObject sender)
		{
			string host = Kernel.UIService.SelectHost(null);
			// A null result from host selection leaves the workstation unchanged.
			if (host != null)
			{
				PmProToken.Workstation = host;
			}
		}

		private void ReleaseDesignerOutlets()
		{
			if (pvPassword != null)
			{
				pvPassword.Dispose();
				pvPassword = null;
			}
		}
    }

    [Register("PMProAccountEditorView")]
    public class PMProAccountEditorView : BaseView
    {
        public PMProAccountEditorView(nint handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public PMProAccountEditorView(NSCoder coder) : base(coder)
        {
        }

        private void ReleaseDesignerOutlets()
        {
        }
    }
}
