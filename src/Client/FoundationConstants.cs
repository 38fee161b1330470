/*
 * Resolves exported NSString constants from a native library at run time instead of binding them
 * statically. Each public property reads a Lazy whose factory passes a symbol name from
 * RecoveredStringTable to _GetConstant. _GetConstant opens the library with Dlfcn, reads the
 * string constant and closes the handle. Lazy defers the lookup until first access and then caches
 * the result, so each constant triggers at most one library open.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Foundation;
using ObjCRuntime;


namespace Client
{
	public static class FoundationConstants
	{
        /// <summary>
        /// Lazy's default thread-safe mode runs the factory once even under concurrent first
        /// access. It also caches any exception the factory throws, so a failed lookup is not
        /// retried.
        /// </summary>
        static readonly Lazy<NSString> _NSDefaultRunLoopMode = new Lazy<NSString>(() => _GetConstant(RecoveredStringTable.Get(224961)));
        static readonly Lazy<NSString> _NSRunLoopCommonModes = new Lazy<NSString>(() => _GetConstant(RecoveredStringTable.Get(225002)));
        static readonly Lazy<NSString> _NSFileHandleNotificationDataItem = new Lazy<NSString>(() => _GetConstant(RecoveredStringTable.Get(225043)));
        static readonly Lazy<NSString> _NSConnectionDidDieNotification = new Lazy<NSString>(() =>_GetConstant(RecoveredStringTable.Get(225108)));

        public static NSString NSDefaultRunLoopMode => _NSDefaultRunLoopMode.Value;
        public static NSString NSRunLoopCommonModes => _NSRunLoopCommonModes.Value;
        public static NSString NSFileHandleNotificationDataItem => _NSFileHandleNotificationDataItem.Value;
        public static NSString NSConnectionDidDieNotification => _NSConnectionDidDieNotification.Value;


        // NSAppleScript private constants

        static readonly Lazy<NSString> _errorMessage = new Lazy<NSString>(() => _GetConstant(RecoveredStringTable.Get(214411)));
        static readonly Lazy<NSString> _errorNumber = new Lazy<NSString>(() => _GetConstant(RecoveredStringTable.Get(214462)));

        static readonly Lazy<NSString> _appName = new Lazy<NSString>(() => _GetConstant(RecoveredStringTable.Get(225169)));
        static readonly Lazy<NSString> _briefMessage = new Lazy<NSString>(() => _GetConstant(RecoveredStringTable.Get(202461)));
        static readonly Lazy<NSString> _errorRange = new Lazy<NSString>(() => _GetConstant(RecoveredStringTable.Get(214511)));

        public static NSString NSAppleScriptErrorMessage => _errorMessage.Value;
        public static NSString NSAppleScriptErrorNumber => _errorNumber.Value;

        public static NSString NSAppleScriptErrorAppName => _appName.Value;
        public static NSString NSAppleScriptErrorBriefMessage => _briefMessage.Value;
        public static NSString NSAppleScriptErrorRange => _errorRange.Value;


        /// <summary>
        /// Uses a default library path taken from the string table. Every constant in this class
        /// goes through this overload.
        /// </summary>
        static NSString _GetConstant(string name)
        {
            return _GetConstant(name, RecoveredStringTable.Get(16053));
        }

        static NSString _GetConstant(string name, string library)
        {
            // Mode 0 passes no dlopen flags. The handle is closed right after the symbol is read,
            // so no handle stays open between lookups.
            var handle = Dlfcn.dlopen(library, 0);
            var rv = Dlfcn.GetStringConstant(handle, name);
            Dlfcn.dlclose(handle);
            return rv;
        }
    }
}
