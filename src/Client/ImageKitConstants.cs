/*
 * Lazily resolves one NSString constant. It looks up a symbol name from RecoveredStringTable in a
 * library whose path also comes from the table, and it opens the library, reads the symbol, then
 * closes it again through Dlfcn.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Foundation;
using ObjCRuntime;


namespace Client
{
	public static class ImageKitConstants
	{
		static readonly Lazy<NSString> _IKImageBrowserNSImageRepresentationType = new Lazy<NSString>(() => _GetConstant(RecoveredStringTable.Get(225220)));

		public static NSString IKImageBrowserNSImageRepresentationType =>  _IKImageBrowserNSImageRepresentationType.Value;
		
		static NSString _GetConstant (string name)
		{
			return _GetConstant(name, RecoveredStringTable.Get(16170));
		}

		/// <summary>
		/// Opens a fresh handle on each call, and the Lazy field makes sure this runs only once.
		/// </summary>
		static NSString _GetConstant (string name, string library)
		{
			var handle = Dlfcn.dlopen(library, 0);
			var rv = Dlfcn.GetStringConstant(handle, name);
			Dlfcn.dlclose(handle);
			return rv;
		}
	}
}
