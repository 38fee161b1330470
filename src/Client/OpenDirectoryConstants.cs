/*
 * Lazily resolves a single NSString constant through Dlfcn. It opens the library named by a
 * string-table entry, reads the symbol whose name also comes from the table, and closes the
 * handle.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Foundation;
using ObjCRuntime;


namespace Client
{
	public static class OpenDirectoryConstants
	{
		const string _odFrameworkPath = "/System/Library/Frameworks/OpenDirectory.framework/OpenDirectory";
		static readonly Lazy<NSString> _kODRecordTypeUsers = new Lazy<NSString>(() => _GetConstant(RecoveredStringTable.Get(225299)));

		/// <summary>
		/// The first access triggers the native lookup, and later reads return the cached NSString.
		/// </summary>
		public static NSString kODRecordTypeUsers =>   _kODRecordTypeUsers.Value;
		
		static NSString _GetConstant (string name)
		{
			return _GetConstant(name, RecoveredStringTable.Get(16336));
		}

		static NSString _GetConstant (string name, string library)
		{
			var handle = Dlfcn.dlopen(library, 0);
			var rv = Dlfcn.GetStringConstant(handle, name);
			Dlfcn.dlclose(handle);
			return rv;
		}
	}
}
