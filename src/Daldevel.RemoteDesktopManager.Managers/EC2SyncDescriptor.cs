using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class EC2SyncDescriptor : SyncTypeDescriptor
	{
		private const string DefaultRegion = "us-east-1";
		private const string ApiVersion = "2016-11-15";

		public EC2SyncDescriptor()
			: base(SyncConnectionType.AmazonEC2, "Amazon EC2", "SyncAmazonEC2")
		{
		}

		public override void Sync(SyncConnectionResult result, Connection connection)
		{
			var action = new SyncConnectionAction(connection);

			try
			{
				var region = ToSystemName(connection.Aws.DefaultRegionEndpoint == AmazonRegionEndpoint.Default ? OptionManager.Options.DefaultAWSConsoleRegion : connection.Aws.DefaultRegionEndpoint);
				var instances = DescribeInstances(connection.Aws.AccessKeyId, connection.Aws.SecretAccessKey, region);
				var source = connection.ID.ToString();
				var existing = ConnectionManager.Connections.Where(c => c != null && c.CreationSource == source).ToList();
				var group = string.IsNullOrEmpty(connection.Sync.DestinationGroup) ? connection.Group : connection.Sync.DestinationGroup;

				foreach (var instance in instances)
				{
					if (existing.Any(c => string.Equals(c.Host, instance.Host, StringComparison.OrdinalIgnoreCase)))
					{
						continue;
					}

					action.NewConnections.Add(new Connection
					{
						ID = Guid.NewGuid(),
						Name = instance.Name,
						Host = instance.Host,
						Group = group ?? string.Empty,
						ConnectionType = instance.IsWindows ? Business.ConnectionType.RDPConfigured : Business.ConnectionType.SSHShell,
						CreationSource = source,
					});
				}

				foreach (var gone in existing.Where(c => !instances.Any(i => string.Equals(i.Host, c.Host, StringComparison.OrdinalIgnoreCase))))
				{
					if (string.IsNullOrEmpty(connection.Sync.EntryMismatchDestinationGroup))
					{
						action.DeletedConnections.Add(gone);
					}
					else
					{
						action.MovedConnections.Add(gone);
					}
				}
			}
			catch (Exception ex)
			{
				LogManager.LogError(ex);
			}
			finally
			{
				result.Complete(action);
			}
		}

		private sealed class Instance
		{
			public string Name;
			public string Host;
			public bool IsWindows;
		}

		// The running and stopped instances of the region, every page of the answer.
		// The region's system name, as the EC2 API takes it (USEast1 gives us-east-1).
		private static string ToSystemName(AmazonRegionEndpoint endpoint)
		{
			switch (endpoint)
			{
				case AmazonRegionEndpoint.Default:
					return DefaultRegion;
				case AmazonRegionEndpoint.CNNorthWest1:
					return "cn-northwest-1";
				case AmazonRegionEndpoint.USGovCloudWest1:
					return "us-gov-west-1";
			}

			var name = endpoint.ToString();
			return System.Text.RegularExpressions.Regex.Replace(name.Substring(0, 2) + "-" + name.Substring(2), "(?<=[a-z])(?=[A-Z0-9])", "-").ToLowerInvariant();
		}

		private static List<Instance> DescribeInstances(string accessKeyId, string secretAccessKey, string region)
		{
			var instances = new List<Instance>();
			string nextToken = null;

			do
			{
				var parameters = new SortedDictionary<string, string>(StringComparer.Ordinal)
				{
					{ "Action", "DescribeInstances" },
					{ "Version", ApiVersion },
				};

				if (!string.IsNullOrEmpty(nextToken))
				{
					parameters["NextToken"] = nextToken;
				}

				var document = XDocument.Parse(SignedGet(accessKeyId, secretAccessKey, region, parameters));

				foreach (var item in document.Descendants().Where(e => e.Name.LocalName == "instancesSet").SelectMany(e => e.Elements().Where(i => i.Name.LocalName == "item")))
				{
					var state = Child(Child(item, "instanceState"), "name");
					if (state == null || state.Value == "terminated" || state.Value == "shutting-down")
					{
						continue;
					}

					var id = Value(item, "instanceId");
					var host = new[] { Value(item, "ipAddress"), Value(item, "privateIpAddress"), Value(item, "dnsName") }.FirstOrDefault(h => !string.IsNullOrEmpty(h));
					if (string.IsNullOrEmpty(host))
					{
						continue;
					}

					var nameTag = Child(item, "tagSet")?.Elements().FirstOrDefault(t => Value(t, "key") == "Name");

					instances.Add(new Instance
					{
						Name = nameTag != null && !string.IsNullOrEmpty(Value(nameTag, "value")) ? Value(nameTag, "value") : id,
						Host = host,
						IsWindows = string.Equals(Value(item, "platform"), "windows", StringComparison.OrdinalIgnoreCase),
					});
				}

				nextToken = document.Root != null ? Value(document.Root, "nextToken") : null;
			}
			while (!string.IsNullOrEmpty(nextToken));

			return instances;
		}

		private static XElement Child(XElement element, string localName)
		{
			return element?.Elements().FirstOrDefault(e => e.Name.LocalName == localName);
		}

		private static string Value(XElement element, string localName)
		{
			return Child(element, localName)?.Value;
		}

		// A GET of the EC2 query API signed with AWS signature version 4.
		private static string SignedGet(string accessKeyId, string secretAccessKey, string region, SortedDictionary<string, string> parameters)
		{
			var host = "ec2." + region + ".amazonaws.com";
			var now = DateTime.UtcNow;
			var amzDate = now.ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);
			var date = now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
			var scope = date + "/" + region + "/ec2/aws4_request";

			var query = string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
			var canonicalRequest = "GET\n/\n" + query + "\nhost:" + host + "\nx-amz-date:" + amzDate + "\n\nhost;x-amz-date\n" + Hex(Sha256(new byte[0]));
			var stringToSign = "AWS4-HMAC-SHA256\n" + amzDate + "\n" + scope + "\n" + Hex(Sha256(Encoding.UTF8.GetBytes(canonicalRequest)));

			var key = Hmac(Encoding.UTF8.GetBytes("AWS4" + secretAccessKey), date);
			key = Hmac(key, region);
			key = Hmac(key, "ec2");
			key = Hmac(key, "aws4_request");
			var signature = Hex(Hmac(key, stringToSign));

			var request = (HttpWebRequest)WebRequest.Create("https://" + host + "/?" + query);
			request.Method = "GET";
			request.Headers["x-amz-date"] = amzDate;
			request.Headers["Authorization"] = "AWS4-HMAC-SHA256 Credential=" + accessKeyId + "/" + scope + ", SignedHeaders=host;x-amz-date, Signature=" + signature;

			using (var response = request.GetResponse())
			using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
			{
				return reader.ReadToEnd();
			}
		}

		private static byte[] Sha256(byte[] data)
		{
			using (var sha = SHA256.Create())
			{
				return sha.ComputeHash(data);
			}
		}

		private static byte[] Hmac(byte[] key, string data)
		{
			using (var hmac = new HMACSHA256(key))
			{
				return hmac.ComputeHash(Encoding.UTF8.GetBytes(data));
			}
		}

		private static string Hex(byte[] data)
		{
			return string.Concat(data.Select(b => b.ToString("x2", CultureInfo.InvariantCulture)));
		}
	}
}
