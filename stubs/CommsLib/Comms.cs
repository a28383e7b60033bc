// Stand-in for the maker's comms library: one serial (System.IO.Ports) or TCP link, configured
// by the program, over which the protocol classes send their frames and read the replies.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Threading;

namespace CommsLib
{
    public class Comms
    {
        public enum ConnectionType { Serial, Ethernet }

        public enum TimeoutPolicy { MsgTimeout, Retry3Times, NoTimeout, BASED_ON_INCOMING_DATA, dontReceiveOutdatedReply }

        public enum PacketFormat { Untagged, RTU, DXM_A, Binary }

        public enum Errors { noError, Timeout, BadReply, NotConnected }

        private TimeoutPolicy _policy;
        private string _commPort;
        private ConnectionType _connType;
        private int _retries;
        private int _baudRate;
        private int _timeoutMsec;
        private Parity _parity;
        private CancellationToken _token;
        private string _ipAddress;
        private int _ipPort;
        private SerialPort _serialPort;
        private TcpClient _tcpClient;
        private Stream _stream;
        private readonly object _linkLock = new object();

        public Comms()
        {
        }

        internal ConnectionType LinkType { get { return _connType; } }

        /// <summary>Opens the configured link if it is not open.</summary>
        internal void EnsureOpen()
        {
            lock (_linkLock)
            {
                if (_stream == null)
                {
                    Open();
                }
            }
        }

        /// <summary>
        /// Keeps the settings and opens the link: the serial port, or for Ethernet a TCP connection
        /// to ipAddress:ipPort. A link already open with the same settings is kept. address is not
        /// used: each protocol message carries its own device address.
        /// </summary>
        public void ConfigureCommsWEth(TimeoutPolicy policy, int address, string commPort, ConnectionType connType, int retries, int baudRate,
            int timeoutMsec, Parity parity, CancellationToken token, string ipAddress, int ipPort)
        {
            lock (_linkLock)
            {
                bool sameLink = _stream != null && connType == _connType && (connType == ConnectionType.Ethernet
                    ? ipAddress == _ipAddress && ipPort == _ipPort
                    : commPort == _commPort && baudRate == _baudRate && parity == _parity);
                _policy = policy; _retries = retries; _timeoutMsec = timeoutMsec; _token = token;
                if (sameLink)
                {
                    return;
                }
                DisposeSerialPort();
                _commPort = commPort; _connType = connType; _baudRate = baudRate; _parity = parity; _ipAddress = ipAddress; _ipPort = ipPort;
                Open();
            }
        }

        /// <summary>Closes the link, serial or TCP.</summary>
        public void DisposeSerialPort()
        {
            lock (_linkLock)
            {
                _stream = null;
                _serialPort?.Dispose();
                _serialPort = null;
                _tcpClient?.Dispose();
                _tcpClient = null;
            }
        }

        private void Open()
        {
            try
            {
                if (_connType == ConnectionType.Ethernet)
                {
                    _tcpClient = new TcpClient();
                    if (!_tcpClient.ConnectAsync(_ipAddress, _ipPort).Wait(_timeoutMsec))
                    {
                        throw new TimeoutException();
                    }
                    _tcpClient.NoDelay = true;
                    _stream = _tcpClient.GetStream();
                }
                else
                {
                    _serialPort = new SerialPort(_commPort, _baudRate, _parity, 8, StopBits.One);
                    _serialPort.Open();
                    _stream = _serialPort.BaseStream;
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is AggregateException || e is TimeoutException
                || e is UnauthorizedAccessException || e is ArgumentException || e is InvalidOperationException)
            {
                Trace.WriteLine($"Comms: cannot open the {_connType} link: {e.Message}");
                DisposeSerialPort();
            }
        }

        /// <summary>
        /// Sends the request and reads the reply until isComplete says it is whole, within
        /// timeoutMsec (with BASED_ON_INCOMING_DATA, since the last byte came; NoTimeout means no
        /// retry, and the timeout still bounds the wait). Retry3Times tries three times, and
        /// retries adds attempts. Returns null when no whole reply came.
        /// </summary>
        internal List<byte> Transact(byte[] request, Func<List<byte>, bool> isComplete)
        {
            lock (_linkLock)
            {
                EnsureOpen();
                int attempts = (_policy == TimeoutPolicy.Retry3Times ? 3 : 1) + Math.Max(0, _retries);
                for (int attempt = 0; attempt < attempts && _stream != null && !_token.IsCancellationRequested; attempt++)
                {
                    try
                    {
                        List<byte> reply = Exchange(request, isComplete);
                        if (reply != null)
                        {
                            return reply;
                        }
                    }
                    catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
                    {
                        Trace.WriteLine($"Comms: link failed: {e.Message}");
                        DisposeSerialPort();
                    }
                }
                return null;
            }
        }

        private List<byte> Exchange(byte[] request, Func<List<byte>, bool> isComplete)
        {
            if (_policy == TimeoutPolicy.dontReceiveOutdatedReply)
            {
                DiscardInput();
            }
            _stream.Write(request, 0, request.Length);
            _stream.Flush();
            var reply = new List<byte>();
            var buffer = new byte[512];
            Stopwatch sinceData = Stopwatch.StartNew();
            while (!isComplete(reply))
            {
                if (_token.IsCancellationRequested || sinceData.ElapsedMilliseconds > _timeoutMsec)
                {
                    return null;
                }
                int read = ReadSome(buffer, 20);
                if (read > 0)
                {
                    reply.AddRange(new ArraySegment<byte>(buffer, 0, read));
                    if (_policy == TimeoutPolicy.BASED_ON_INCOMING_DATA)
                    {
                        sinceData.Restart();
                    }
                }
                else if (read < 0)
                {
                    throw new IOException("The link was closed by the other end.");
                }
            }
            return reply;
        }

        /// <summary>Reads what has arrived within waitMsec: 0 when nothing came, -1 when the link closed.</summary>
        private int ReadSome(byte[] buffer, int waitMsec)
        {
            if (_tcpClient != null)
            {
                if (!_tcpClient.Client.Poll(waitMsec * 1000, SelectMode.SelectRead))
                {
                    return 0;
                }
                int n = _stream.Read(buffer, 0, buffer.Length);
                return n == 0 ? -1 : n;
            }
            if (_serialPort.BytesToRead == 0)
            {
                Thread.Sleep(waitMsec);
                return 0;
            }
            return _serialPort.Read(buffer, 0, Math.Min(buffer.Length, _serialPort.BytesToRead));
        }

        private void DiscardInput()
        {
            if (_serialPort != null)
            {
                _serialPort.DiscardInBuffer();
                return;
            }
            var buffer = new byte[512];
            while (_tcpClient.Available > 0)
            {
                _stream.ReadExactly(buffer, 0, Math.Min(buffer.Length, _tcpClient.Available));
            }
        }
    }
}
