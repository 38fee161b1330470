/*
 * Runs a connection's configured hooks around its lifecycle. Before-connect, after-connect and
 * after-disconnect events go through ExecuteConnectionEvent, which, by event type, runs a command
 * line or script, shows a prompt, runs a macro script or copies text to the clipboard. Before
 * connecting it can also wake the host with Wake-on-LAN and poll its port; at init it can show a
 * message or a pass-code prompt. After connecting, a typing macro can be deferred by a timer
 * subclass that carries the connection to the shared elapsed handler, which sends custom
 * keystrokes or runs a saved macro.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using static Daldevel.RemoteDesktopManager.Kernel;
using System.Timers;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class EventManager
    {
        #region Shared Methods

        public static bool ExecuteOnAfterConnect(Connection connection)
        {
            if (connection == null) { return false; }

            // The after-connect event runs first. The typing macro is scheduled only when enabled,
            // and the result is true whatever the event returned.
            ExecuteConnectionEvent(connection.Events.GetAfterConnectEvent(), connection);

            if (!connection.Events.AfterConnectionTypingMacroEnabled) { return true; }
            ExecuteTypingMacro(connection);
            return true;
        }

        public static bool ExecuteOnAfterDisconnect(Connection connection)
        {
            if (connection == null) { return false; }
            // The event is read before the automatic check-in, which gets the connection found by
            // ID rather than the passed instance; the event's result is returned.
            var evt = connection.Events.GetAfterDisconnectEvent();
            ActionService.CheckInAutomaticallyOnClose(ConnectionManager.FindConnection(connection.ID));
            return ExecuteConnectionEvent(evt, connection);
        }

        public static bool ExecuteOnBeforeConnect(Connection connection)
        {
            if (connection == null) { return false; }

            // The before-connect event runs before any power-on step; its result is returned only
            // when Wake-on-LAN is not configured, or the wake-up succeeds and the port answers.
            var res = ExecuteConnectionEvent(connection.Events.GetBeforeConnectEvent(false), connection);

            switch (connection.Events.BeforeConnectionPowerOnMode)
            {
                case BeforeConnectionPowerOnMode.WOL:
                    if (PingManager.WakeUp(connection))
                    {
                        int port;
                        // A port below 1 is treated as unset, so the connection type's default
                        // port is probed instead.
                        if (connection.HostPort < 1)
                        {
                            port = ConnectionTypeManager.GetDefaultPort(connection);
                        }
                        else
                        {
                            port = connection.HostPort;
                        }

                        bool attempted = false;
                        UIService.ShowWaitProgress(
                            string.Format(MsgResources.TryingToReachHostOnPortX, port),
                            () =>
                            {
                                // Makes up to retry count plus one port scans and stops at the
                                // first success; e.g. a retry count of 2 allows 3 scans, with i
                                // going 1, 2, 3.
                                var i = 0;
                                while (!attempted && i <= connection.Events.BeforeConnectionWOLRetryCount)
                                {
                                    i++;
                                    attempted = PingManager.ExecutePortScan(
                                        connection.Host,
                                        port,
                                        connection.Events.BeforeConnectionWOLPortScanTimeout);
                                }
                            });

                        // If every scan fails, or the wake-up itself fails below, an error is
                        // shown and false cancels the connection.
                        if (!attempted)
                        {
                            var progres = UIService.ShowErrorMessage(
                                string.Format(MsgResources.TheHostIsUnreachableOnPortX, port)
                                , false);
                            return false;
                        }
                    }
                    else
                    {
                        var progres = UIService.ShowErrorMessage(MsgResources.WakeOnLANFailedPleaseVerifyYourSettings, false);
                        return false;
                    }
                    break;
            }

            return res;
        }

        public static bool ExecuteOnConnectionInit(Connection connection)
        {
            if (connection == null) { return false; }

            // When the prompt is set to appear late, it is not shown here and this step passes.
            if (!connection.Events.BeforeConnectionPromptMessageLate)
            {
                return PromptBeforeConnectionMessage(connection.Events);
            }

            return true;
        }

        public static void ExecuteTypingMacro(Connection connection)
        {
            // A custom or saved macro with no text or ID returns without scheduling; any other
            // mode still starts the timer.
            switch (connection.Events.AfterConnectionMode)
            {
                case AfterConnectionMacroMode.CustomMacro:
                    if (string.IsNullOrEmpty(connection.Events.AfterConnectionTypingMacro)) return;
                    break;
                case AfterConnectionMacroMode.SavedMacro:
                    if (string.IsNullOrEmpty(connection.Events.AfterConnectionTypingMacroID)) return;
                    break;
            }

            var timer = new SafeTimer(connection);
            timer.Elapsed += TimerOnElapsed;
            // Interval is in milliseconds: a fixed 500 ms plus the initial delay in seconds, e.g.
            // a delay of 3 gives 3500 ms.
            timer.Interval = 500 + (connection.Events.AfterConnectionTypingMacroInitialDelay * 1000); //Initial delay is in second
            timer.Start();
        }

        public static bool PromptBeforeConnectionMessage(ConnectionEvents events)
        {
            // A message without a pass code is just shown and always passes; when a pass code is
            // set, the UI prompt decides; with neither, the check passes.
            if (!string.IsNullOrEmpty(events.BeforeConnectionPromptMessage)
                && string.IsNullOrEmpty(events.BeforeConnectionPassCode))
            {
                UIService.ShowMessage(events.BeforeConnectionPromptMessage);
                return true;
            }

            if (!string.IsNullOrEmpty(events.BeforeConnectionPromptMessage) ||
                !string.IsNullOrEmpty(events.BeforeConnectionPassCode))
            {
                return UIService.PromptBeforeConnectionMessage(events);
            }

            return true;
        }

        #endregion

        #region Private Methods

        private static bool ExecuteConnectionEvent(ConnectionEventInfo conEvent, Connection thisConnection)
        {
            // A missing event counts as failure, while None and unlisted types succeed; every
            // handled type returns true without checking whether its action worked.
            if (conEvent == null) { return false; }

            switch (conEvent.EventType)
            {
                case ConnectionEventType.None:
                    return true;
                case ConnectionEventType.BatchFile:
                    BusinessHelper.RunCommandLine(conEvent.CommandLine, conEvent.UseDefaultWorkingDirectory,
                        waitForExit: conEvent.WaitForExit, timeout: conEvent.Timeout, pause: conEvent.Pause);
                    return true;
                case ConnectionEventType.PowerShellScript:
                    BusinessHelper.RunCommandLine(conEvent.ScriptFileName, conEvent.UseDefaultWorkingDirectory,
                        waitForExit: conEvent.WaitForExit, timeout: conEvent.Timeout, pause: conEvent.Pause);
                    return true;
                case ConnectionEventType.PromptMessage:
                    if (!string.IsNullOrEmpty(conEvent.PromptMessage))
                    {
                        UIService.ShowMessage(conEvent.PromptMessage);
                    }
                    return true;
                case ConnectionEventType.ExecuteMacroScript:
                    var macroScriptConnection = ConnectionManager.FindConnection(conEvent.MacroScriptConnectionID);
                    ActionService.ExecuteMacroScript(thisConnection, macroScriptConnection, ExecuteMacroScriptMode.Normal);
                    return true;
                case ConnectionEventType.CopyToClipboard:

                    // Variables in the text are expanded before copying; the copy's outcome does
                    // not change the result.
                    var copytoClipboardSucceded = ClipboardManager.Copy(VariableManager.ExpandVariables(conEvent.CopyToClipboard), false);

                    return true;
                default:
                    return true;
            }
        }

        private static void TimerOnElapsed(object source, ElapsedEventArgs e)
        {
            // The timer is stopped first so the macro runs once rather than on every interval.
            var tours = source as Timer;
            tours.Stop();

            var timer = source as SafeTimer;
            // Only a SafeTimer carries the connection, so any other source returns after being
            // stopped.
            if (timer == null) { return; }

            switch (timer.Connection.Events.AfterConnectionMode)
            {
                case AfterConnectionMacroMode.CustomMacro:
                    if (!OptionManager.Options.DisableExecuteTypingMacroBalloon)
                    {
                        var txt = string.Format(MsgResources.ExecutingMacroForX, timer.Connection.NameFormatted);

                        UserNotificationService.ShowStatusToolTip(ApplicationService.ApplicationName, txt, ImageResources.RibbonExecuteMacroLarge);
                    }

                    // Sends the custom keystrokes with the connection's per-key and per-command
                    // delays; SecurityManager decides whether password keys may be sent.
                    SendKeyManager.Send(
                    timer.Connection.Events.AfterConnectionTypingMacro,
                    timer.Connection.Events.AfterConnectionTypingMacroDelayValue,
                    timer.Connection.Events.AfterConnectionTypingMacroCommandDelayValue,
                    timer.Connection,
                    SecurityManager.AllowSendKeyPassword
                    );
                    break;
                case AfterConnectionMacroMode.SavedMacro:
                    // A saved macro is another connection, found by the stored ID and run against
                    // the connection that started the timer.
                    var macroScriptConnection = ConnectionManager.FindConnection(timer.Connection.Events.AfterConnectionTypingMacroID);
                    ActionService.ExecuteTypingMacro(macroScriptConnection, ExecuteMacroScriptMode.Normal, timer.Connection);
                    break;
            }
        }

        /// <summary>
        /// Timer subclass whose only addition is the connection, so the shared elapsed handler
        /// knows which connection to type into.
        /// </summary>
        private class SafeTimer : Timer
        {
            private readonly Connection _connection;

            public SafeTimer(Connection connection)
            {
                _connection = connection;
            }

            public Connection Connection => _connection;
        }

        #endregion
    }
}
