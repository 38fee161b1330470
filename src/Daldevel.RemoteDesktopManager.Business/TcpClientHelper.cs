/*
 * Opens a TCP connection within a time limit by running the blocking TcpClient constructor on a
 * background thread and waiting for that thread up to the timeout. The worker records the client
 * and a success flag, or the exception, in fields that Connect reads after the wait. Connect then
 * returns the client, rethrows the worker's exception, or throws TimeoutException when neither was
 * recorded.
 */
using Microsoft.Win32;
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class TcpClientHelper
    {
        private bool _connectSuccess;
        private TcpClient _tcpClient;
        private Exception _lastConnectException;

        public TcpClientHelper(string hostname, int port, int timeout_milliseconds)
        {
            Hostname = hostname;
            Port = port;
            TimeoutMilliseconds = timeout_milliseconds;
        }

        private readonly string Hostname;
        private readonly Int32 Port;
        private readonly int TimeoutMilliseconds;

        public TcpClient Connect()
        {
            // Reset so that a second Connect on the same instance does not report the previous
            // attempt's outcome.
            _connectSuccess = false;
            _lastConnectException = null;

            Thread beginConnectThread = new Thread(new ThreadStart(this.BeginConnect));
            // A background thread still blocked in connecting does not keep the process alive.
            beginConnectThread.IsBackground = true;
            beginConnectThread.Start();
            // The join result is ignored; only the fields decide the outcome. For example, with a
            // 3000 ms timeout and a constructor still waiting after that, neither field is set and
            // the timeout branch runs.
            var joinResult = beginConnectThread.Join(TimeoutMilliseconds);

            if (_connectSuccess)
            {
                beginConnectThread.Abort();
                return _tcpClient;
            }
            else if (_lastConnectException != null)
            {
                beginConnectThread.Abort();
                throw _lastConnectException;
            }
            else
            {
                beginConnectThread.Abort();
                throw new System.TimeoutException(String.Format("Failed to connect to : Host {0}, at port {1}", Hostname, Port));
            }
        }

        protected void BeginConnect()
        {
            try
            {
                // The constructor resolves the host and connects synchronously; the client is
                // assigned before the flag is set.
                this._tcpClient = new TcpClient(Hostname, Port);
                this._connectSuccess = true;
            }
            catch (Exception ex)
            {
                _lastConnectException = ex;
            }
        }
    }
}
