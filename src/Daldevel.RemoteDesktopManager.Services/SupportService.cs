/*
 * Answers connection-support questions by passing each descriptor or sub-type string straight to
 * SupportManager; the class has no access modifier, so it is internal to its assembly.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	class SupportService : ISupportService
	{
		public string ServiceName
		{
			get { return "SupportService"; }
		}

		public bool IsAddSupport(IConnectionTypeDescriptor descriptor)
		{
			return SupportManager.IsAddSupport(descriptor);
		}

		public bool IsSubTypeSupported(string subType)
		{
			return SupportManager.IsSubTypeSupported(subType);
		}

		public bool IsSupported(IConnectionTypeDescriptor descriptor)
		{
			return SupportManager.IsSupported(descriptor);
		}
	}
}
