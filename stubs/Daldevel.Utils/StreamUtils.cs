// Stands in for Daldevel.Utils.StreamUtils (the maker's stream helpers).
using System.IO;
using System.Net;
using System.Text;

namespace Daldevel.Utils
{
	public static class StreamUtils
	{
		public static void Copy(Stream source, Stream destination)
		{
			source.CopyTo(destination);
		}

		/// <summary>Downloads a text file; noCache asks that no cached copy be used.</summary>
		public static string ReadFileContentFromWeb(string url, bool noCache)
		{
			var request = WebRequest.Create(url);
			if (noCache)
			{
				request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
			}

			using (var response = request.GetResponse())
			using (var stream = response.GetResponseStream())
			using (var reader = new StreamReader(stream, Encoding.UTF8, true))
			{
				return reader.ReadToEnd();
			}
		}
	}
}
