namespace Daldevel.RemoteDesktopManager
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Client;
    using Daldevel.RemoteDesktopManager.Managers;
    using Foundation;

    [Register("AddKeywordViewController")]
    public class AddKeywordViewController : BaseViewController
    {
        private readonly List<KeywordModel> keywords = new List<KeywordModel>();

        public AddKeywordViewController(IntPtr handle) : base(handle)
        {
        }

        /// <param name="currentKeywords">The tag text to start from.</param>
        /// <param name="allowNew">True when the user may type tags that are not in the text yet.</param>
        public AddKeywordViewController(string currentKeywords, bool allowNew) : base("AddKeywordView", NSBundle.MainBundle)
        {
            this.AllowNew = allowNew;
            foreach (var keyword in KeywordsManager.GetKeywords(currentKeywords))
            {
                this.keywords.Add(new KeywordModel(keyword.Value));
            }
        }

        public bool AllowNew { get; private set; }

        /// <summary>The tags of the list, those the user removed have isVisible false.</summary>
        public IEnumerable<KeywordModel> Keywords
        {
            get { return this.keywords; }
        }
    }

    /// <summary>One tag of the tag dialog.</summary>
    public class KeywordModel : NSObject
    {
        private bool visible = true;

        public KeywordModel(string text)
        {
            this.Text = text;
        }

        [Export("Text")]
        public string Text { get; private set; }

        [Export("isVisible")]
        public bool isVisible
        {
            get { return this.visible; }
            set
            {
                WillChangeValue("isVisible");
                this.visible = value;
                DidChangeValue("isVisible");
            }
        }
    }
}
