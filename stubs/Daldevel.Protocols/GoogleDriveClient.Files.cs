// Stands in for Daldevel.Protocols' GoogleDriveClient: the files of the signed-in drive through the Drive v3 API, addressed
// by their IDs ("root" for My Drive): list a folder, download, upload, create a folder, rename, delete (to the trash).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Daldevel.Protocols
{
	public partial class GoogleDriveClient
	{
		private const string FilesEndpoint = "https://www.googleapis.com/drive/v3/files";
		private const string UploadEndpoint = "https://www.googleapis.com/upload/drive/v3/files";

		[DataContract]
		private sealed class FileList
		{
			[DataMember(Name = "files")] public GoogleDriveItem[] Files;
			[DataMember(Name = "nextPageToken")] public string NextPageToken;
		}

		// The files and folders in the folder, or null when the listing fails (LastError says why).
		public GoogleDriveItem[] ListFolder(string folderId)
		{
			var items = new List<GoogleDriveItem>();
			string pageToken = null;
			do
			{
				var query = "q=" + Uri.EscapeDataString($"'{(folderId ?? "root").Replace("'", "\\'")}' in parents and trashed=false")
					+ "&fields=" + Uri.EscapeDataString("nextPageToken,files(id,name,mimeType,size,modifiedTime)")
					+ "&pageSize=1000"
					+ (pageToken == null ? string.Empty : "&pageToken=" + Uri.EscapeDataString(pageToken));
				var list = Send<FileList>(HttpMethod.Get, FilesEndpoint + "?" + query, null);
				if (list == null)
					return null;
				if (list.Files != null)
					items.AddRange(list.Files);
				pageToken = list.NextPageToken;
			}
			while (!string.IsNullOrEmpty(pageToken));
			return items.ToArray();
		}

		public CompletionCode DownloadFile(string fileId, string localPath)
		{
			try
			{
				if (!EnsureAccessToken())
					return CompletionCode.AuthenticationFailed;

				using (var http = new HttpClient(CreateHandler()))
				using (var request = Authorized(HttpMethod.Get, $"{FilesEndpoint}/{Uri.EscapeDataString(fileId)}?alt=media"))
				using (var response = http.SendAsync(request).GetAwaiter().GetResult())
				{
					if (!response.IsSuccessStatusCode)
					{
						LastError = response.ReasonPhrase;
						return CompletionCode.Failed;
					}

					using (var file = File.Create(localPath))
						response.Content.CopyToAsync(file).GetAwaiter().GetResult();
				}

				return CompletionCode.Success;
			}
			catch (Exception ex)
			{
				LastError = ex.GetBaseException().Message;
				return CompletionCode.Failed;
			}
		}

		// Uploads the local file into the folder; the new item, or null when it fails.
		public GoogleDriveItem UploadFile(string localPath, string parentId)
		{
			if (string.IsNullOrEmpty(localPath) || !File.Exists(localPath))
				return null;

			var metadata = $"{{\"name\":{Quote(Path.GetFileName(localPath))},\"parents\":[{Quote(parentId ?? "root")}]}}";
			var content = new MultipartContent("related");
			content.Add(new StringContent(metadata, Encoding.UTF8, "application/json"));
			var file = new ByteArrayContent(File.ReadAllBytes(localPath));
			file.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
			content.Add(file);
			return Send<GoogleDriveItem>(HttpMethod.Post, UploadEndpoint + "?uploadType=multipart&fields=id,name,mimeType,size,modifiedTime", content);
		}

		public GoogleDriveItem CreateFolder(string name, string parentId)
		{
			var body = $"{{\"name\":{Quote(name)},\"mimeType\":{Quote(GoogleDriveItem.FolderMimeType)},\"parents\":[{Quote(parentId ?? "root")}]}}";
			return Send<GoogleDriveItem>(HttpMethod.Post, FilesEndpoint + "?fields=id,name,mimeType,size,modifiedTime", new StringContent(body, Encoding.UTF8, "application/json"));
		}

		public bool Rename(string fileId, string name)
		{
			return Rename(fileId, name, false);
		}

		// Moves the file or folder to the trash.
		public bool Delete(string fileId)
		{
			return Rename(fileId, null, true);
		}

		private bool Rename(string fileId, string name, bool trash)
		{
			var body = trash ? "{\"trashed\":true}" : $"{{\"name\":{Quote(name)}}}";
			return Send<GoogleDriveItem>(new HttpMethod("PATCH"), $"{FilesEndpoint}/{Uri.EscapeDataString(fileId)}?fields=id", new StringContent(body, Encoding.UTF8, "application/json")) != null;
		}

		private T Send<T>(HttpMethod method, string uri, HttpContent content) where T : class
		{
			try
			{
				if (!EnsureAccessToken())
					return null;

				using (var http = new HttpClient(CreateHandler()))
				using (var request = Authorized(method, uri))
				{
					request.Content = content;
					using (var response = http.SendAsync(request).GetAwaiter().GetResult())
					{
						var body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
						if (!response.IsSuccessStatusCode)
						{
							LastError = Encoding.UTF8.GetString(body);
							return null;
						}

						return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(new MemoryStream(body));
					}
				}
			}
			catch (Exception ex)
			{
				LastError = ex.GetBaseException().Message;
				return null;
			}
		}

		// Signs in again (refresh token) when there is no access token or it is about to end.
		private bool EnsureAccessToken()
		{
			if (!string.IsNullOrEmpty(AccessToken) && DateTime.UtcNow.AddMinutes(1) < AccessTokenExpiry)
				return true;
			return Connect() == CompletionCode.Success;
		}

		private HttpRequestMessage Authorized(HttpMethod method, string uri)
		{
			var request = new HttpRequestMessage(method, uri);
			request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", AccessToken);
			return request;
		}

		private static string Quote(string value)
		{
			var builder = new StringBuilder("\"");
			foreach (var c in value ?? string.Empty)
			{
				switch (c)
				{
					case '"': builder.Append("\\\""); break;
					case '\\': builder.Append("\\\\"); break;
					case '\n': builder.Append("\\n"); break;
					case '\r': builder.Append("\\r"); break;
					case '\t': builder.Append("\\t"); break;
					default:
						if (c < ' ')
							builder.Append("\\u").Append(((int)c).ToString("x4"));
						else
							builder.Append(c);
						break;
				}
			}
			return builder.Append('"').ToString();
		}
	}
}
