// Stands in for Daldevel.Protocols' terminal control: the text view of a terminal session. It keeps the text it
// receives in its text storage (escape sequences of VT100/xterm taken out), records it when asked, and hands on
// what the user types (OnSend, then to the session).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace Daldevel.Protocols
{
	public static class VT100Terminal
	{
		// Whether copying from a terminal gives plain text rather than attributed text.
		public static bool CopyAsPlainText { get; set; }
	}

	public class TerminalControl : NSTextView
	{
		private readonly object m_lock = new object();
		private readonly NSColor[] m_palette = new NSColor[16];
		private readonly Vt100Filter m_filter = new Vt100Filter();
		private readonly Decoder m_decoder = Encoding.UTF8.GetDecoder();
		private TerminalRecorder m_recorder;

		public TerminalControl()
		{
			Editable = false;
		}

		// What the user typed: the UTF-8 bytes and the key's flags, before they go to the session.
		public event TerminalSendEventHandler OnSend;

		internal event Action<byte[]> Typed;

		// Raised with each piece of received text when PrintOutput is set (the session's formatted output log).
		internal event Action<string> Printed;

		public bool PrintOutput { get; set; }

		// The number of lines kept above the screen.
		public int BackscrollMax { get; set; } = 2000;

		public bool ResetScrollOnDisplay { get; set; }

		public NSColor DefaultBackground { get; set; }
		public NSColor DefaultForeground { get; set; }
		public NSColor CursorBackground { get; set; }
		public NSColor CursorForeground { get; set; }

		public int Columns { get; set; } = 80;
		public int Rows { get; set; } = 24;

		public bool IsRecording
		{
			get { return m_recorder != null; }
		}

		// The received text as shown, without escape sequences.
		public string Text
		{
			get
			{
				lock (m_lock)
					return TextStorage.Value;
			}
		}

		public void SetColor(SSHTerminalColor color, NSColor value)
		{
			m_palette[(int)color] = value;
		}

		public void SetFont(string name, float size)
		{
			Font = NSFont.FromFontName(string.IsNullOrEmpty(name) ? "Courier" : name, size);
		}

		public void RecordStart(string path)
		{
			RecordStop();
			if (string.IsNullOrEmpty(path))
				return;
			m_recorder = new TerminalRecorder(path, Columns, Rows);
		}

		public void RecordStop()
		{
			var recorder = m_recorder;
			m_recorder = null;
			recorder?.Dispose();
		}

		// Shows bytes received from the session.
		internal void Feed(byte[] data, int offset, int count)
		{
			m_recorder?.Write(data, offset, count);
			var chars = new char[m_decoder.GetCharCount(data, offset, count)];
			m_decoder.GetChars(data, offset, count, chars, 0);
			ShowText(new string(chars));
		}

		// Shows a line of the library's own (connection messages).
		internal void WriteLine(string message)
		{
			var bytes = Encoding.UTF8.GetBytes(message + "\r\n");
			Feed(bytes, 0, bytes.Length);
		}

		internal void ShowText(string text)
		{
			string shown;
			lock (m_lock)
			{
				shown = m_filter.Apply(TextStorage.Value, text);
				TextStorage.SetString(new NSAttributedString(TrimBackscroll(shown)));
			}
			if (PrintOutput)
				Printed?.Invoke(text);
		}

		internal void Clear()
		{
			lock (m_lock)
			{
				m_filter.Reset();
				TextStorage.SetString(new NSAttributedString(string.Empty));
			}
		}

		private string TrimBackscroll(string text)
		{
			var keep = Math.Max(BackscrollMax, 0) + Rows;
			int lines = 0;
			for (int i = text.Length - 1; i >= 0; i--)
			{
				if (text[i] == '\n' && ++lines > keep)
					return text.Substring(i + 1);
			}
			return text;
		}

		// Sends text as if typed.
		public void SendText(string text)
		{
			if (!string.IsNullOrEmpty(text))
				SendTyped(Encoding.UTF8.GetBytes(text), 0, 0, 0);
		}

		public override void InsertText(NSObject insertString)
		{
			SendText(insertString?.ToString());
		}

		public override void DoCommandBySelector(Selector selector)
		{
			switch (selector?.Name)
			{
				case "insertNewline:": SendText("\r"); break;
				case "insertTab:": SendText("\t"); break;
				case "deleteBackward:": SendText("\x7f"); break;
				case "deleteForward:": SendText("\x1b[3~"); break;
				case "cancelOperation:": SendText("\x1b"); break;
				case "moveUp:": SendText("\x1b[A"); break;
				case "moveDown:": SendText("\x1b[B"); break;
				case "moveRight:": SendText("\x1b[C"); break;
				case "moveLeft:": SendText("\x1b[D"); break;
			}
		}

		private void SendTyped(byte[] bytes, byte isNumPad, byte isCtrl, int keyCode)
		{
			var handler = OnSend;
			if (handler != null)
			{
				var pinned = GCHandle.Alloc(bytes, GCHandleType.Pinned);
				try
				{
					handler(pinned.AddrOfPinnedObject(), bytes.Length, isNumPad, isCtrl, keyCode);
				}
				finally
				{
					pinned.Free();
				}
			}
			Typed?.Invoke(bytes);
		}
	}

	// Takes the escape sequences out of terminal output and applies the few controls that change plain text.
	internal sealed class Vt100Filter
	{
		private enum State { Text, Escape, Csi, Osc, OscEscape, Charset }

		private State m_state;

		public void Reset()
		{
			m_state = State.Text;
		}

		public string Apply(string shown, string input)
		{
			var text = new StringBuilder(shown);
			foreach (var c in input)
			{
				switch (m_state)
				{
					case State.Text:
						if (c == '\x1b')
							m_state = State.Escape;
						else if (c == '\b')
						{
							if (text.Length > 0 && text[text.Length - 1] != '\n')
								text.Length--;
						}
						else if (c == '\n')
							text.Append('\n');
						else if (c == '\r' || c == '\a' || c == '\0' || c == '\x0e' || c == '\x0f')
						{
						}
						else
							text.Append(c);
						break;
					case State.Escape:
						if (c == '[')
							m_state = State.Csi;
						else if (c == ']')
							m_state = State.Osc;
						else if (c == '(' || c == ')' || c == '#')
							m_state = State.Charset;
						else
							m_state = State.Text;
						break;
					case State.Charset:
						m_state = State.Text;
						break;
					case State.Csi:
						if (c >= '@' && c <= '~')
						{
							m_state = State.Text;
							if (c == 'J')
								text.Length = 0;
						}
						break;
					case State.Osc:
						if (c == '\a')
							m_state = State.Text;
						else if (c == '\x1b')
							m_state = State.OscEscape;
						break;
					case State.OscEscape:
						m_state = c == '\\' ? State.Text : State.Osc;
						break;
				}
			}
			return text.ToString();
		}
	}

	// A terminal session recording (.trp): a "TRP1 columns rows" line, then one "milliseconds<TAB>base64 bytes"
	// line for each piece of output.
	internal sealed class TerminalRecorder : IDisposable
	{
		public const string Header = "TRP1";

		private readonly StreamWriter m_writer;
		private readonly DateTime m_start = DateTime.UtcNow;

		public TerminalRecorder(string path, int columns, int rows)
		{
			var folder = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(folder))
				Directory.CreateDirectory(folder);
			m_writer = new StreamWriter(path, false, new UTF8Encoding(false));
			m_writer.WriteLine(Header + " " + columns + " " + rows);
		}

		public void Write(byte[] data, int offset, int count)
		{
			lock (m_writer)
			{
				var elapsed = (long)(DateTime.UtcNow - m_start).TotalMilliseconds;
				m_writer.WriteLine(elapsed + "\t" + Convert.ToBase64String(data, offset, count));
				m_writer.Flush();
			}
		}

		public void Dispose()
		{
			lock (m_writer)
				m_writer.Dispose();
		}
	}
}
