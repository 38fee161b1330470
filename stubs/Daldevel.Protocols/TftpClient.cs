// Stands in for Daldevel.Protocols' TftpClient: TFTP (RFC 1350) over UDP, octet or netascii mode, 512-byte blocks.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Daldevel.Protocols
{
	public class TftpClient : FileTransferClient
	{
		private const int BlockSize = 512;
		private const int Retries = 5;
		private IPEndPoint m_server;

		protected override string ProtocolName
		{
			get { return "tftp"; }
		}

		protected override int DefaultPort
		{
			get { return 69; }
		}

		// TFTP has no session: connecting resolves the server's address.
		protected override void Open()
		{
			m_server = new IPEndPoint(ProxySocket.Resolve(Host, NetworkFamilyHint.Default), Port);
		}

		protected override void Close()
		{
			m_server = null;
		}

		protected override void DownloadFile(string remotePath, string localPath, TransferMode mode, Action<ulong, ulong> progress, CancellationToken cancel)
		{
			using (var udp = new UdpClient(m_server.AddressFamily))
			using (var file = new FileStream(localPath + ".part", FileMode.Create, FileAccess.Write))
			{
				udp.Client.ReceiveTimeout = 3000;
				var request = Request(1, remotePath, mode);
				udp.Send(request, request.Length, m_server);
				WriteLog(LogType.Verbose, LogLevel.Verbose, "RRQ " + remotePath);

				ushort expected = 1;
				ulong total = 0;
				byte[] lastSent = request;
				IPEndPoint peer = m_server;
				int tries = 0;
				while (true)
				{
					cancel.ThrowIfCancellationRequested();
					byte[] packet;
					var from = new IPEndPoint(IPAddress.Any, 0);
					try
					{
						packet = udp.Receive(ref from);
					}
					catch (SocketException ex) when (ex.SocketErrorCode == SocketError.TimedOut)
					{
						if (++tries > Retries)
							throw new TimeoutException("The TFTP server does not answer.");
						udp.Send(lastSent, lastSent.Length, peer);
						continue;
					}

					CheckError(packet);
					if (Opcode(packet) != 3)
						continue;
					if (expected == 1)
						peer = from;
					var block = (ushort)((packet[2] << 8) | packet[3]);
					if (block == expected)
					{
						var data = packet.Length - 4;
						file.Write(packet, 4, data);
						total += (ulong)data;
						progress(total, 0);
						expected++;
						tries = 0;
						lastSent = Ack(block);
						udp.Send(lastSent, lastSent.Length, peer);
						if (data < BlockSize)
							break;
					}
					else
					{
						var ack = Ack(block);
						udp.Send(ack, ack.Length, peer);
					}
				}
				progress(total, total);
			}

			if (File.Exists(localPath))
				File.Delete(localPath);
			File.Move(localPath + ".part", localPath);
			if (mode == TransferMode.Ascii)
				File.WriteAllText(localPath, File.ReadAllText(localPath).Replace("\r\n", "\n"));
		}

		protected override void UploadFile(string localPath, string remotePath, TransferMode mode, Action<ulong, ulong> progress, CancellationToken cancel)
		{
			byte[] content = mode == TransferMode.Ascii
				? Encoding.ASCII.GetBytes(File.ReadAllText(localPath).Replace("\r\n", "\n").Replace("\n", "\r\n"))
				: File.ReadAllBytes(localPath);
			var size = (ulong)content.Length;

			using (var udp = new UdpClient(m_server.AddressFamily))
			{
				udp.Client.ReceiveTimeout = 3000;
				var packet = Request(2, remotePath, mode);
				IPEndPoint peer = m_server;
				ushort block = 0;
				int offset = 0;
				bool last = false;
				int tries = 0;
				udp.Send(packet, packet.Length, peer);
				WriteLog(LogType.Verbose, LogLevel.Verbose, "WRQ " + remotePath);

				while (true)
				{
					cancel.ThrowIfCancellationRequested();
					byte[] answer;
					var from = new IPEndPoint(IPAddress.Any, 0);
					try
					{
						answer = udp.Receive(ref from);
					}
					catch (SocketException ex) when (ex.SocketErrorCode == SocketError.TimedOut)
					{
						if (++tries > Retries)
							throw new TimeoutException("The TFTP server does not answer.");
						udp.Send(packet, packet.Length, peer);
						continue;
					}

					CheckError(answer);
					if (Opcode(answer) != 4)
						continue;
					if (block == 0)
						peer = from;
					var acked = (ushort)((answer[2] << 8) | answer[3]);
					if (acked != block)
						continue;
					if (last)
						break;

					tries = 0;
					block++;
					var count = Math.Min(BlockSize, content.Length - offset);
					packet = new byte[4 + count];
					packet[1] = 3;
					packet[2] = (byte)(block >> 8);
					packet[3] = (byte)block;
					Buffer.BlockCopy(content, offset, packet, 4, count);
					offset += count;
					last = count < BlockSize;
					udp.Send(packet, packet.Length, peer);
					progress((ulong)offset, size);
				}
			}
		}

		protected override CompletionCode ToCompletionCode(Exception ex)
		{
			if (ex is TimeoutException)
				return CompletionCode.Timeout;
			if (ex is FileNotFoundException)
				return CompletionCode.FileNotFound;
			if (ex is UnauthorizedAccessException)
				return CompletionCode.AccessDenied;
			var socket = ex as SocketException;
			if (socket != null)
				return socket.SocketErrorCode == SocketError.HostNotFound ? CompletionCode.HostNotFound : CompletionCode.ConnectionFailed;
			if (ex is IOException)
				return CompletionCode.ProtocolError;
			return CompletionCode.Failed;
		}

		private static byte[] Request(byte opcode, string path, TransferMode mode)
		{
			var name = Encoding.ASCII.GetBytes(path ?? string.Empty);
			var modeName = Encoding.ASCII.GetBytes(mode == TransferMode.Ascii ? "netascii" : "octet");
			var packet = new byte[2 + name.Length + 1 + modeName.Length + 1];
			packet[1] = opcode;
			Buffer.BlockCopy(name, 0, packet, 2, name.Length);
			Buffer.BlockCopy(modeName, 0, packet, 3 + name.Length, modeName.Length);
			return packet;
		}

		private static byte[] Ack(ushort block)
		{
			return new byte[] { 0, 4, (byte)(block >> 8), (byte)block };
		}

		private static int Opcode(byte[] packet)
		{
			return packet.Length < 4 ? 0 : (packet[0] << 8) | packet[1];
		}

		private static void CheckError(byte[] packet)
		{
			if (Opcode(packet) != 5)
				return;
			var code = (packet[2] << 8) | packet[3];
			var message = Encoding.ASCII.GetString(packet, 4, Math.Max(0, packet.Length - 5));
			switch (code)
			{
				case 1: throw new FileNotFoundException(message);
				case 2: throw new UnauthorizedAccessException(message);
				default: throw new IOException("TFTP error " + code + ": " + message);
			}
		}
	}
}
