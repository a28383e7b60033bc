/*
 * Drives the program's Device class against an in-process ModbusTcpServer over loopback,
 * connecting with "Ethernet" and the server's own port. SeedIdentity has to fill the registers
 * before ConnectAsync, because the connect result carries the identity it reads from them. The
 * tests then check that result, the reply to a read after a write, or what happens when nothing
 * answers.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CommsLib;
using Xunit;

namespace IOLConfig.Tests
{
    public class DeviceTests
    {
        /// <summary>Seeds the identity registers the way a master holds them.</summary>
        public static void SeedIdentity(ModbusTcpServer server, string model)
        {
            // Block1 covers registers 0..87 at two bytes each, and block2 starts at register 88,
            // so the two are contiguous. A reply index is the byte offset plus 3, because a read
            // reply begins with unit, function and byte count.
            var block1 = new byte[176];
            block1[11] = 8;                                   // number of ports, reply index 14
            new byte[] { 0, 0, 0x12, 0x34 }.CopyTo(block1, 2); // master ID, reply indexes 5..8
            Encoding.ASCII.GetBytes(model).CopyTo(block1, 80); // product name, reply index 83
            server.SetBytes(0, block1);
            var block2 = new byte[168];
            // Bytes 0,1,0xE2,0x40 read big-endian as 0x0001E240 = 123456, and 0,3 and 0,42 give 3
            // and 42. They land at register 88 + 64/2 = 120.
            new byte[] { 0, 1, 0xE2, 0x40, 0, 3, 0, 42 }.CopyTo(block2, 64); // part 123456, version 3, build 42
            server.SetBytes(88, block2);
        }

        static IOLMstrXPortDev.Device Device() => new IOLMstrXPortDev.Device(new Comms());

        /// <summary>The parsing of MainViewModel.OnModbusDeviceConnect for an Ethernet result.</summary>
        static string[] ParseEthernetResult(string retValue)
        {
            // Text before the first ':' is comma-separated decimal character codes ended by "0",
            // so "68,88,77,0" builds "DXM". If no "0" is present, every token is taken.
            string[] parts = retValue.Split(':');
            string model = "";
            foreach (string token in parts[0].Split(','))
            {
                if (token == "0") break;
                model += (char)int.Parse(token);
            }
            parts[0] = model;
            // The parts are rejoined and split again on commas, so fields after the name come from
            // both separators. The added comma leaves one empty field at the end.
            return (string.Join(",", parts) + ",").Split(',');
        }

        [Fact]
        public void ConnectOverEthernetReturnsTheIdentityTheProgramParses()
        {
            using var server = new ModbusTcpServer();
            SeedIdentity(server, "DXMR90-X1");
            string result = Device().ConnectAsync(0, Parity.None, 3000, 19200, 1, "Ethernet", "", "127.0.0.1", server.Port, 1).Result;

            Assert.DoesNotContain("Failed", result);
            string[] fields = ParseEthernetResult(result);
            Assert.Equal("DXMR90-X1", fields[0]);
            Assert.Equal("123456", fields[2]);
            Assert.Equal("3", fields[3]);
            Assert.Equal("42", fields[4]);
        }

        [Fact]
        public void WrittenRegistersReadBackInTheReplyLayout()
        {
            using var server = new ModbusTcpServer();
            SeedIdentity(server, "DXM");
            var device = Device();
            device.ConnectAsync(0, Parity.None, 3000, 19200, 1, "Ethernet", "", "127.0.0.1", server.Port, 1).Wait();
            var data = new List<byte> { 0x01, 0x02, 0xA0, 0xFF };

            Assert.Contains("Success", device.WriteModbusHoldingRegs(1, 1850, 2, data, "Ethernet"));
            // Bytes A0 FF are the second register's pair, stored high byte first.
            Assert.Equal((ushort)0xA0FF, server.Registers[1851]);
            List<byte> reply = device.ReadModbusHoldingRegs(1, 1850, 2, "Ethernet");
            Assert.Equal(new byte[] { 1, 0x03, 4, 0x01, 0x02, 0xA0, 0xFF }, reply);
        }

        [Fact]
        public void NothingListeningMeansFailure()
        {
            // Port 0 lets the system pick a free port. Stopping the listener at once leaves
            // nothing listening there, so the connect is refused.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var device = Device();

            Assert.Contains("Failed", device.ConnectAsync(0, Parity.None, 500, 19200, 1, "Ethernet", "", "127.0.0.1", port, 1).Result);
            // After the failed connect, a read gives an empty list and a write reports no success.
            Assert.Empty(device.ReadModbusHoldingRegs(1, 0, 2, "Ethernet"));
            Assert.DoesNotContain("Success", device.WriteModbusHoldingRegs(1, 0, 1, new List<byte> { 0, 1 }, "Ethernet"));
        }
    }
}
