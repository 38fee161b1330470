/*
 * Maps one brace-wrapped key name, such as "{ENTER}", to a virtual key code and taps that key
 * through the keyboard simulator held by SendKeyManager. Names outside the table are only written
 * to the debug log, and any exception inside Send is swallowed, so a caller gets no signal either
 * way.
 */
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;

namespace System.Windows.Forms
{
    /// <summary>
    /// Offers a static Send method under the familiar System.Windows.Forms name and routes key
    /// names to the shared keyboard simulator.
    /// </summary>
    public class SendKeys
    {
        /// <summary>
        /// Handles one key per call: the whole string after cleanup must match a single table
        /// entry.
        /// </summary>
        public static void Send(string keys)
        {
            // The empty catch swallows everything; for example, a null keys makes Where throw, and
            // the call returns without logging.
            try
            {
                // Removes every brace, not only the outer pair, then upper-cases: "{Enter}"
                // becomes "ENTER" and "{{f5}}" becomes "F5", while "a{b}" becomes "AB".
                string inputKeys = new string(keys.Where(x => !new char[] { '{', '}' }.Contains(x)).ToArray()).ToUpper();
                // Matching is exact, so modifier or multi-key strings such as "+{TAB}" (cleaned to
                // "+TAB") or "ABC" fall through to NOOP.
                Daldevel.RemoteDesktopManager.VirtualKeyCode keyCode = 
                    inputKeys switch
                        {
                            "BACK" => Daldevel.RemoteDesktopManager.VirtualKeyCode.BACK,
                            "CAPSLOCK" => Daldevel.RemoteDesktopManager.VirtualKeyCode.CAPITAL,
                            "DELETE" => Daldevel.RemoteDesktopManager.VirtualKeyCode.DELETE,
                            "DOWN" => Daldevel.RemoteDesktopManager.VirtualKeyCode.DOWN,
                            "END" => Daldevel.RemoteDesktopManager.VirtualKeyCode.END,
                            "ENTER" => Daldevel.RemoteDesktopManager.VirtualKeyCode.RETURN,
                            "ESC" => Daldevel.RemoteDesktopManager.VirtualKeyCode.ESCAPE,
                            "HOME" => Daldevel.RemoteDesktopManager.VirtualKeyCode.HOME,
                            "INS" => Daldevel.RemoteDesktopManager.VirtualKeyCode.INSERT,
                            "LEFT" => Daldevel.RemoteDesktopManager.VirtualKeyCode.LEFT,
                            "RIGHT" => Daldevel.RemoteDesktopManager.VirtualKeyCode.RIGHT,
                            "TAB" => Daldevel.RemoteDesktopManager.VirtualKeyCode.TAB,
                            "UP" => Daldevel.RemoteDesktopManager.VirtualKeyCode.UP,
                            "F1" => Daldevel.RemoteDesktopManager.VirtualKeyCode.F1,
                            "F2" => Daldevel.RemoteDesktopManager.VirtualKeyCode.F2,
                            "F3" => Daldevel.RemoteDesktopManager.VirtualKeyCode.F3,
                            "F4" => Daldevel.RemoteDesktopManager.VirtualKeyCode.F4,
                            "F5" => Daldevel.RemoteDesktopManager.VirtualKeyCode.F5,
                            "F6" => Daldevel.RemoteDesktopManager.VirtualKeyCode.F6,
                            "F7" => Daldevel.RemoteDesktopManager.VirtualKeyCode.F7,
                            "F8" => Daldevel.RemoteDesktopManager.VirtualKeyCode.F8,
                            "F9" => Daldevel.RemoteDesktopManager.VirtualKeyCode.F9,
                            "F10" => Daldevel.RemoteDesktopManager.VirtualKeyCode.F10,
                            "F11" => Daldevel.RemoteDesktopManager.VirtualKeyCode.F11,
                            "F12" => Daldevel.RemoteDesktopManager.VirtualKeyCode.F12,
                            "F13" => Daldevel.RemoteDesktopManager.VirtualKeyCode.F13,
                            "F14" => Daldevel.RemoteDesktopManager.VirtualKeyCode.F14,
                            "F15" => Daldevel.RemoteDesktopManager.VirtualKeyCode.F15,
                            "F16" => Daldevel.RemoteDesktopManager.VirtualKeyCode.F16,
                            "ADD" => Daldevel.RemoteDesktopManager.VirtualKeyCode.ADD,
                            "SUBTRACT" => Daldevel.RemoteDesktopManager.VirtualKeyCode.SUBTRACT,
                            "MULTIPLY" => Daldevel.RemoteDesktopManager.VirtualKeyCode.MULTIPLY,
                            "DIVIDE" => Daldevel.RemoteDesktopManager.VirtualKeyCode.DIVIDE,
                            _ => Daldevel.RemoteDesktopManager.VirtualKeyCode.NOOP
                        };

                // NOOP marks a name that matched no entry in the table.
                if (keyCode != VirtualKeyCode.NOOP)
                {
                    var keyboard = SendKeyManager.KeyboardSimulator;
                    // A KeyDown followed by a KeyUp makes one full press and release of the key.
                    keyboard.KeyDown(keyCode);
                    keyboard.KeyUp(keyCode);
                }
                else
                    Kernel.LogService.LogDebug($"Virtual SendKeys => '{keys}'");
            }
            catch
            {}
        }
    }
}
