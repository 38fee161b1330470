using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public class LocalSessionRecorder : ISessionRecorder
	{
		public const string FileSignature = "RDMREC1";

		private readonly object sync = new object();
		private readonly Stopwatch stopwatch = new Stopwatch();
		private readonly int frameRate;
		private readonly string connectionID;
		private readonly Guid sessionRecordingID;
		private readonly string repositoryID;
		private readonly string host;
		private readonly int connectionType;
		private readonly string fileName;
		private readonly SessionRecordingType sessionRecordingType;
		private BinaryWriter writer;

		public LocalSessionRecorder(RecorderTimer timer, int width, int height, int frameRate, string connectionID, Guid sessionRecordingID,
			string repositoryID, string host, int connectionType, string fileName, SessionRecordingType sessionRecordingType)
		{
			Timer = timer;
			Width = width;
			Height = height;
			this.frameRate = frameRate;
			this.connectionID = connectionID ?? string.Empty;
			this.sessionRecordingID = sessionRecordingID;
			this.repositoryID = repositoryID ?? string.Empty;
			this.host = host ?? string.Empty;
			this.connectionType = connectionType;
			this.fileName = fileName;
			this.sessionRecordingType = sessionRecordingType;
		}

		public RecorderTimer Timer { get; private set; }

		public int Width { get; private set; }

		public int Height { get; private set; }

		/// <summary>The time recorded so far.</summary>
		public TimeSpan RecordingTime { get; private set; }

		public int FrameCount { get; private set; }

		public bool StartRecording()
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return false;
			}

			try
			{
				var directory = Path.GetDirectoryName(fileName);
				if (!string.IsNullOrEmpty(directory))
				{
					Directory.CreateDirectory(directory);
				}

				var stream = new GZipStream(File.Create(fileName), CompressionMode.Compress);
				lock (sync)
				{
					writer = new BinaryWriter(stream);
					writer.Write(FileSignature);
					writer.Write(connectionID);
					writer.Write(sessionRecordingID.ToString());
					writer.Write(repositoryID);
					writer.Write(host);
					writer.Write(connectionType);
					writer.Write((int)sessionRecordingType);
					writer.Write(Width);
					writer.Write(Height);
					writer.Write(frameRate);
				}

				stopwatch.Restart();
				return true;
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
			{
				LogManager.LogSilentError(ex);
				writer = null;
				return false;
			}
		}

		public void RecordFrame(CGBitmapContext frame)
		{
			if (frame == null)
			{
				return;
			}

			lock (sync)
			{
				if (writer == null)
				{
					return;
				}

				var rowLength = Width * 4;
				var row = new byte[rowLength];
				writer.Write(stopwatch.ElapsedMilliseconds);
				for (var y = 0; y < Height; y++)
				{
					Array.Clear(row, 0, rowLength);
					if (y < frame.Height && frame.Data != IntPtr.Zero)
					{
						var length = (int)Math.Min(rowLength, Math.Min(frame.BytesPerRow, frame.Width * 4));
						Marshal.Copy(IntPtr.Add(frame.Data, (int)(y * frame.BytesPerRow)), row, 0, length);
					}

					writer.Write(row);
				}

				FrameCount++;
			}
		}

		public void UpdateRecordingTime()
		{
			RecordingTime = stopwatch.Elapsed;
		}

		public void EndRecording()
		{
			lock (sync)
			{
				if (writer == null)
				{
					return;
				}

				stopwatch.Stop();
				RecordingTime = stopwatch.Elapsed;
				writer.Write(-1L);
				writer.Write((long)RecordingTime.TotalMilliseconds);
				writer.Dispose();
				writer = null;
			}
		}
	}
}
