using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
	public class ClientForConnectionTypeAttribute : Attribute
	{
		public ClientForConnectionTypeAttribute(Type descriptorType)
		{
			DescriptorType = descriptorType;
		}

		public Type DescriptorType { get; private set; }
	}
}
