// Stands in for Dropbox.Api's DropboxClient: calls the Dropbox HTTP API v2 with the user's OAuth 2 access token.
// A route that the server refuses raises ApiException<TError> (409, the route's error), AuthException (401) or
// DropboxException; a network failure raises the WebException itself.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Dropbox.Api.Files;
using Dropbox.Api.Users;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dropbox.Api
{
	public class DropboxClient : IDisposable
	{
		internal const string ApiHost = "https://api.dropboxapi.com/2/";
		internal const string ContentHost = "https://content.dropboxapi.com/2/";

		private readonly string accessToken;

		public DropboxClient(string oauth2AccessToken)
		{
			accessToken = oauth2AccessToken ?? string.Empty;
			Users = new UsersUserRoutes(this);
			Files = new FilesUserRoutes(this);
		}

		public UsersUserRoutes Users { get; }

		public FilesUserRoutes Files { get; }

		/// <summary>An RPC route: a JSON argument in the body, a JSON result.</summary>
		internal Task<JObject> Rpc<TError>(string route, object argument) where TError : new()
		{
			return Task.Run(() =>
			{
				var body = argument == null ? null : Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(argument));
				var response = Send<TError>(ApiHost + route, body, argument == null ? null : "application/json", null);
				var text = Encoding.UTF8.GetString(response.Body);
				return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
			});
		}

		/// <summary>A content route: the argument in the Dropbox-API-Arg header, the file as the body.</summary>
		internal Task<ContentResponse> Content<TError>(string route, object argument, byte[] upload) where TError : new()
		{
			return Task.Run(() => Send<TError>(ContentHost + route, upload ?? new byte[0], "application/octet-stream", JsonConvert.SerializeObject(argument)));
		}

		private ContentResponse Send<TError>(string url, byte[] body, string contentType, string apiArg) where TError : new()
		{
			var request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = "POST";
			request.Headers[HttpRequestHeader.Authorization] = "Bearer " + accessToken;
			if (apiArg != null)
			{
				// Non-ASCII characters of the header travel as JSON escapes, as the API asks.
				request.Headers["Dropbox-API-Arg"] = EscapeNonAscii(apiArg);
			}

			if (contentType != null)
			{
				request.ContentType = contentType;
			}

			request.ContentLength = body?.Length ?? 0;
			if (body != null && body.Length > 0)
			{
				using (var stream = request.GetRequestStream())
				{
					stream.Write(body, 0, body.Length);
				}
			}

			try
			{
				using (var response = (HttpWebResponse)request.GetResponse())
				{
					return new ContentResponse(ReadAll(response), response.Headers["Dropbox-API-Result"]);
				}
			}
			catch (WebException ex) when (ex.Response is HttpWebResponse error)
			{
				var text = Encoding.UTF8.GetString(ReadAll(error));
				switch ((int)error.StatusCode)
				{
					case 401:
						throw new AuthException(text);
					case 409:
						string summary = null;
						try
						{
							summary = (string)JObject.Parse(text)["error_summary"];
						}
						catch (JsonException)
						{
						}

						throw new ApiException<TError>(new TError(), summary ?? text);
					default:
						throw new DropboxException(string.Format("{0} {1}: {2}", (int)error.StatusCode, error.StatusDescription, text));
				}
			}
		}

		private static byte[] ReadAll(WebResponse response)
		{
			using (var stream = response.GetResponseStream())
			using (var memory = new MemoryStream())
			{
				stream?.CopyTo(memory);
				return memory.ToArray();
			}
		}

		private static string EscapeNonAscii(string value)
		{
			var builder = new StringBuilder(value.Length);
			foreach (var c in value)
			{
				if (c > 127)
				{
					builder.AppendFormat("\\u{0:x4}", (int)c);
				}
				else
				{
					builder.Append(c);
				}
			}

			return builder.ToString();
		}

		public void Dispose()
		{
		}
	}

	/// <summary>The body of a content route and its JSON result header.</summary>
	internal class ContentResponse
	{
		public ContentResponse(byte[] body, string result)
		{
			Body = body;
			Result = result;
		}

		public byte[] Body { get; }

		public string Result { get; }
	}

	public class DropboxException : Exception
	{
		public DropboxException(string message) : base(message)
		{
		}
	}

	/// <summary>The access token is missing, expired or revoked.</summary>
	public class AuthException : DropboxException
	{
		public AuthException(string message) : base(message)
		{
		}
	}

	/// <summary>The route refused the call with its own error.</summary>
	public class ApiException<TError> : DropboxException
	{
		public ApiException(TError errorResponse, string message) : base(message)
		{
			ErrorResponse = errorResponse;
		}

		public TError ErrorResponse { get; }
	}
}
