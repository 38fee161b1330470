/*
 * Wraps the static ProfileManager behind the IProfileService interface. Each property and method
 * forwards straight to the ProfileManager member of the same name and adds no logic. This class
 * holds no fields, so every profiling flag, timer and viewer state is read from or kept in
 * ProfileManager, and instances can be created freely without affecting it.
 */
using System;
using Core;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ProfileService : IProfileService, IService
    {
        public ProfileService()
        {
        }

        public bool IsEnabled
        {
            get
            {
                return ProfileManager.IsEnabled;
            }
        }

        public bool IsRemoteEnabled
        {
            get
            {
                return ProfileManager.IsRemoteEnabled;
            }
        }

        public string ServiceName { get { return "ProfileService"; } }

        /// <summary>
        /// Returns ProfileManager's viewer on each read rather than a cached copy, so the instance
        /// seen follows whatever ProfileManager holds at the time.
        /// </summary>
        public IProfilingViewer Viewer
        {
            get
            {
                return ProfileManager.Viewer;
            }
        }

        /// <summary>
        /// ProfileManager decides whether the level is active; nothing is checked here.
        /// </summary>
        public bool IsProfilerLevel(ProfilerLevel level)
        {
            return ProfileManager.IsProfilerLevel(level);
        }

        /// <summary>
        /// When the caller omits level, it is Normal, and both values are passed to ProfileManager
        /// as given.
        /// </summary>
        public void LogDebug(string text, ProfilerLevel level = ProfilerLevel.Normal)
        {
            ProfileManager.LogDebug(text, level);
        }

        public void ShowProfileTime(string name)
        {
            ProfileManager.ShowProfileTime(name);
        }

        public void ShowProfiles()
        {
            ProfileManager.ShowProfiles();
        }

        public void ShowViewer()
        {
            ProfileManager.ShowViewer();
        }

        public void StartProfile(String name)
        {
            ProfileManager.StartProfile(name);
        }

        public void StartProfileLine(String name)
        {
            ProfileManager.StartProfileLine(name);
        }

        /// <summary>
        /// ProfileManager decides what debugOnly does; it is passed through unchanged.
        /// </summary>
        public void StopProfile(String name, Boolean debugOnly)
        {
            ProfileManager.StopProfile(name, debugOnly);
        }

        public void StopProfileLine(string name)
        {
            ProfileManager.StopProfileLine(name);
        }
    }
}
