/*
 * Answers two questions for macOS input handling. One is whether a key event must be filtered,
 * judged by key code and exact modifier combination. The other is whether a named shortcut action
 * is among the supported ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;

namespace Daldevel.RemoteDesktopManager.Services
{
    public static class ShortcutManager
    {
        private const NSEventModifierMask _ctrlCommandMask = NSEventModifierMask.ShiftKeyMask | NSEventModifierMask.ControlKeyMask | NSEventModifierMask.AlternateKeyMask | NSEventModifierMask.CommandKeyMask;
        private static readonly string[] _supportedActions = { ShortcutAction.Bluetooth, ShortcutAction.Settings };
        
        private static readonly Dictionary<ushort, NSEventModifierMask[]> _filteredKeyCodes = new Dictionary<ushort, NSEventModifierMask[]>
        {
            { 123, new[] { NSEventModifierMask.ShiftKeyMask | NSEventModifierMask.CommandKeyMask } },
            { 124, new[] { NSEventModifierMask.ShiftKeyMask | NSEventModifierMask.CommandKeyMask } }
        };

        public static bool IsFilteredEvent(NSEvent theEvent)
        {
            // Only the Shift, Control, Alternate and Command bits are compared, and the result
            // must equal a listed combination exactly. Key 123 with Shift+Command matches, but
            // with Shift+Command+Control it does not.
            if (_filteredKeyCodes.TryGetValue(theEvent.KeyCode, out var modifiers))
            {
                return modifiers.Any(m => (theEvent.ModifierFlags & _ctrlCommandMask) == m);
            }
            return false;
        }

        public static bool IsSupportedAction(string action)
        {
            return _supportedActions.Contains(action);
        }
    }
}
