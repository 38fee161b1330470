using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Provides methods to automate a client's input to any application.
    /// </summary>
    public static class SendKeyManager
    {
        private static readonly BaseKeyboardSimulator _keyboardSimulator = ServiceContainer.Resolve<BaseKeyboardSimulator>();
        /// <summary>
        /// Gets the key board simulator.
        /// </summary>
        public static BaseKeyboardSimulator KeyboardSimulator => _keyboardSimulator;

        /// <summary>
        /// Sends the specified key sequence.
        /// </summary>
        /// <param name="sequence">The sequence.</param>
        public static void Send(string sequence)
        {
            SendKeyManager.Send(sequence, 300, 50, null, false);
        }
        /// <summary>
        /// Sends the control alt delete.
        /// </summary>
        public static void SendCtrlAltDelete()
        {
            KeyboardSimulator.ModifiedKeyStroke(new[] { VirtualKeyCode.CONTROL, VirtualKeyCode.MENU }, VirtualKeyCode.DELETE);
        }
        /// <summary>
        /// Sends the enter.
        /// </summary>
        public static void SendEnter()
        {
            SendEnterPrivate(new List<VirtualKeyCode>(), string.Empty);
        }
        /// <summary>
        /// Simulates the text entry.
        /// </summary>
        /// <param name="text">The text.</param>
        public static void SimulateTextEntry(string text)
        {
            _keyboardSimulator.SimulateTextEntry(text);
        }
        /// <summary>
        /// Sends the focus previous windows.
        /// </summary>
        /// <returns></returns>
        public static bool SendFocusPreviousWindows()
        {
            try
            {
                return WindowManager.EscapeKeyboardFocus();
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
            }

            return false;
        }

        private static void PrepareSpecialCases(string commandLow, List<VirtualKeyCode> modifiers)
        {
            if (commandLow.Contains("{alt}"))
            {
                modifiers.Add(VirtualKeyCode.MENU);
            }

            if (commandLow.Contains("{ctrl}"))
            {
                modifiers.Add(VirtualKeyCode.CONTROL);
            }

            if (commandLow.Contains("{shift}"))
            {
                modifiers.Add(VirtualKeyCode.SHIFT);
            }

            if (commandLow.Contains("{windows}"))
            {
                modifiers.Add(VirtualKeyCode.LWIN);
            }
        }

        private static void EscapeIfBracket(Cursor cursor, StringBuilder builder)
        {
            builder.Append('{');

            var current = cursor.Next();
            if (current == 0)
            {
                return;
            }

            var next = cursor.Next();
            if (next == 0)
            {
                return;
            }

            if (current == '{' && next == '}')
            {
                builder.Append(@"{}");
            }
            else if (current == '}' && next == '}')
            {
                builder.Append(@"}}");
            }
            else if (next == '}')
            {
                builder.Append(current);
                builder.Append(next);
            }
            else
            {
                builder.Append(current);
                builder.Append(next);

                while (true)
                {
                    var char_ = cursor.Next();

                    if (char_ == 0 || char_ == ')') // end of string or command
                    {
                        return;
                    }

                    switch (char_)
                    {
                        case '(':
                            HandleParanthesis(cursor, builder);
                            break;
                        case '{':
                            EscapeIfBracket(cursor, builder);
                            break;
                        case '}':
                            builder.Append(char_);
                            return;
                        default:
                            builder.Append(char_);
                            break;
                    }
                }
            }
        }

        private static void HandleParanthesis(Cursor cursor, StringBuilder builder)
        {
            builder.Append('(');

            while (true)
            {
                var current = cursor.Next();

                if (current == 0 || current == '}')
                {
                    throw new FormatException();
                }

                if (current == ')')
                {
                    builder.Append(current);

                    break;
                }
                else if (current == '(')
                {
                    HandleParanthesis(cursor, builder);
                }
                else if (current == '{')
                {
                    EscapeIfBracket(cursor, builder);
                }
                else
                {
                    builder.Append(current);
                }
            }
        }

        private static string SanitizePassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return password;
            }

            var builder = new StringBuilder();
            foreach (var c in password)
            {
                builder.Append(c == '(' || c == ')' || c == '{' || c == '}' ? "{" + c + "}" : c.ToString());
            }

            return builder.ToString();
        }

        private static void SendEnterPrivate(List<VirtualKeyCode> modifiers, string commandLow)
        {
            PrepareSpecialCases(commandLow, modifiers);
            if (modifiers.Count == 0)
            {
                _keyboardSimulator.KeyPress(VirtualKeyCode.RETURN);
                return;
            }

            _keyboardSimulator.ModifiedKeyStroke(modifiers.ToArray(), VirtualKeyCode.RETURN);
        }


        private static void FocusWindowPrivate(string commandLow)
        {
            bool found = false;
            while (!found)
            {
                string title = commandLow.Trim().Substring(8, commandLow.Length - 9).Trim();
                WindowManager.Refresh();
                foreach (WindowManager.WindowInfo window in WindowManager.List)
                {
                    if (window.Title.Contains(title))
                    {
                        if (window.IsVisible)
                        {
                            var result = WindowManager.ForceForegroundWindow(window);
                            found = true;
                            break;
                        }
                    }
                }
                if (!found)
                {
                    if (!UIService.ShowRetryMessage(string.Format(Properties.MsgResources.UnableToFindAWindowContainingTheTitleX, title)))
                    {
                        return;
                    }
                }
            }
        }

        private static void SendTabPrivate(List<VirtualKeyCode> modifiers, string commandLow)
        {
            PrepareSpecialCases(commandLow, modifiers);

            if (modifiers.Count == 0)
            {
                _keyboardSimulator.KeyPress(VirtualKeyCode.TAB);
                return;
            }

            _keyboardSimulator.ModifiedKeyStroke(modifiers.ToArray(), VirtualKeyCode.TAB);
        }

        private static IEnumerable<string> SplitSequences(string sequence)
        {
            if (string.IsNullOrEmpty(sequence))
            {
                return new string[0];
            }
            var delimitersClosed = new List<string>();
            var cursor = new Cursor(sequence);

            var buffer = new StringBuilder();

            while (true)
            {
                var ch = cursor.Next();

                if (ch == 0)
                {
                    break;
                }

                switch (ch)
                {
                    // operators
                    // modifiers
                    case '+':
                    case '^':
                    case '%':
                    case '|':
                    case ' ':
                    case '\t':
                    case '(':
                    case '{':
                        string value = buffer.ToString();
                        if (!(value.IndexOfAny(new char[] { '+', '^', '%', '|', ' ', '\t' }) >= 0))
                        {
                            if (value.Length > 0)
                            {
                                delimitersClosed.Add(CleanIfEmptyEnterTab(buffer.ToString()));
                            }

                            buffer.Remove(0, buffer.Length);
                        }

                        if (ch == '(')
                        {
                            HandleParanthesis(cursor, buffer);
                            if (buffer.Length > 0)
                            {
                                delimitersClosed.Add(CleanIfEmptyEnterTab(buffer.ToString()));
                            }

                            buffer.Remove(0, buffer.Length);
                        }
                        else if (ch == '{')
                        {
                            EscapeIfBracket(cursor, buffer);
                            if (buffer.Length > 0)
                            {
                                delimitersClosed.Add(CleanIfEmptyEnterTab(buffer.ToString()));
                            }

                            buffer.Remove(0, buffer.Length);
                        }
                        else if (ch == ' ')
                        {
                            delimitersClosed.Add("{SPACE}");
                            buffer.Remove(0, buffer.Length);
                        }
                        else if (ch == '\t')
                        {
                            delimitersClosed.Add("{TAB}");
                            buffer.Remove(0, buffer.Length);
                        }
                        else
                        {
                            buffer.Append(ch);
                        }

                        break;
                    case ')':
                    case '}':
                        continue;
                    default:
                        buffer.Append(ch);
                        break;
                }

                continue;
            }

            if (buffer.Length > 0)
            {
                delimitersClosed.Add(CleanIfEmptyEnterTab(buffer.ToString()));
            }

            return delimitersClosed.ToArray();
        }

        private static string CleanIfEmptyEnterTab(string command)
        {
            if (string.IsNullOrEmpty(command))
            {
                return string.Empty;
            }

            if (command.Length == 3 && command.StartsWith("{") && command.EndsWith("}"))
            {
                return command.Substring(1, 1);
            }

            return command;
        }
        /// <summary>
        /// Sends the specified sequence.
        /// </summary>
        /// <param name="sequence">The sequence.</param>
        /// <param name="delay">The delay.</param>
        /// <param name="commandDelay">The command delay.</param>
        /// <param name="connection">The connection.</param>
        /// <param name="includePassword">if set to <c>true</c> [include password].</param>
        public static void Send(string sequence, int delay, int commandDelay, Business.Connection connection, bool includePassword)
        {
            if (string.IsNullOrEmpty(sequence))
            {
                return;
            }

            bool isTerminalProtocolSupported = !OptionManager.Options.DisableTypingMacroOptimization && RebexHelper.IsTerminalScriptSupported(connection);
            bool isNativeSshProtocolSupported = NativeSshManager.IsTerminalScriptSupported(connection);

            if (sequence.Contains("%{USERNAME}"))
            {
                string username = ConnectionManager.ExtractUserName(connection, true);
                sequence = sequence.Replace("%{USERNAME}", username);
            }
            if (sequence.Contains("%{DOMAIN}"))
            {
                string domain = ConnectionManager.ExtractDomain(connection, true);
                sequence = sequence.Replace("%{DOMAIN}", domain);
            }
            if (includePassword && sequence.Contains("%{PASSWORD}"))
            {
                var password = ConnectionManager.ExtractPassword(connection, true);
                if (!isTerminalProtocolSupported)
                {
                    password = SanitizePassword(password);
                }
                sequence = sequence.Replace("%{PASSWORD}", password);
            }

            if (sequence.Contains("%{AFTER") && connection != null)
            {
                var password = connection.Events.AfterConnectionTypingMacroPassword;
                if (!isTerminalProtocolSupported)
                {
                    password = SanitizePassword(password);
                }

                sequence = sequence.Replace("%{AFTER}", password);
            }

            sequence = VariableManager.ReplaceVariables(sequence, connection, canUserPromptIfRequired: true);

            if (isTerminalProtocolSupported)
            {
                bool ok = RebexHelper.ExecuteTerminalsScript(connection, new[] { sequence });
                return;
            }

            if (isNativeSshProtocolSupported)
            {
                UIService.Invoke(() =>
                {
                    bool ok1 = NativeSshManager.ExecuteTerminalScript(connection, new[] { sequence }, delay);
                });
                return;
            }

            if (sequence.Contains("{CLEAR}"))
            {
                if (!sequence.Contains("(^a)"))
                {
                    sequence = sequence.Replace("{CLEAR}", "(^a){DELETE}");
                }
            }

            Func<IEnumerable<string>> splitter = () => SplitSequences(sequence);
            var splitterResult = splitter();

            ThreadManager.ExecuteInBackground((o) =>
            {
                try
                {
                    foreach (var command in splitterResult)
                    {
                        var current = command;

                        if (command.ToUpperInvariant().Contains("{DELAY}"))
                        {
                            Thread.Sleep(delay);
                        }
                        else
                        {
                            if (command.ToUpperInvariant().Contains("{FOCUS}") || command.ToUpperInvariant().Contains("{FOCUS-NEXT}"))
                            {
                                ThreadManager.Invoke(() => SendKeyManager.SendFocusPreviousWindows(), false);
                                Thread.Sleep(commandDelay);
                            }
                            else if (command.ToUpperInvariant().Contains("{CTRL+ALT+DEL}") || command.ToUpperInvariant().Contains("{CTRL+ALT+DEL}"))
                            {
                                ThreadManager.Invoke(() => SendCtrlAltDelete(), false);
                                Thread.Sleep(commandDelay);
                            }
                            else if (command.ToUpperInvariant().Contains("{FOCUS:"))
                            {
                                ThreadManager.Invoke(() => FocusWindowPrivate(command), false);
                                Thread.Sleep(commandDelay);
                            }
                            else
                            {
                                var modifiers = new List<VirtualKeyCode>();

                                if (command.ToUpperInvariant().Contains("{ENTER}"))
                                {
                                    ThreadManager.Invoke(() => SendEnterPrivate(modifiers, command), false);
                                }
                                else if (command.ToUpperInvariant().Contains("{TAB}"))
                                {
                                    ThreadManager.Invoke(() => SendTabPrivate(modifiers, command), false);
                                }
                                else
                                {
                                    if (command == "{ENTER}")
                                    {
                                        ThreadManager.Invoke(() => SendKeys.Send("~"), false);
                                    }
                                    else if (command.Contains("{ENTER}"))
                                    {
                                        ThreadManager.Invoke(() => SendKeys.Send(command), false);
                                    }
                                    else
                                    {
                                        ThreadManager.Invoke(() => _keyboardSimulator.SimulateTextEntry(command), false);

                                        if (!string.IsNullOrEmpty(current.Trim()))
                                        {
                                            Thread.Sleep(commandDelay);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ThreadManager.Invoke(() =>
                    {
                        LogManager.LogDebug(ex);
                        if (OptionManager.Options.IsDebugLevel(DebugLevel.Full))
                        {
                            UIService.ShowErrorMessage(Properties.MsgResources.UnableToExecuteTheMacroCrLfCrLf + ex, false);
                        }
                        else
                        {
                            UIService.ShowErrorMessage(Properties.MsgResources.UnableToExecuteTheMacroCrLfCrLf + ex.Message, false);
                        }
                    }, false);
                }
            });
        }

        private sealed class Cursor
        {
            private int _index = 0;
            private readonly string _value = string.Empty;

            public Cursor(string value)
            {
                _value = value;
            }

            public char Next()
            {
                if (_index < 0)
                {
                    return '\0';
                }

                if (_index >= _value.Length)
                {
                    return '\0';
                }

                var ret = _value[_index];
                _index++;

                return ret;
            }
        }
    }
}
