/*
 * Turns a connection's command line into a process started through osascript on macOS.
 * PrepareProcessStartInfo may first prompt for up to five parameter values and substitute them. It
 * then splits the executable from the arguments, expands variables, and wraps each piece in
 * escaped quotes using Adjust and BackSlashAdjust. The result is embedded in an AppleScript "do
 * shell script" string. Connect starts that process, activates the first running Terminal
 * application it finds, and can block until the process exits.
 */
using Client;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    [ConnectorForConnectionTypeDescriptor(typeof(CommandLineConnectionTypeDescriptor), false)]
    public class CommandLineConnector : BaseConnector
    {
        public CommandLineConnector()
            : base()
        {
        }

        public static string GetNewCommandLineWithCustomParameters(string commandLine, string parameter1Value, string parameter2Value, string parameter3Value, string parameter4Value, string parameter5Value)
        {
            try
            {
                // Prefixing "{0}" and passing string.Empty as index 0 makes {1} to {5} in the
                // command line receive parameters 1 to 5; "ssh {1}@{2}" with "user" and "host"
                // gives "ssh user@host". A malformed format string lands in the catch block and
                // returns an empty string, which the caller treats as a cancellation.
                return string.Format(@"{0}" + commandLine, string.Empty, parameter1Value, parameter2Value, parameter3Value, parameter4Value, parameter5Value);
            }
            catch (Exception ex)
            {
                UIService.ShowErrorMessage(Properties.MsgResources.UnableToCreateCommandLine + Environment.NewLine + ex.Message);
                return string.Empty;
            }
        }

        public static ProcessStartInfo PrepareProcessStartInfo(Connection connection)
        {
            if (connection == null)
            {
                return null;
            }

            string commandline = connection.CommandLine;
            // A nonzero data type marks a parameter as defined, so the prompt is shown only when
            // at least one of the five is in use.
            if (connection.Cmd.Parameter1DataType != 0 || connection.Cmd.Parameter2DataType != 0 || connection.Cmd.Parameter3DataType != 0 || connection.Cmd.Parameter4DataType != 0 || connection.Cmd.Parameter5DataType != 0)
            {
                PromptCmdParametersViewController controller = new PromptCmdParametersViewController(connection.Cmd, true);

                // Cancelling the dialog returns null, and Connect then returns null without
                // starting anything.
                if (DialogHelper.RunSheetForController(controller) == System.Windows.Forms.DialogResult.OK)
                {
                    commandline = GetNewCommandLineWithCustomParameters(connection.CommandLine, controller.Parameter1Value, controller.Parameter2Value, controller.Parameter3Value, controller.Parameter4Value, controller.Parameter5Value);
                    if (string.IsNullOrWhiteSpace(commandline))
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            commandline = commandline.Trim();
            // If the split yields nothing, the whole command line is used as the executable;
            // arguments stays null when there are none.
            string exe = commandline, arguments = null;
            string[] cl = FileUtils.SplitExecutableAndParams(commandline);
            if (cl.Length > 0)
            {
                exe = cl[0];
            }

            if (cl.Length > 1)
            {
                arguments = cl[1];
            }

            if(arguments != null)
            {
                arguments = VariableService.ExpandVariables(arguments);
            }

            exe = StringUtils.RemoveQuotes(VariableService.ExpandVariables(exe));
            // A path starting with "." is resolved against the current working directory of this
            // process.
            if (exe.StartsWith("."))
            {
                exe = Path.GetFullPath(exe);
            }

            // The surrounding escaped quotes keep an executable path that contains spaces as one
            // word inside the AppleScript string literal.
            exe = Adjust(exe);
            arguments = BackSlashAdjust(arguments);

            StringBuilder script = new StringBuilder();
            script.Append("do shell script \"");
            // The cd prefix runs in the same shell as the command, so the command starts in that
            // directory.
            if (connection.Cmd.UseDefaultWorkingDirectory == false && !string.IsNullOrEmpty(connection.CommandLineWorkingDirectory))
            {
                script.AppendFormat(@"cd {0}; ", Adjust(connection.CommandLineWorkingDirectory));
            }

            // When arguments is null this yields the executable followed by a single trailing
            // space.
            script.AppendFormat("{0} {1}\"", exe, arguments);

            // The whole script is quoted for the shell and passed to osascript with -e as one
            // expression.
            return new ProcessStartInfo("osascript", "-e " + BusinessHelper.QuoteForShell(script.ToString())){UseShellExecute = connection.Cmd.UseShellExecute};
        }

        public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
        {
            ProcessStartInfo psi = PrepareProcessStartInfo(connection);

            if (psi == null)
            {
                return null;
            }

            try
            {
                Process process = Process.Start(psi);

                // The first running instance of Terminal, if any, is brought forward with all its
                // windows.
                var runningApps = AppKit.NSRunningApplication.GetRunningApplications ("com.apple.Terminal");
                if (!runningApps.IsNullOrEmpty()) {
                    bool activated = runningApps[0].Activate (AppKit.NSApplicationActivationOptions.ActivateAllWindows);
                }

                // This blocks the calling thread until the osascript process exits.
                if (connection.CommandLineWaitForApplicationToExit)
                {
                    process.WaitForExit();
                }

                return new ConnectionResult(ConnectionType.CommandLine, connection, openConnectionMode, process);
            }
            catch (System.ComponentModel.Win32Exception win32ex)
            {
                string err = string.Format(Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToExecuteTheCommandLineXCrLfCrLfY, connection.CommandLine, win32ex.Message);
                LogService.LogInfo(err);
                UIService.ShowErrorMessage(err);
                return null;
            }
        }

        /// <summary>
        /// Strips one plain quote from each end, then ensures the text both starts and ends with an
        /// escaped quote. For example, "a b" in quotes becomes \"a b\". Blank input is returned
        /// unchanged.
        /// </summary>
        static string Adjust(string arg)
        {
            if (string.IsNullOrWhiteSpace(arg))
            {
                return arg;
            }

            if (arg.StartsWith("\"", StringComparison.InvariantCultureIgnoreCase))
            {
                arg = arg.Substring(1);
            }

            if (arg.EndsWith("\"", StringComparison.InvariantCultureIgnoreCase))
            {
                arg = arg.Substring(0, arg.Length - 1);
            }

            if (!arg.StartsWith("\\\"", StringComparison.InvariantCultureIgnoreCase))
            {
                arg = "\\\"" + arg;
            }

            if (!arg.EndsWith("\\\"", StringComparison.InvariantCultureIgnoreCase))
            {
                arg += "\\\"";
            }

            return arg;
        }

        /// <summary>
        /// Splits on spaces and regroups the tokens from one starting with a quote through one
        /// ending with a quote, then wraps each group or lone token with Adjust. Every piece gets a
        /// trailing space. For example, -p "a b" c becomes \"-p\" \"a b\" \"c\" followed by a
        /// space.
        /// </summary>
        static string BackSlashAdjust(string arg)
        {
            if (string.IsNullOrWhiteSpace(arg))
            {
                return arg;
            }

            string[] args = arg.Split(" ".ToCharArray());
            arg = string.Empty;

            string quotedArgument = string.Empty;
            foreach (var item in args)
            {
                if (item.StartsWith("\"", StringComparison.OrdinalIgnoreCase))
                {
                    quotedArgument = item;
                }
                else if (quotedArgument.Length > 0)
                {
                    quotedArgument += " " + item;
                }

                if (item.EndsWith("\"", StringComparison.OrdinalIgnoreCase))
                {
                    arg += Adjust(quotedArgument) + " ";
                    quotedArgument = string.Empty;
                }
                else if (quotedArgument.Length == 0)
                {
                    arg += Adjust(item) + " ";
                }
            }

            return arg;
        }
    }
}
