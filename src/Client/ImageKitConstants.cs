using System;
using Daldevel.RemoteDesktopManager;
using Foundation;
using ObjCRuntime;


namespace Client
{
	public static class ImageKitConstants
	{
		static readonly Lazy<NSString> _IKImageBrowserNSImageRepresentationType = new Lazy<NSString>(() => _GetConstant(c67b90ba0f74c5c010e1349bc35cb2671.cdb4e4dafdd283303a7a2ae4ad7df810c(225220)));

		public static NSString IKImageBrowserNSImageRepresentationType =>  _IKImageBrowserNSImageRepresentationType.Value;
		
		static NSString _GetConstant (string name)
		{
			return _GetConstant(name, c67b90ba0f74c5c010e1349bc35cb2671.cdb4e4dafdd283303a7a2ae4ad7df810c(16170));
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
