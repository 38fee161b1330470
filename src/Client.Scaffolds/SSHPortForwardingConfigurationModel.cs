using System;
using System.Globalization;
using Daldevel.RemoteDesktopManager;
using Foundation;

namespace Client.Scaffolds
{
	public class SSHPortForwardingConfigurationModel : ObservableModel
	{
		private const char Separator = '|';

		private SSHPortForwardingLocation location;
		private SSHPortForwardingProtocol protocol;
		private int sourcePort;
		private string destinationHost = string.Empty;
		private int destinationPort;

		[Export("Location")]
		public int LocationValue
		{
			get { return (int)location; }
			set { Change("Location", () => location = (SSHPortForwardingLocation)value); }
		}

		public SSHPortForwardingLocation Location
		{
			get { return location; }
			set { LocationValue = (int)value; }
		}

		[Export("Protocol")]
		public int ProtocolValue
		{
			get { return (int)protocol; }
			set { Change("Protocol", () => protocol = (SSHPortForwardingProtocol)value); }
		}

		public SSHPortForwardingProtocol Protocol
		{
			get { return protocol; }
			set { ProtocolValue = (int)value; }
		}

		[Export("SourcePort")]
		public int SourcePort
		{
			get { return sourcePort; }
			set { Change("SourcePort", () => sourcePort = value); }
		}

		[Export("DestinationHost")]
		public string DestinationHost
		{
			get { return destinationHost; }
			set { Change("DestinationHost", () => destinationHost = value ?? string.Empty); }
		}

		[Export("DestinationPort")]
		public int DestinationPort
		{
			get { return destinationPort; }
			set { Change("DestinationPort", () => destinationPort = value); }
		}

		/// <summary>The port forward kept as a string, or null when the string isn't one.</summary>
		public static SSHPortForwardingConfigurationModel FromString(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return null;
			}

			var parts = value.Split(Separator);
			if (parts.Length != 5
				|| !Enum.TryParse(parts[0], out SSHPortForwardingLocation parsedLocation)
				|| !Enum.TryParse(parts[1], out SSHPortForwardingProtocol parsedProtocol)
				|| !int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out var parsedSourcePort))
			{
				return null;
			}

			int.TryParse(parts[4], NumberStyles.Integer, CultureInfo.InvariantCulture, out var parsedDestinationPort);

			return new SSHPortForwardingConfigurationModel
			{
				location = parsedLocation,
				protocol = parsedProtocol,
				sourcePort = parsedSourcePort,
				destinationHost = parts[3],
				destinationPort = parsedDestinationPort,
			};
		}

		/// <summary>The string the entry keeps.</summary>
		public static string AsString(SSHPortForwardingConfigurationModel model)
		{
			if (model == null)
			{
				return string.Empty;
			}

			return string.Join(Separator.ToString(), model.location, model.protocol,
				model.sourcePort.ToString(CultureInfo.InvariantCulture), model.destinationHost ?? string.Empty,
				model.destinationPort.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>The ssh command-line option of the port forward.</summary>
		public static string AsOSXCLIString(SSHPortForwardingConfigurationModel model)
		{
			if (model == null)
			{
				return string.Empty;
			}

			var family = model.protocol == SSHPortForwardingProtocol.IPv4 ? "-4 " : model.protocol == SSHPortForwardingProtocol.IPv6 ? "-6 " : string.Empty;
			var source = model.sourcePort.ToString(CultureInfo.InvariantCulture);
			switch (model.location)
			{
				case SSHPortForwardingLocation.Dynamic:
					return $"{family}-D {source}";
				case SSHPortForwardingLocation.Remote:
					return $"{family}-R {source}:{model.destinationHost}:{model.destinationPort.ToString(CultureInfo.InvariantCulture)}";
				default:
					return $"{family}-L {source}:{model.destinationHost}:{model.destinationPort.ToString(CultureInfo.InvariantCulture)}";
			}
		}
	}
}
