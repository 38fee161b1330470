// Stands in for Daldevel.Protocols' PlayerTerminal: plays a terminal session recording (.trp, as TerminalControl
// records it) in a terminal view, with start, stop and seek.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using AppKit;

namespace Daldevel.Protocols
{
	public class PlayerTerminal : BaseTerminal
	{
		public class Info
		{
			// Length of the recording in milliseconds.
			public long TotalTime { get; set; }
			// The longest line shown, in characters.
			public int MaxWidth { get; set; }
			public int Columns { get; set; }
			public int Rows { get; set; }
		}

		private sealed class Chunk
		{
			public long Time;
			public byte[] Data;
		}

		private readonly object m_lock = new object();
		private List<Chunk> m_chunks = new List<Chunk>();
		private int m_next;
		private long m_position;
		private Thread m_thread;
		private volatile bool m_playing;

		public PlayerTerminal()
		{
			HorizontalScroller = new NSView();
			VerticalScroller = new NSView();
		}

		public string PlaybackPath { get; set; }

		public long PlayerTotalTime { get; private set; }

		public NSView HorizontalScroller { get; private set; }
		public NSView VerticalScroller { get; private set; }

		// The position while playing, in milliseconds.
		public event EventHandler<long> CurrentPlayTime;
		public event EventHandler PlayStopped;

		// Loads the recording; the terminal shows its beginning.
		public override bool Connect()
		{
			try
			{
				var chunks = Load(PlaybackPath);
				lock (m_lock)
				{
					m_chunks = chunks;
					PlayerTotalTime = chunks.Count == 0 ? 0 : chunks[chunks.Count - 1].Time;
				}
				MoveTo(0);
				IsConnected = true;
				DisconnectionReason = CompletionCode.Success;
				RaiseConnected();
				return true;
			}
			catch (Exception ex)
			{
				DisconnectionReason = ex is FileNotFoundException || ex is DirectoryNotFoundException ? CompletionCode.FileNotFound : CompletionCode.ProtocolError;
				WriteLog(LogType.Error, LogLevel.Error, "Unable to read the recording: " + ex.Message);
				RaiseDisconnected();
				return false;
			}
		}

		public override void Disconnect()
		{
			Stop();
			lock (m_lock)
			{
				m_chunks = new List<Chunk>();
				PlayerTotalTime = 0;
			}
			TerminalControl.Clear();
			IsConnected = false;
			DisconnectionReason = CompletionCode.Success;
			RaiseDisconnected();
		}

		// A recording takes no input.
		public override void Send(string text)
		{
		}

		public void Start()
		{
			if (m_playing)
				return;
			m_playing = true;
			m_thread = new Thread(Play) { IsBackground = true, Name = "PlayerTerminal" };
			m_thread.Start();
		}

		public void Stop()
		{
			m_playing = false;
			var thread = m_thread;
			if (thread != null && thread != Thread.CurrentThread)
				thread.Join(1000);
		}

		// Shows the session as it was at the given time, in milliseconds.
		public void MoveTo(long time)
		{
			lock (m_lock)
			{
				TerminalControl.Clear();
				m_next = 0;
				while (m_next < m_chunks.Count && m_chunks[m_next].Time <= time)
				{
					var chunk = m_chunks[m_next++];
					TerminalControl.Feed(chunk.Data, 0, chunk.Data.Length);
				}
				m_position = Math.Max(0, Math.Min(time, PlayerTotalTime));
			}
		}

		private void Play()
		{
			var started = DateTime.UtcNow;
			long from;
			lock (m_lock)
				from = m_position;

			while (m_playing)
			{
				long now = from + (long)(DateTime.UtcNow - started).TotalMilliseconds;
				bool ended;
				lock (m_lock)
				{
					while (m_next < m_chunks.Count && m_chunks[m_next].Time <= now)
					{
						var chunk = m_chunks[m_next++];
						TerminalControl.Feed(chunk.Data, 0, chunk.Data.Length);
					}
					m_position = Math.Min(now, PlayerTotalTime);
					ended = m_next >= m_chunks.Count;
				}
				CurrentPlayTime?.Invoke(this, m_position);
				if (ended)
					break;
				Thread.Sleep(50);
			}

			m_playing = false;
			m_thread = null;
			PlayStopped?.Invoke(this, EventArgs.Empty);
		}

		public static Info GetSessionInfo(string path)
		{
			var info = new Info { Columns = 80, Rows = 24 };
			var header = File.ReadLines(path).FirstOrDefault() ?? string.Empty;
			var parts = header.Split(' ');
			int value;
			if (parts.Length >= 3 && int.TryParse(parts[1], out value))
				info.Columns = value;
			if (parts.Length >= 3 && int.TryParse(parts[2], out value))
				info.Rows = value;

			var chunks = Load(path);
			info.TotalTime = chunks.Count == 0 ? 0 : chunks[chunks.Count - 1].Time;
			var filter = new Vt100Filter();
			var decoder = Encoding.UTF8.GetDecoder();
			var text = string.Empty;
			foreach (var chunk in chunks)
			{
				var chars = new char[decoder.GetCharCount(chunk.Data, 0, chunk.Data.Length)];
				decoder.GetChars(chunk.Data, 0, chunk.Data.Length, chars, 0);
				text = filter.Apply(text, new string(chars));
				var last = text.LastIndexOf('\n');
				if (last > 0)
				{
					info.MaxWidth = Math.Max(info.MaxWidth, text.Substring(0, last).Split('\n').Max(l => l.Length));
					text = text.Substring(last + 1);
				}
			}
			info.MaxWidth = Math.Max(info.MaxWidth, text.Length);
			return info;
		}

		private static List<Chunk> Load(string path)
		{
			if (string.IsNullOrEmpty(path))
				throw new FileNotFoundException("No recording to play.");

			var chunks = new List<Chunk>();
			using (var reader = new StreamReader(path, Encoding.UTF8))
			{
				var header = reader.ReadLine();
				if (header == null || !header.StartsWith(TerminalRecorder.Header, StringComparison.Ordinal))
					throw new InvalidDataException("Not a terminal recording: " + path);
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					var tab = line.IndexOf('\t');
					long time;
					if (tab <= 0 || !long.TryParse(line.Substring(0, tab), out time))
						continue;
					chunks.Add(new Chunk { Time = time, Data = Convert.FromBase64String(line.Substring(tab + 1)) });
				}
			}
			return chunks;
		}
	}
}
