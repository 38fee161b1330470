// Stands in for the TeamPass client library: reads items of a TeamPass server through its REST API
// (GET <host>/api/index.php/read/items/<id>?apikey=<key>, a JSON list of items).
using System;
using System.IO;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;

namespace TeamPassManagement
{
	[DataContract]
	public class TeamPassItem
	{
		[DataMember(Name = "id")]
		public string Id { get; set; }

		[DataMember(Name = "label")]
		public string Label { get; set; }

		[DataMember(Name = "login")]
		public string Login { get; set; }

		[DataMember(Name = "pw")]
		public string Password { get; set; }

		[DataMember(Name = "url")]
		public string Url { get; set; }
	}

	public static class TeamPassHelper
	{
		/// <summary>The address of the TeamPass server.</summary>
		public static string Uri { get; set; }

		/// <summary>The API key the server gave this program.</summary>
		public static string ApiKey { get; set; }

		public static async Task<TeamPassItem[]> GetItemInformation(string id)
		{
			if (string.IsNullOrEmpty(Uri))
				throw new InvalidOperationException("The TeamPass server is not set.");

			var address = Uri.TrimEnd('/') + "/api/index.php/read/items/" + System.Uri.EscapeDataString(id ?? string.Empty) + "?apikey=" + System.Uri.EscapeDataString(ApiKey ?? string.Empty);

			using (var client = new HttpClient())
			{
				var json = await client.GetStringAsync(address).ConfigureAwait(false);
				var serializer = new DataContractJsonSerializer(typeof(TeamPassItem[]));

				using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
				{
					return (TeamPassItem[])serializer.ReadObject(stream);
				}
			}
		}
	}
}
