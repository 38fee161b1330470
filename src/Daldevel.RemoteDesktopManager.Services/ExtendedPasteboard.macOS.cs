/*
 * Puts a sequence of secret strings on the general macOS pasteboard so that each paste yields the
 * next one. SetPasteOnceClipboardData loads the values into a stack of SecureString and registers
 * this object as a lazy data provider, so AppKit asks for text only when a paste happens.
 * ProvideDataForType then pops one value. ClearClipboard empties the pasteboard and, while values
 * remain, registers the provider again for the next paste.
 */
using System;
using System.Collections.Generic;
using System.Security;
using AppKit;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ExtendedPasteboard : NSPasteboardItemDataProvider
    {
        private readonly Stack<SecureString> _pasteOnceData = new Stack<SecureString>();
        private int _clearDelay = 10;

        public ExtendedPasteboard()
        {
        }

        public override void FinishedWithDataProvider(NSPasteboard pasteboard)
        {
        }

        public override void ProvideDataForType(NSPasteboard pasteboard, NSPasteboardItem item, string type)
        {
            if (_pasteOnceData.Count < 1) return;
            var value = StringUtils.FromSecureString(_pasteOnceData.Pop());
            var result = item.SetStringForType(value, NSPasteboard.NSPasteboardTypeString.ToString());
            // The delay stored by SetPasteOnceClipboardData, 10 seconds unless a caller gives
            // another, is handed to ThreadManager.Push together with ClearClipboard.
            ThreadManager.Push(action: ClearClipboard, seconds: _clearDelay);
        }

        public void SetPasteOnceClipboardData(string[] values, int clearDelay = 10)
        {
            if (ArrayUtils.IsNullOrEmpty(values)) return;
            _clearDelay = clearDelay;
            _pasteOnceData.Clear();

            // Pushing from the end keeps values[0] on top, so pops follow array order. For
            // {"user","pass"}, the first paste gives "user" and the second gives "pass".
            for (int i = (values.Length - 1); i >= 0; i--)
            {
                _pasteOnceData.Push(values[i].ToSecureString());
            }

            var overrideCount = NSPasteboard.GeneralPasteboard.ClearContents();

            var item = new NSPasteboardItem();
            item.SetDataProviderForTypes(this, new[] { NSPasteboard.NSPasteboardTypeString.ToString() });
            var ok = NSPasteboard.GeneralPasteboard.WriteObjects(new[] { item });
        }

        private void ClearClipboard()
        {
            NSPasteboard.GeneralPasteboard.ClearContents();
            if (_pasteOnceData.Count > 0)
            {
                var item = new NSPasteboardItem();
                var setDataProviderForTypes = item.SetDataProviderForTypes(this, new[] { NSPasteboard.NSPasteboardTypeString.ToString() });
                var result = NSPasteboard.GeneralPasteboard.WriteObjects(new[] { item });
            }
        }
    }
}
