namespace Daldevel.RemoteDesktopManager.Business
{
	using Daldevel.Protocols;

	public static class ProtocolEnumExtensions
	{
		public static NetworkFamilyHint ToNetworkFamilyHint(this InternetProtocol internetProtocol)
		{
			switch (internetProtocol)
			{
				case InternetProtocol.IPv4:
					return NetworkFamilyHint.IPv4;
				case InternetProtocol.IPv6:
					return NetworkFamilyHint.IPv6;
				default:
					return NetworkFamilyHint.Default;
			}
		}

		public static ProxyType ToProtocolsProxyType(this FtpProxyType proxyType)
		{
			switch (proxyType)
			{
				case FtpProxyType.Http:
					return ProxyType.Http;
				case FtpProxyType.Socks4:
					return ProxyType.Socks4;
				case FtpProxyType.Socks5:
					return ProxyType.Socks5;
				default:
					return ProxyType.None;
			}
		}

		// The name of the protocol as the protocol pop-up shows it.
		public static string GetNameValue(this JumpDesktopProtocol protocol)
		{
			return protocol.ToString();
		}
	}
}
