/*
 * Shows the text of an embedded connection result, read-only and scrollable, as either plain or
 * attributed text. The chosen constructor stores the text and sets _isFormatted. LoadView then
 * builds a scroll view holding an NSTextView and binds that text view through Cocoa bindings to
 * properties exported to Objective-C. Each setter raises key-value change notifications under its
 * exported key, so bound views pick up new values.
 */
using Client;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Foundation;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
    public class EmbeddedTextViewController : BaseEmbeddedViewController
    {
        private NSAttributedString _attributedText;
        private bool _editable;
        private string _simpleText;

        #region Exposed to Bindings

        [Export("attributedText")]
        private NSAttributedString AttributedText
        {
            get { return _attributedText; }
            set
            {
                // The key passed to WillChangeValue and DidChangeValue must match the Export name,
                // or bound views miss the change.
                WillChangeValue("attributedText");
                _attributedText = value;
                DidChangeValue("attributedText");
            }
        }


        [Export("isEditable")]
        private bool Editable
        {
            get { return _editable; }
            set
            {
                // Bound to the text view's "Editable" binding. Both constructors set it to false.
                WillChangeValue("isEditable");
                _editable = value;
                DidChangeValue("isEditable");
            }
        }


        [Export("simpleText")]
        private string SimpleText
        {
            get { return _simpleText; }
            set
            {
                WillChangeValue("simpleText");
                _simpleText = value;
                DidChangeValue("simpleText");
            }
        }

        #endregion


        public EmbeddedTextViewController(EmbeddedConnectionResult embeddedConnectionResult, string text) : base(embeddedConnectionResult)
        {
            // Plain text sets _isFormatted to false, which makes LoadView bind through the "value"
            // binding.
            SimpleText = text;
            Editable = false;
            _isFormatted = false;
        }

        public EmbeddedTextViewController(EmbeddedConnectionResult embeddedConnectionResult, NSAttributedString text) : base(embeddedConnectionResult)
        {
            // Attributed text sets _isFormatted to true, which makes LoadView bind through the
            // "attributedString" binding.
            AttributedText = text;
            Editable = false;
            _isFormatted = true;
        }


        public override void LoadView()
        {
            // The view is built in code rather than from a nib. The scroll view and text view take
            // the root view's frame and resize with it.
            View = new BaseView();

            var scrollView = new NSScrollView
            {
                Frame = View.Frame,
                AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable,
                HasVerticalScroller = true
            };

            var textView = new NSTextView
            {
                Frame = View.Frame,
                AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable
            };

            // Only one text property is bound, chosen by the constructor that ran. The other one
            // stays null and is never shown.
            if (_isFormatted)
            {
                textView.RichText = true;
                textView.Bind("attributedString", this, "attributedText", null);
            }
            else
            {
                textView.RichText = false;
                textView.Bind("value", this, "simpleText", null);
            }

            textView.Bind("Editable", this, "isEditable", null);

            scrollView.DocumentView = textView;
            View.AddSubview(scrollView);
        }

        /// <summary>
        /// Set only by the constructors, and read by LoadView to pick rich or plain text and the
        /// matching binding.
        /// </summary>
        private readonly bool _isFormatted;
    }
}
