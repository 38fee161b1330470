// Stands in for Dropbox.Api's users and files routes and their results: the current account; a file's metadata,
// download and upload; folder listing, creation; copy, move and delete.
using System;
using System.Collections.Generic;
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
			return new FullAccount((string)json["account_id"], (string)json["email"], new Name((string)json["name"]?["display_name"]));
		}
	}

	public class FullAccount
	{
		public FullAccount(string accountId, string email, Name name)
		{
			AccountId = accountId;
			Email = email;
			Name = name;
		}

		public string AccountId { get; }

		public string Email { get; }

		public Name Name { get; }
	}

	public class Name
	{
		public Name(string displayName)
		{
			DisplayName = displayName ?? string.Empty;
		}

		public string DisplayName { get; }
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

		/// <summary>The entries of a folder ("" or "/" for the root), all pages of the listing.</summary>
		public async Task<ListFolderResult> ListFolderAsync(string path, bool recursive = false, bool includeMediaInfo = false, bool includeDeleted = false, bool includeHasExplicitSharedMembers = false)
		{
			var result = new ListFolderResult();
			var json = await client.Rpc<ListFolderError>("files/list_folder", new JObject
			{
				["path"] = path == "/" ? string.Empty : path ?? string.Empty,
				["recursive"] = recursive,
				["include_media_info"] = includeMediaInfo,
				["include_deleted"] = includeDeleted,
				["include_has_explicit_shared_members"] = includeHasExplicitSharedMembers
			}).ConfigureAwait(false);

			while (true)
			{
				foreach (JObject entry in (JArray)json["entries"] ?? new JArray())
				{
					result.Entries.Add(Metadata.FromJson(entry));
				}

				result.Cursor = (string)json["cursor"];
				if (!((bool?)json["has_more"] ?? false))
				{
					return result;
				}

				json = await client.Rpc<ListFolderContinueError>("files/list_folder/continue", new { cursor = result.Cursor }).ConfigureAwait(false);
			}
		}

		public async Task<Metadata> CreateFolderAsync(string path, bool autorename = false)
		{
			var json = await client.Rpc<CreateFolderError>("files/create_folder_v2", new { path, autorename }).ConfigureAwait(false);
			return Metadata.FromJson((JObject)json["metadata"], "folder");
		}

		public async Task<Metadata> DeleteAsync(string path)
		{
			var json = await client.Rpc<DeleteError>("files/delete_v2", new { path }).ConfigureAwait(false);
			return Metadata.FromJson((JObject)json["metadata"]);
		}

		public async Task<Metadata> CopyAsync(string fromPath, string toPath, bool allowSharedFolder = false, bool autorename = false)
		{
			var json = await client.Rpc<RelocationError>("files/copy_v2", new { from_path = fromPath, to_path = toPath, allow_shared_folder = allowSharedFolder, autorename }).ConfigureAwait(false);
			return Metadata.FromJson((JObject)json["metadata"]);
		}

		public async Task<Metadata> MoveAsync(string fromPath, string toPath, bool allowSharedFolder = false, bool autorename = false)
		{
			var json = await client.Rpc<RelocationError>("files/move_v2", new { from_path = fromPath, to_path = toPath, allow_shared_folder = allowSharedFolder, autorename }).ConfigureAwait(false);
			return Metadata.FromJson((JObject)json["metadata"]);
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

		/// <summary>A date of the API (ISO 8601, UTC); MinValue when absent.</summary>
		private static DateTime ReadDate(JToken value)
		{
			if (value == null || value.Type == JTokenType.Null)
			{
				return DateTime.MinValue;
			}

			return value.Type == JTokenType.Date
				? ((DateTime)value).ToUniversalTime()
				: DateTime.Parse((string)value, null, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);
		}

		internal static Metadata FromJson(JObject json, string defaultTag = null)
		{
			if (json == null)
			{
				return new Metadata();
			}

			var tag = (string)json[".tag"] ?? defaultTag;
			Metadata result;
			if (tag == "file")
			{
				var file = new FileMetadata();
				file.ServerModified = ReadDate(json["server_modified"]);

				file.Size = (ulong?)json["size"] ?? 0;
				file.ClientModified = ReadDate(json["client_modified"]);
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

		public DateTime ClientModified { get; internal set; }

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

	public class ListFolderResult
	{
		public List<Metadata> Entries { get; } = new List<Metadata>();

		public string Cursor { get; internal set; }
	}

	public class ListFolderError
	{
	}

	public class ListFolderContinueError
	{
	}

	public class CreateFolderError
	{
	}

	public class DeleteError
	{
	}

	public class RelocationError
	{
	}

	public class DownloadError
	{
	}

	public class UploadError
	{
	}
}
