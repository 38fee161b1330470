using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Amazon;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class AwsManager
	{
		private const string ApiVersion = "2016-11-15";
		private const string Service = "ec2";

		private static readonly HttpClient httpClient = new HttpClient();

		/// <summary>The account and region an EC2 call is made with.</summary>
		public class AwsApiCallInfo
		{
			public RegionEndpoint Endpoint { get; set; }

			public string AccessKeyId { get; set; }

			public string SecretAccessKey { get; set; }
		}

		/// <summary>The error an EC2 call returned (its code and message), or that the call met.</summary>
		public class AwsErrorInfo
		{
			public string ErrorCode { get; set; }

			public string Message { get; set; }
		}

		public class AwsImage
		{
			public string ImageId { get; set; }

			public string Name { get; set; }

			public string Description { get; set; }

			public string Platform { get; set; }

			public string State { get; set; }

			public string OwnerId { get; set; }
		}

		public class AwsSecurityGroup
		{
			public string GroupId { get; set; }

			public string GroupName { get; set; }

			public string Description { get; set; }

			public string VpcId { get; set; }

			public string OwnerId { get; set; }
		}

		public class AwsKeyPair
		{
			public string KeyName { get; set; }

			public string KeyFingerprint { get; set; }
		}

		#region Queries

		/// <summary>The instances of the region (all but the terminated ones).</summary>
		public static List<AwsInstance> GetRunningInstancesWrapped(AwsApiCallInfo info, out AwsErrorInfo error)
		{
			var result = new List<AwsInstance>();
			var parameters = new Dictionary<string, string>
			{
				{ "Filter.1.Name", "instance-state-name" },
				{ "Filter.1.Value.1", "pending" },
				{ "Filter.1.Value.2", "running" },
				{ "Filter.1.Value.3", "stopping" },
				{ "Filter.1.Value.4", "stopped" },
				{ "Filter.1.Value.5", "shutting-down" },
			};

			var response = Call(info, "DescribeInstances", parameters, out error);
			if (response == null)
			{
				return result;
			}

			foreach (var instance in Elements(response, "instancesSet").SelectMany(set => Children(set, "item")))
			{
				var tags = Children(Element(instance, "tagSet"), "item")
					.Select(tag => new KeyValuePair<string, string>(Value(tag, "key"), Value(tag, "value")))
					.ToList();

				result.Add(new AwsInstance
				{
					InstanceId = Value(instance, "instanceId"),
					Name = tags.Where(t => t.Key == "Name").Select(t => t.Value).FirstOrDefault(),
					InstanceType = Value(instance, "instanceType"),
					State = Value(Element(instance, "instanceState"), "name"),
					Platform = Value(instance, "platform"),
					KeyName = Value(instance, "keyName"),
					PublicDnsName = Value(instance, "dnsName"),
					PrivateDnsName = Value(instance, "privateDnsName"),
					PublicIpAddress = Value(instance, "ipAddress"),
					PrivateIpAddress = Value(instance, "privateIpAddress"),
					GroupId = string.Join(", ", Children(Element(instance, "groupSet"), "item").Select(g => Value(g, "groupId"))),
					Tags = string.Join(", ", tags.Select(t => t.Key + "=" + t.Value)),
				});
			}

			return result;
		}

		/// <summary>The images (AMIs) of these owners ("amazon", "self", an account ID...).</summary>
		public static List<AwsImage> GetAmi(AwsApiCallInfo info, List<string> owners, out AwsErrorInfo error)
		{
			var parameters = new Dictionary<string, string>();
			var index = 1;
			foreach (var owner in owners ?? new List<string>())
			{
				parameters["Owner." + index++] = owner;
			}

			var response = Call(info, "DescribeImages", parameters, out error);
			if (response == null)
			{
				return new List<AwsImage>();
			}

			return Children(Element(response.Root, "imagesSet"), "item").Select(image => new AwsImage
			{
				ImageId = Value(image, "imageId"),
				Name = Value(image, "name"),
				Description = Value(image, "description"),
				Platform = Value(image, "platform"),
				State = Value(image, "imageState"),
				OwnerId = Value(image, "imageOwnerId"),
			}).ToList();
		}

		/// <summary>
		/// The security groups of the region; an account ID among the owners keeps the groups of those accounts only.
		/// </summary>
		public static List<AwsSecurityGroup> GetSecurityGroups(AwsApiCallInfo info, List<string> owners, ref AwsErrorInfo error)
		{
			var parameters = new Dictionary<string, string>();
			var accounts = (owners ?? new List<string>()).Where(o => o.Length > 0 && o.All(char.IsDigit)).ToList();
			if (accounts.Count > 0)
			{
				parameters["Filter.1.Name"] = "owner-id";
				for (var i = 0; i < accounts.Count; i++)
				{
					parameters["Filter.1.Value." + (i + 1)] = accounts[i];
				}
			}

			var response = Call(info, "DescribeSecurityGroups", parameters, out error);
			if (response == null)
			{
				return new List<AwsSecurityGroup>();
			}

			return Children(Element(response.Root, "securityGroupInfo"), "item").Select(group => new AwsSecurityGroup
			{
				GroupId = Value(group, "groupId"),
				GroupName = Value(group, "groupName"),
				Description = Value(group, "groupDescription"),
				VpcId = Value(group, "vpcId"),
				OwnerId = Value(group, "ownerId"),
			}).ToList();
		}

		public static List<AwsKeyPair> GetKeyPairs(AwsApiCallInfo info, ref AwsErrorInfo error)
		{
			var response = Call(info, "DescribeKeyPairs", new Dictionary<string, string>(), out error);
			if (response == null)
			{
				return new List<AwsKeyPair>();
			}

			return Children(Element(response.Root, "keySet"), "item").Select(key => new AwsKeyPair
			{
				KeyName = Value(key, "keyName"),
				KeyFingerprint = Value(key, "keyFingerprint"),
			}).ToList();
		}

		#endregion

		#region Instance actions

		public static bool StartInstance(AwsApiCallInfo info, string instanceId, out AwsErrorInfo error)
		{
			return InstanceAction(info, "StartInstances", instanceId, out error);
		}

		public static bool StopInstance(AwsApiCallInfo info, string instanceId, out AwsErrorInfo error)
		{
			return InstanceAction(info, "StopInstances", instanceId, out error);
		}

		public static bool RebootInstance(AwsApiCallInfo info, string instanceId, out AwsErrorInfo error)
		{
			return InstanceAction(info, "RebootInstances", instanceId, out error);
		}

		public static bool TerminateInstance(AwsApiCallInfo info, string instanceId, out AwsErrorInfo error)
		{
			return InstanceAction(info, "TerminateInstances", instanceId, out error);
		}

		private static bool InstanceAction(AwsApiCallInfo info, string action, string instanceId, out AwsErrorInfo error)
		{
			if (string.IsNullOrEmpty(instanceId))
			{
				error = new AwsErrorInfo { ErrorCode = "MissingParameter", Message = "No instance is selected." };
				return false;
			}

			return Call(info, action, new Dictionary<string, string> { { "InstanceId.1", instanceId } }, out error) != null;
		}

		#endregion

		#region Entries

		/// <summary>An entry that opens the instance (RDP for Windows, SSH for the others), its host the instance's address.</summary>
		public static Connection CreateConnectionForInstance(AwsInstance instance)
		{
			if (instance == null)
			{
				return null;
			}

			var connection = ConnectionManager.CreateConnectionInstance(instance.IsWindows ? ConnectionType.RDPConfigured : ConnectionType.SSHShell, true);
			connection.Name = instance.NameOrDnsName;
			connection.Host = !string.IsNullOrEmpty(instance.PublicDnsName) ? instance.PublicDnsName
				: !string.IsNullOrEmpty(instance.PublicIpAddress) ? instance.PublicIpAddress
				: !string.IsNullOrEmpty(instance.PrivateDnsName) ? instance.PrivateDnsName
				: instance.PrivateIpAddress;

			if (!instance.IsWindows && connection.Terminal != null)
			{
				connection.Terminal.Host = connection.Host;
			}

			return connection;
		}

		/// <summary>Adds to the data source an entry that opens the instance.</summary>
		public static void CreateConnection(AwsInstance instance)
		{
			var connection = CreateConnectionForInstance(instance);
			if (connection == null)
			{
				return;
			}

			var connectionService = Kernel.ConnectionService;
			connectionService.SaveConnection(connectionService.DataSource, connection);
			connectionService.RefreshConnections();
		}

		/// <summary>Opens the instance at once, without saving an entry.</summary>
		public static void QuickConnect(AwsInstance instance)
		{
			var connection = CreateConnectionForInstance(instance);
			if (connection != null)
			{
				ConnectionManager.OpenConnection(connection);
			}
		}

		#endregion

		#region EC2 query API

		private static XDocument Call(AwsApiCallInfo info, string action, IDictionary<string, string> parameters, out AwsErrorInfo error)
		{
			error = null;
			if (info == null || string.IsNullOrEmpty(info.AccessKeyId) || string.IsNullOrEmpty(info.SecretAccessKey))
			{
				error = new AwsErrorInfo { ErrorCode = "AuthFailure", Message = "The access key ID and the secret access key are required." };
				return null;
			}

			var region = (info.Endpoint ?? RegionEndpoint.USEast1).SystemName;
			var host = "ec2." + region + ".amazonaws.com" + (region.StartsWith("cn-", StringComparison.Ordinal) ? ".cn" : string.Empty);

			var query = new SortedDictionary<string, string>(StringComparer.Ordinal)
			{
				{ "Action", action },
				{ "Version", ApiVersion },
			};
			foreach (var parameter in parameters)
			{
				query[parameter.Key] = parameter.Value;
			}

			var canonicalQuery = string.Join("&", query.Select(p => Encode(p.Key) + "=" + Encode(p.Value)));
			var now = DateTime.UtcNow;
			var amzDate = now.ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);
			var date = now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
			var payloadHash = Hex(Sha256(string.Empty));

			var canonicalRequest = "GET\n/\n" + canonicalQuery + "\nhost:" + host + "\nx-amz-date:" + amzDate + "\n\nhost;x-amz-date\n" + payloadHash;
			var scope = date + "/" + region + "/" + Service + "/aws4_request";
			var stringToSign = "AWS4-HMAC-SHA256\n" + amzDate + "\n" + scope + "\n" + Hex(Sha256(canonicalRequest));

			var signingKey = Hmac(Hmac(Hmac(Hmac(Encoding.UTF8.GetBytes("AWS4" + info.SecretAccessKey), date), region), Service), "aws4_request");
			var signature = Hex(Hmac(signingKey, stringToSign));

			var request = new HttpRequestMessage(HttpMethod.Get, "https://" + host + "/?" + canonicalQuery);
			request.Headers.TryAddWithoutValidation("x-amz-date", amzDate);
			request.Headers.TryAddWithoutValidation("Authorization", "AWS4-HMAC-SHA256 Credential=" + info.AccessKeyId + "/" + scope + ", SignedHeaders=host;x-amz-date, Signature=" + signature);

			try
			{
				var response = httpClient.SendAsync(request).GetAwaiter().GetResult();
				var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				var document = string.IsNullOrEmpty(body) ? new XDocument() : XDocument.Parse(body);

				if (!response.IsSuccessStatusCode)
				{
					var firstError = document.Descendants().FirstOrDefault(e => e.Name.LocalName == "Error");
					error = new AwsErrorInfo
					{
						ErrorCode = firstError == null ? ((int)response.StatusCode).ToString(CultureInfo.InvariantCulture) : Value(firstError, "Code"),
						Message = firstError == null ? response.ReasonPhrase : Value(firstError, "Message"),
					};
					return null;
				}

				return document;
			}
			catch (Exception ex)
			{
				Kernel.LogService.LogError(ex);
				error = new AwsErrorInfo { ErrorCode = ex.GetType().Name, Message = ex.Message };
				return null;
			}
		}

		private static string Encode(string value)
		{
			var builder = new StringBuilder();
			foreach (var b in Encoding.UTF8.GetBytes(value ?? string.Empty))
			{
				var c = (char)b;
				if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~')
				{
					builder.Append(c);
				}
				else
				{
					builder.Append('%').Append(b.ToString("X2", CultureInfo.InvariantCulture));
				}
			}

			return builder.ToString();
		}

		private static byte[] Sha256(string text)
		{
			using (var sha = SHA256.Create())
			{
				return sha.ComputeHash(Encoding.UTF8.GetBytes(text));
			}
		}

		private static byte[] Hmac(byte[] key, string text)
		{
			using (var hmac = new HMACSHA256(key))
			{
				return hmac.ComputeHash(Encoding.UTF8.GetBytes(text));
			}
		}

		private static string Hex(byte[] bytes)
		{
			return string.Concat(bytes.Select(b => b.ToString("x2", CultureInfo.InvariantCulture)));
		}

		private static IEnumerable<XElement> Elements(XDocument document, string localName)
		{
			return document.Descendants().Where(e => e.Name.LocalName == localName);
		}

		private static XElement Element(XContainer parent, string localName)
		{
			return parent == null ? null : parent.Elements().FirstOrDefault(e => e.Name.LocalName == localName);
		}

		private static IEnumerable<XElement> Children(XContainer parent, string localName)
		{
			return parent == null ? Enumerable.Empty<XElement>() : parent.Elements().Where(e => e.Name.LocalName == localName);
		}

		private static string Value(XContainer parent, string localName)
		{
			var element = Element(parent, localName);
			return element == null ? null : element.Value;
		}

		#endregion
	}
}
