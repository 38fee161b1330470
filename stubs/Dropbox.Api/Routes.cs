// Stands in for Dropbox.Api's users and files routes and their results: the current account, and a file's
// metadata, download and upload.
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Dropbox.Api.Users
{
	public class UsersUserRoutes
	{
		private readonly DropboxClient client;

		internal UsersUserRoutes(DropboxClient client)
		{
			this.client = client;
		}

		public async Task<FullAccount> GetCurrentAccountAsync()
		{
			var json = await client.Rpc<GetAccountError>("users/get_current_account", null).ConfigureAwait(false);
			return new FullAccount((string)json["account_id"], (string)json["email"]);
		}
	}

	public class FullAccount
	{
		public FullAccount(string accountId, string email)
		{
			AccountId = accountId;
			Email = email;
		}

		public string AccountId { get; }

		public string Email { get; }
	}

	public class GetAccountError
	{
	}
}

namespace Dropbox.Api.Files
{
	public class FilesUserRoutes
	{
		private readonly DropboxClient client;

		internal FilesUserRoutes(DropboxClient client)
		{
			this.client = client;
		}

		public async Task<Metadata> GetMetadataAsync(string path)
		{
			var json = await client.Rpc<GetMetadataError>("files/get_metadata", new { path }).ConfigureAwait(false);
			return Metadata.FromJson(json);
		}

		public async Task<IDownloadResponse<FileMetadata>> DownloadAsync(string path)
		{
			var response = await client.Content<DownloadError>("files/download", new { path }, null).ConfigureAwait(false);
			var metadata = string.IsNullOrEmpty(response.Result) ? new FileMetadata() : (FileMetadata)Metadata.FromJson(JObject.Parse(response.Result), "file");
			return new DownloadResponse<FileMetadata>(metadata, response.Body);
		}

		public async Task<FileMetadata> UploadAsync(string path, WriteMode mode, bool autorename, DateTime? clientModified, bool mute, Stream body)
		{
			byte[] bytes;
			using (var memory = new MemoryStream())
			{
				body.CopyTo(memory);
				bytes = memory.ToArray();
			}

			var argument = new JObject
			{
				["path"] = path,
				["mode"] = (mode ?? WriteMode.Add.Instance).Tag,
				["autorename"] = autorename,
				["mute"] = mute
			};
			if (clientModified.HasValue)
			{
				// The API takes whole seconds in UTC.
				argument["client_modified"] = clientModified.Value.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
			}

			var response = await client.Content<UploadError>("files/upload", argument, bytes).ConfigureAwait(false);
			var text = System.Text.Encoding.UTF8.GetString(response.Body);
			return (FileMetadata)Metadata.FromJson(JObject.Parse(text), "file");
		}
	}

	public interface IDownloadResponse<T> : IDisposable
	{
		T Response { get; }

		Task<byte[]> GetContentAsByteArrayAsync();

		Task<Stream> GetContentAsStreamAsync();
	}

	internal class DownloadResponse<T> : IDownloadResponse<T>
	{
		private readonly byte[] content;

		public DownloadResponse(T response, byte[] content)
		{
			Response = response;
			this.content = content;
		}

		public T Response { get; }

		public Task<byte[]> GetContentAsByteArrayAsync()
		{
			return Task.FromResult(content);
		}

		public Task<Stream> GetContentAsStreamAsync()
		{
			return Task.FromResult<Stream>(new MemoryStream(content, false));
		}

		public void Dispose()
		{
		}
	}

	public class Metadata
	{
		public string Name { get; internal set; } = string.Empty;

		public string PathDisplay { get; internal set; }

		public string PathLower { get; internal set; }

		public bool IsFile => this is FileMetadata;

		public bool IsFolder => this is FolderMetadata;

		public FileMetadata AsFile => this as FileMetadata;

		public FolderMetadata AsFolder => this as FolderMetadata;

		internal static Metadata FromJson(JObject json, string defaultTag = null)
		{
			var tag = (string)json[".tag"] ?? defaultTag;
			Metadata result;
			if (tag == "file")
			{
				var file = new FileMetadata();
				var serverModified = json["server_modified"];
				if (serverModified != null && serverModified.Type != JTokenType.Null)
				{
					file.ServerModified = serverModified.Type == JTokenType.Date
						? ((DateTime)serverModified).ToUniversalTime()
						: DateTime.Parse((string)serverModified, null, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);
				}

				file.Size = (ulong?)json["size"] ?? 0;
				result = file;
			}
			else if (tag == "folder")
			{
				result = new FolderMetadata();
			}
			else
			{
				result = new Metadata();
			}

			result.Name = (string)json["name"] ?? string.Empty;
			result.PathDisplay = (string)json["path_display"];
			result.PathLower = (string)json["path_lower"];
			return result;
		}
	}

	public class FileMetadata : Metadata
	{
		public DateTime ServerModified { get; internal set; }

		public ulong Size { get; internal set; }
	}

	public class FolderMetadata : Metadata
	{
	}

	/// <summary>What an upload does when the file exists: add beside it, or overwrite it.</summary>
	public class WriteMode
	{
		private WriteMode(string tag)
		{
			Tag = tag;
		}

		internal string Tag { get; }

		public sealed class Add
		{
			public static readonly WriteMode Instance = new WriteMode("add");
		}

		public sealed class Overwrite
		{
			public static readonly WriteMode Instance = new WriteMode("overwrite");
		}
	}

	public class GetMetadataError
	{
	}

	public class DownloadError
	{
	}

	public class UploadError
	{
	}
}
