// Stands in for Rebex (a paid library, not used here): Rebex.Net.Sftp bound to an Ssh session, handing on to
// SSH.NET's SFTP client (on a session of its own with the same login).
using System;
using System.IO;

namespace Rebex.Net
{
	public class Sftp : IDisposable
	{
		private Renci.SshNet.SftpClient m_client;

		public bool IsConnected
		{
			get { return m_client != null && m_client.IsConnected; }
		}

		public void Bind(SshSession session)
		{
			if (session == null || !session.IsAuthenticated)
				throw new InvalidOperationException("The SSH session is not logged in.");
			m_client = new Renci.SshNet.SftpClient(session.CreateConnectionInfo(null, this));
			session.Attach(m_client);
			m_client.Connect();
		}

		// Downloads a remote file to a local path; returns the number of bytes transferred.
		public long GetFile(string remotePath, string localPath)
		{
			if (m_client == null)
				throw new InvalidOperationException("Not bound to a session.");
			using (var file = File.Create(localPath))
			{
				m_client.DownloadFile(remotePath, file);
				return file.Length;
			}
		}

		public void Disconnect()
		{
			if (m_client != null)
			{
				m_client.Disconnect();
				m_client.Dispose();
				m_client = null;
			}
		}

		public void Dispose()
		{
			Disconnect();
		}
	}
}
