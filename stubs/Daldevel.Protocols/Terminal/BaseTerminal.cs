// Stands in for Daldevel.Protocols' terminal view: a view holding the terminal control, the session's settings and
// events. A session terminal (SSH, Telnet) connects on a thread of its own and shows what it receives.
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using AppKit;
using CoreGraphics;

namespace Daldevel.Protocols
{
	// What the program asks of an open terminal (scripts, broadcast input).
	public interface IDaldevelTerminal
	{
		TerminalControl TerminalControl { get; }

		bool IsConnected { get; }

		void Send(string text);

		void Send(IntPtr text, int textSize, byte isNumPad, byte isCtrl, int keyCode);
	}

	public abstract class BaseTerminal : NSView, IDaldevelTerminal
	{
		protected BaseTerminal()
		{
			TerminalControl = new TerminalControl();
			TerminalControl.Frame = new CGRect(0, 0, 300, 200);
			TerminalControl.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			AddSubview(TerminalControl);
			TerminalControl.Printed += text => Log?.Invoke(this, LogType.Data, text);
		}

		public TerminalControl TerminalControl { get; private set; }

		public string Host { get; set; }
		public int Port { get; set; }
		public string User { get; set; }
		public SecretString Password { get; set; }

		// 0: errors and connection messages only; higher shows more of the protocol.
		public short VerboseLevel { get; set; }
		// Whether connection messages are shown in the terminal too (off when the session is logged to a file).
		public bool LogToTerminal { get; set; } = true;

		public string ExpectedPasswordPrompt { get; set; }
		public NetworkFamilyHint InternetProtocol { get; set; }

		public bool IsConnected { get; protected set; }
		public CompletionCode DisconnectionReason { get; protected set; }

		public event EventHandler Connected;
		public event EventHandler Disconnected;
		public event LogEventHandler Log;

		public abstract bool Connect();

		public abstract void Disconnect();

		public abstract void Send(string text);

		public void Send(IntPtr text, int textSize, byte isNumPad, byte isCtrl, int keyCode)
		{
			if (text == IntPtr.Zero || textSize <= 0)
				return;
			var bytes = new byte[textSize];
			Marshal.Copy(text, bytes, 0, textSize);
			Send(Encoding.UTF8.GetString(bytes));
		}

		public override bool BecomeFirstResponder()
		{
			return TerminalControl.BecomeFirstResponder();
		}

		protected void RaiseConnected()
		{
			Connected?.Invoke(this, EventArgs.Empty);
		}

		protected void RaiseDisconnected()
		{
			Disconnected?.Invoke(this, EventArgs.Empty);
		}

		protected void WriteLog(LogType type, LogLevel level, string message)
		{
			if (level > LogLevel.Normal && (short)level > VerboseLevel)
				return;
			Log?.Invoke(this, type, message + Environment.NewLine);
			if (LogToTerminal && (VerboseLevel > 0 || type == LogType.Error))
				TerminalControl.WriteLine(message);
		}
	}

	// A terminal over a byte stream: connects on its own thread, shows what it reads and writes what is typed.
	public abstract class StreamTerminal : BaseTerminal
	{
		private Thread m_thread;
		private volatile bool m_closing;

		protected StreamTerminal()
		{
			TerminalControl.Typed += bytes =>
			{
				if (IsConnected)
					SafeWrite(bytes, 0, bytes.Length);
				else
					OnTypedWhileConnecting(bytes);
			};
		}

		// Starts connecting; Connected or Disconnected tells how it went.
		public override bool Connect()
		{
			if (m_thread != null)
				return false;
			if (string.IsNullOrEmpty(Host))
			{
				DisconnectionReason = CompletionCode.HostNotFound;
				WriteLog(LogType.Error, LogLevel.Error, "No host to connect to.");
				RaiseDisconnected();
				return false;
			}

			m_closing = false;
			DisconnectionReason = CompletionCode.Success;
			m_thread = new Thread(Run) { IsBackground = true, Name = GetType().Name };
			m_thread.Start();
			return true;
		}

		// Ends the session; Disconnected follows (Success once connected, Aborted while connecting).
		public override void Disconnect()
		{
			if (m_thread == null)
				return;
			m_closing = true;
			try
			{
				CloseSession();
			}
			catch (Exception)
			{
			}
		}

		public override void Send(string text)
		{
			if (!string.IsNullOrEmpty(text) && IsConnected)
			{
				var bytes = Encoding.UTF8.GetBytes(text);
				SafeWrite(bytes, 0, bytes.Length);
			}
		}

		protected abstract void Open();

		// Reads what the server sent; 0 at the end of the session.
		protected abstract int Read(byte[] buffer);

		protected abstract void Write(byte[] data, int offset, int count);

		protected abstract void CloseSession();

		protected abstract CompletionCode ToCompletionCode(Exception ex);

		// Called with what the server sent, before it is shown; returns the bytes to show.
		protected virtual int OnReceived(byte[] buffer, int count)
		{
			return count;
		}

		protected virtual void OnTypedWhileConnecting(byte[] bytes)
		{
		}

		protected bool IsClosing
		{
			get { return m_closing; }
		}

		private void Run()
		{
			bool opened = false;
			try
			{
				WriteLog(LogType.Info, LogLevel.Normal, string.Format("Connecting to {0}:{1}", Host, Port));
				Open();
				opened = true;
				IsConnected = true;
				WriteLog(LogType.Info, LogLevel.Normal, "Connected to " + Host);
				RaiseConnected();

				var buffer = new byte[16384];
				int count;
				while (!m_closing && (count = Read(buffer)) > 0)
				{
					count = OnReceived(buffer, count);
					if (count > 0)
						TerminalControl.Feed(buffer, 0, count);
				}
				DisconnectionReason = CompletionCode.Success;
			}
			catch (Exception ex)
			{
				if (m_closing)
					DisconnectionReason = opened ? CompletionCode.Success : CompletionCode.Aborted;
				else
				{
					DisconnectionReason = ToCompletionCode(ex);
					WriteLog(LogType.Error, LogLevel.Error, string.Format("Disconnected ({0}): {1}", DisconnectionReason, ex.Message));
				}
			}
			finally
			{
				IsConnected = false;
				try
				{
					CloseSession();
				}
				catch (Exception)
				{
				}
				m_thread = null;
				WriteLog(LogType.Info, LogLevel.Normal, "Disconnected from " + Host);
				RaiseDisconnected();
			}
		}

		private void SafeWrite(byte[] data, int offset, int count)
		{
			try
			{
				Write(data, offset, count);
			}
			catch (Exception ex)
			{
				WriteLog(LogType.Error, LogLevel.Error, "Unable to send: " + ex.Message);
			}
		}
	}
}
