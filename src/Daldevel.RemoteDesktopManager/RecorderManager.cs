/*
 * Keeps one session recorder per recording view controller and feeds it a frame each second from
 * the controller's thumbnail. StartRecording builds a timer and a local recorder, writes a first
 * frame, registers the pair in the shared Recorders dictionary and then starts the timer. OnTimer
 * reads that dictionary to find the recorder for the controller carried by the timer and skips
 * controllers that are not registered. StopRecording removes the entry, tears down the timer, ends
 * the recording and saves it through SessionRecordingManager with the connection's data source.
 * GetDestination resolves the folder for terminal recording paths from the connection's directory
 * mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using CoreGraphics;
using System.IO;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using System.Timers;

namespace Daldevel.RemoteDesktopManager
{
    public static class RecorderManager
    {
        /// <summary>
        /// Shared registry keyed by controller: StartRecording adds to it, StopRecording removes
        /// from it and OnTimer reads it, so an entry exists only while a recording is active.
        /// Dictionary.Add throws if the same controller is started twice without being stopped in
        /// between.
        /// </summary>
        public static readonly Dictionary<IRecordingViewController, ISessionRecorder> Recorders = new Dictionary<IRecordingViewController, ISessionRecorder>();
        /// <summary>
        /// Passed to every recorder as its frame rate; it matches the 1000 ms timer interval used
        /// in StartRecording.
        /// </summary>
        public const int FRAME_RATE = 1;
        
        /// <summary>
        /// Fixed capture size of 1024 x 768, set in the static constructor and used for the first
        /// frame and for every recorder created here.
        /// </summary>
        private static readonly int SIZE_WIDTH;
        private static readonly int SIZE_HEIGHT;

        static RecorderManager()
        {
            SIZE_WIDTH = 1024;
            SIZE_HEIGHT = 768;
        }

        /// <summary>
        /// Allocates a 32-bit-per-pixel context at the fixed size with a row stride of 1024 * 4 =
        /// 4096 bytes; passing IntPtr.Zero lets the context allocate its own buffer. The color
        /// space is disposed on return while the context goes to the caller.
        /// </summary>
        public static CGBitmapContext InsertBlackScreen()
        {
            using (var colorSpace = CGColorSpace.CreateDeviceRGB())
            {
                var context = new CGBitmapContext(IntPtr.Zero, SIZE_WIDTH, SIZE_HEIGHT, 8, SIZE_WIDTH * 4, colorSpace, CGBitmapFlags.NoneSkipFirst | CGBitmapFlags.ByteOrder32Little);
                context.SetFillColor(new CGColor(0, 0, 0, 256));
                return context;
            }
        }

        /// <summary>
        /// Takes only the file name part of the connection result's recording file name and joins
        /// it to the folder GetDestination picks. For example, a name of "a/b/rec1" and a
        /// destination of "/R" give "/R/rec1"; if the destination is empty, Path.Combine returns
        /// just "rec1".
        /// </summary>
        public static string SetTerminalRecordingPath(IDaldevelTerminalViewController controller)
        {
            var embeddedController = controller as BaseEmbeddedViewController;
            var recordingFileName = Path.GetFileName(((controller as BaseEmbeddedViewController).ConnectionResult).SessionRecordingFileName);

            return Path.Combine(GetDestination(embeddedController.Connection), recordingFileName);
        }

        /// <summary>
        /// The result says whether the session may go on: true when no recording is wanted or
        /// recording started, and false only when starting failed and the recording mode is
        /// Mandatory.
        /// </summary>
        public static bool StartRecording(IRecordingViewController controller)
        {
            // Nothing to record, so the caller treats the call as a success.
            if (controller == null || controller.ConnectionResult == null || !controller.ConnectionResult.HasSessionRecording)
            {
                return true;
            }

            BaseEmbeddedViewController VmController = controller as BaseEmbeddedViewController;

            // The timer carries the controller in Data so that OnTimer can look up its recorder;
            // AutoReset makes it fire every second until StopRecording stops it.
            RecorderTimer timer = new RecorderTimer();
            timer.Interval = 1000;
            timer.Data = controller;
            timer.AutoReset = true;
            timer.Elapsed += OnTimer;

            ISessionRecorder recorder = CreateSessionRecorder(timer, SIZE_WIDTH, SIZE_HEIGHT, VmController);

            if (!recorder.StartRecording())
            {
                // Clearing the flag makes a later StopRecording for this controller return at its
                // first check.
                controller.ConnectionResult.HasSessionRecording = false;
                LogManager.LogDebug("Unable to start recording", DebugLevel.Info);
                Kernel.UIService.ShowErrorMessage(MsgResources.UnableToStartRecording);

                return controller.ConnectionResult.SessionRecordingMode != Daldevel.RemoteDesktopManager.Business.SessionRecordingMode.Mandatory;
            }

            // The entry is registered and the first frame is written before the timer starts, so
            // the first tick already finds the recorder.
            Recorders.Add(controller, recorder);
            recorder.RecordFrame(InsertBlackScreen());
            timer.Start();

            controller.EmbeddedContainer.IsRecording = true;

            return true;
        }

        /// <summary>
        /// Returns without doing anything when recording is off or no recorder is registered, so
        /// repeated calls do nothing. Otherwise it removes the entry, stops the timer, ends the
        /// recording and then saves it.
        /// </summary>
        public static void StopRecording(IRecordingViewController controller)
        {
            if (controller == null || controller.ConnectionResult == null || !controller.ConnectionResult.HasSessionRecording)
            {
                return;
            }

            if (!Recorders.ContainsKey(controller))
            {
                return;
            }

            ISessionRecorder r = Recorders[controller];

            // Removing the entry first makes any tick that has not yet reached its lookup return
            // without recording.
            bool removed = Recorders.Remove(controller);

            r.Timer.Stop();
            r.Timer.Elapsed -= OnTimer;
            r.Timer.Dispose();

            r.EndRecording();

            controller.EmbeddedContainer.IsRecording = false;

            //  Save Recording

            BaseConnectionDataSource ds = DataSourceManager.FindDataSource(controller.ConnectionResult.DataSourceID);

            // Without the data source the recording is ended but not saved, and the user sees an
            // error.
            if (ds == null)
            {
                LogManager.LogSilentError("Cannot find the DataSource used by the current connection.");
                Kernel.UIService.ShowErrorMessage(MsgResources.UnableToSaveSessionRecordingPleaseCheckTheApplicationLogs);
                return;
            }

            if (OfflineManager.IsOffline)
            {
                SessionRecordingManager.Save(controller.ConnectionResult.Connection.ID.ToString(), controller.ConnectionResult.RepositoryID, controller.ConnectionResult.SessionRecordingID, ds);
            }
            else
            {
                SessionRecordingManager.Save(controller.ConnectionResult.Connection.ID.ToString(), controller.ConnectionResult.RepositoryID, controller.ConnectionResult.SessionRecordingID, ds);
            }
        }
        /// <summary>
        /// Terminal and AWSCLI connections get the Terminal recording type and every other
        /// connection type gets Desktop. The recorder also receives the connection's ID, host and
        /// numeric type, plus the result's recording ID, repository ID and file name.
        /// </summary>
        private static ISessionRecorder CreateSessionRecorder(RecorderTimer timer, int width, int height, BaseEmbeddedViewController controller)
        {
            SessionRecordingType sessionRecordingType;

            if (controller.Connection.ConnectionType == ConnectionType.Terminal || controller.Connection.ConnectionType == ConnectionType.AWSCLI)
            {
                sessionRecordingType = SessionRecordingType.Terminal;
            }
            else
            {
                sessionRecordingType = Business.SessionRecordingType.Desktop;
            }

            return new LocalSessionRecorder(timer, width, height, FRAME_RATE, controller.Connection.ID.ToString(), controller.ConnectionResult.SessionRecordingID, 
                                  controller.ConnectionResult.RepositoryID, controller.Connection.Host, (int)controller.Connection.ConnectionType, controller.ConnectionResult.SessionRecordingFileName,
                                  sessionRecordingType);
        }
        /// <summary>
        /// Returns the folder chosen by the directory mode. If that gives nothing, it falls back to
        /// the first configured recording data directory, and it returns an empty string when
        /// neither yields one.
        /// </summary>
        private static string GetDestination(Connection connection)
        {
            string dest = string.Empty;
            Connection rootConnection = RootConnectionManager.RootConnection;

            SessionRecordingDirectoryMode s_mode = connection.Recording.DirectoryMode;

            switch (s_mode)
            {
                // Uses the root's destination only when the root itself is in CustomDirectory mode
                // with a non-empty destination.
                case SessionRecordingDirectoryMode.InheritFromRootConnection:
                {
                    if (rootConnection.Recording.DirectoryMode == SessionRecordingDirectoryMode.CustomDirectory)
                    {
                        if (!string.IsNullOrEmpty(rootConnection.Recording.Destination))
                        {
                            dest = rootConnection.Recording.Destination;
                        }
                    }

                    break;
                }

                case SessionRecordingDirectoryMode.InheritNCustomOption1:
                case SessionRecordingDirectoryMode.InheritNCustomOption2:
                {
                    // Walks the inherited groups from the last array element back to the first and
                    // skips null entries and other modes. It stops at the first group in
                    // CustomDirectory mode, taking its destination even if that is empty, or in
                    // InheritFromRootConnection mode, where the root rule applies. For example,
                    // [A: Custom "/x", B: other] skips B and yields "/x".
                    Connection[] childs = GroupConnectionTypeManager.GetInheritedGroups(connection, true, false);
                    bool break_ = false;

                    for (int i = childs.Length - 1; i > -1; i--)
                    {
                        Connection c = childs[i];

                        if (c != null)
                        {
                            s_mode = c.Recording.DirectoryMode;

                            if (s_mode == SessionRecordingDirectoryMode.CustomDirectory)
                            {
                                dest = c.Recording.Destination;
                                break_ = true;
                            }
                            else if (s_mode == SessionRecordingDirectoryMode.InheritFromRootConnection)
                            {
                                if (rootConnection.Recording.DirectoryMode == SessionRecordingDirectoryMode.CustomDirectory)
                                {
                                    if (!string.IsNullOrEmpty(rootConnection.Recording.Destination))
                                    {
                                        dest = rootConnection.Recording.Destination;
                                    }
                                }

                                break_ = true;
                            }

                            if (break_)
                            {
                                break;
                            }
                        }
                    }

                    break;
                }

                case SessionRecordingDirectoryMode.CustomDirectory:
                {
                    if (!string.IsNullOrEmpty(connection.Recording.Destination))
                    {
                        dest = connection.Recording.Destination;
                    }

                    break;
                }
            }

            // This fallback also covers modes that no case matched.
            if (string.IsNullOrEmpty(dest))
            {
                string[] datas = Kernel.FileService.RecordingDataDirectories.ToArray();

                if (!ArrayUtils.IsNullOrEmpty(datas))
                {
                    dest = datas[0];
                }
            }

            return dest;
        }
        /// <summary>
        /// Runs on the timer's thread each tick. It updates the recording time there, then captures
        /// and records the thumbnail inside ThreadManager.Invoke.
        /// </summary>
        private static void OnTimer(object sender, ElapsedEventArgs e)
        {
            RecorderTimer RTimer = (sender as RecorderTimer);
            IRecordingViewController controller = RTimer.Data as IRecordingViewController;

            if (controller == null)
            {
                return;
            }

            if (!Recorders.ContainsKey(controller))
            {
                return;
            }

            ISessionRecorder recorder = Recorders[controller];
            recorder.UpdateRecordingTime();

            ThreadManager.Invoke(() =>
            {
                // The thumbnail is requested at the recorder's own dimensions.
                var thumbnail = controller.GetThumbnailInfo(recorder.Width, recorder.Height).Image; // Make sure the latest Thumbnail is used
                
                // When no image can be produced, the tick records no frame.
                if(thumbnail.ToImage() == null)
                {
                    return;
                }

                recorder.RecordFrame(thumbnail);

            }, false);
        }
    }
}
