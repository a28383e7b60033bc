/*
 * Serves Modbus TCP on a loopback port chosen when the listener starts in the constructor. An
 * accept loop gives each client its own Serve task, which reads a 7-byte MBAP header and the PDU
 * it announces. Answer then reads or writes the shared Registers array, and Serve frames and sends
 * the reply. Dispose cancels the loop and stops the listener.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace IOLConfig.Tests
{
    /// <summary>
    /// A Modbus TCP holding-register server on 127.0.0.1 standing in for the IO-Link master:
    /// functions 0x03 (read) and 0x10 (write) over 65536 registers.
    /// </summary>
    public sealed class ModbusTcpServer : IDisposable
    {
        /// <summary>
        /// The array has one slot per 16-bit address, so any start from 0 to 65535 fits. Tests seed
        /// and inspect it directly.
        /// </summary>
        public readonly ushort[] Registers = new ushort[65536];
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly CancellationTokenSource _stop = new CancellationTokenSource();

        public ModbusTcpServer()
        {
            _listener.Start();
            Task.Run(AcceptLoop);
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        /// <summary>Puts bytes into the registers from startAddr on, high byte first.</summary>
        public void SetBytes(int startAddr, byte[] bytes)
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                int reg = startAddr + i / 2;
                // An even i writes the high byte and keeps the low one, and an odd i does the
                // reverse. For example, bytes {0x12,0x34} at register 0 give 0x1234. With an
                // odd-length array, the last register keeps its old low byte.
                Registers[reg] = (ushort)(i % 2 == 0 ? (bytes[i] << 8) | (Registers[reg] & 0xFF) : (Registers[reg] & 0xFF00) | bytes[i]);
            }
        }

        private async Task AcceptLoop()
        {
            while (!_stop.IsCancellationRequested)
            {
                TcpClient client;
                // Cancelling the token or stopping the listener makes the accept throw, which ends
                // the loop.
                try { client = await _listener.AcceptTcpClientAsync(_stop.Token); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(client));
            }
        }

        private async Task Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                var header = new byte[7];
                try
                {
                    while (await ReadExactly(stream, header))
                    {
                        // Header bytes 4..5 hold a length that counts the unit ID byte (byte 6)
                        // plus the PDU, hence the minus one.
                        var pdu = new byte[((header[4] << 8) | header[5]) - 1];
                        if (!await ReadExactly(stream, pdu)) return;
                        List<byte> answer = Answer(pdu);
                        // The reply echoes the transaction ID and unit ID and sets the protocol ID
                        // to 0. Its length is the answer plus the unit byte.
                        var reply = new List<byte> { header[0], header[1], 0, 0, (byte)((answer.Count + 1) >> 8), (byte)(answer.Count + 1), header[6] };
                        reply.AddRange(answer);
                        await stream.WriteAsync(reply.ToArray(), _stop.Token);
                    }
                }
                catch (Exception) { }
            }
        }

        private List<byte> Answer(byte[] pdu)
        {
            // Both supported functions carry the start address and register count big-endian in
            // pdu[1..4].
            int start = (pdu[1] << 8) | pdu[2];
            int count = (pdu[3] << 8) | pdu[4];
            if (pdu[0] == 0x03)
            {
                var answer = new List<byte> { 0x03, (byte)(2 * count) };
                for (int i = 0; i < count; i++)
                {
                    answer.Add((byte)(Registers[start + i] >> 8));
                    answer.Add((byte)Registers[start + i]);
                }
                return answer;
            }
            if (pdu[0] == 0x10)
            {
                for (int i = 0; i < count; i++)
                {
                    // For 0x10, pdu[5] is the byte count and the values start at pdu[6], high byte
                    // first. An address past 65535 throws, and Serve's catch then ends that
                    // connection.
                    Registers[start + i] = (ushort)((pdu[6 + 2 * i] << 8) | pdu[7 + 2 * i]);
                }
                return new List<byte> { 0x10, pdu[1], pdu[2], pdu[3], pdu[4] };
            }
            // Any other function gets an exception reply: the function code with its top bit set,
            // followed by code 0x01.
            return new List<byte> { (byte)(pdu[0] | 0x80), 0x01 };
        }

        private static async Task<bool> ReadExactly(NetworkStream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = await stream.ReadAsync(buffer, read, buffer.Length - read);
                // A zero-byte read means the peer closed the connection. Returning false ends
                // Serve's loop, or drops a partly read frame.
                if (n == 0) return false;
                read += n;
            }
            return true;
        }

        public void Dispose()
        {
            // Cancelling first lets the accept loop see the request. Open client connections are
            // not closed here.
            _stop.Cancel();
            _listener.Stop();
        }
    }
}
