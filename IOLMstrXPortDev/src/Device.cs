using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CommsLib;
using EvdaRa;

namespace IOLMstrXPortDev
{
    /// <summary>
    /// An IO-Link master reached over Modbus: RTU on the serial link, Modbus TCP on Ethernet. The
    /// program configures the Comms link; this class reads and writes holding registers over it.
    /// </summary>
    public class Device : IDeviceEx, IModbusIOLDevice
    {
        private readonly Comms _comms;
        private readonly ObservableCollection<string> _traffic = new ObservableCollection<string>();
        private string _identity = "";
        private int _percentDone = 100;

        public Device(Comms comms)
        {
            _comms = comms;
        }

        public bool Connected { get; set; }

        public string DeviceName()
        {
            return _identity.Split(',', ':')[0];
        }

        /// <summary>
        /// Opens the link and reads the master's identity registers. The result for serial is
        /// "model,masterID,FWPartNum,FWVersion,FWBuildNum"; for Ethernet the model is given as
        /// decimal byte values ended by 0, and the other fields follow after ':'. A failure gives
        /// a string that contains "Failed".
        /// </summary>
        public Task<string> ConnectAsync(byte address, Parity parity, int timeoutMsec, int baudRate, int retries, string connectionType, string commPort, string ipAddr, int ipPort, int slaveID)
        {
            return Task.Run(() =>
            {
                Comms.ConnectionType type = connectionType == "Serial" ? Comms.ConnectionType.Serial : Comms.ConnectionType.Ethernet;
                _comms.ConfigureCommsWEth(Comms.TimeoutPolicy.MsgTimeout, address, commPort, type, retries, baudRate, timeoutMsec, parity, CancellationToken.None, ipAddr, ipPort);
                List<byte> block1 = ReadModbusHoldingRegs(slaveID, 0, 88, connectionType);
                List<byte> block2 = block1.Count > 0 ? ReadModbusHoldingRegs(slaveID, 88, 84, connectionType) : new List<byte>();
                if (block2.Count == 0)
                {
                    Connected = false;
                    return $"Failed to read the master's identity over {connectionType}";
                }
                byte[] model = Encoding.ASCII.GetBytes(Encoding.ASCII.GetString(block1.ToArray(), 83, 32).TrimEnd('\0'));
                uint masterID = (uint)((block1[5] << 24) | (block1[6] << 16) | (block1[7] << 8) | block1[8]);
                int fwPartNum = (block2[67] << 24) | (block2[68] << 16) | (block2[69] << 8) | block2[70];
                short fwVersion = (short)((block2[71] << 8) | block2[72]);
                short fwBuild = (short)((block2[73] << 8) | block2[74]);
                _identity = type == Comms.ConnectionType.Serial
                    ? $"{Encoding.ASCII.GetString(model)},{masterID},{fwPartNum},{fwVersion},{fwBuild}"
                    : $"{string.Join(",", model)},0:{masterID}:{fwPartNum}:{fwVersion}:{fwBuild}";
                Connected = true;
                return _identity;
            });
        }

        public string ReadConfiguration()
        {
            return _identity;
        }

        /// <summary>The master is configured through its registers; there is no configuration string to apply.</summary>
        public bool Configure(string configStr)
        {
            return false;
        }

        public ObservableCollection<string> GetCommsTraffic()
        {
            return _traffic;
        }

        public int PercentDone()
        {
            return _percentDone;
        }

        /// <summary>
        /// Function 0x03. Returns slave ID, function, byte count, then the registers high byte
        /// first; an empty list when no valid reply came.
        /// </summary>
        public List<byte> ReadModbusHoldingRegs(int slaveID, int startAddr, byte numRegs, string transport)
        {
            ModbusProto request = Request(slaveID, 0x03, startAddr, numRegs);
            bool ok = Send(request, $"Read {numRegs} registers at {startAddr} over {transport}");
            return ok && request.RXMessageBin.Count >= 3 + 2 * numRegs ? request.RXMessageBin : new List<byte>();
        }

        /// <summary>Function 0x10. The result contains "Success" only when the master acknowledged the write.</summary>
        public string WriteModbusHoldingRegs(int slaveID, int startAddr, byte numRegs, List<byte> byteData, string transport)
        {
            ModbusProto request = Request(slaveID, 0x10, startAddr, numRegs);
            request.Payload.Add((byte)(2 * numRegs));
            request.Payload.AddRange(byteData.Take(2 * numRegs));
            request.Payload.AddRange(Enumerable.Repeat((byte)0, Math.Max(0, 2 * numRegs - byteData.Count)));
            if (Send(request, $"Write {numRegs} registers at {startAddr} over {transport}"))
            {
                return "Success";
            }
            return $"Failed to write {numRegs} registers at {startAddr}";
        }

        public Task<List<byte>> ReadModbusHoldingRegsAsync(int slaveID, int startAddr, byte numRegs, string transport)
        {
            return Task.Run(() => ReadModbusHoldingRegs(slaveID, startAddr, numRegs, transport));
        }

        public Task<string> WriteModbusHoldingRegsAsync(int slaveID, int startAddr, byte numRegs, List<byte> byteData, string transport)
        {
            return Task.Run(() => WriteModbusHoldingRegs(slaveID, startAddr, numRegs, byteData, transport));
        }

        private ModbusProto Request(int slaveID, byte function, int startAddr, byte numRegs)
        {
            var request = new ModbusProto(_comms) { MessageFormat = Comms.PacketFormat.RTU, TXCommand = function, SlaveID = (byte)slaveID };
            request.Payload.AddRange(new byte[] { (byte)(startAddr >> 8), (byte)startAddr, 0, numRegs });
            return request;
        }

        private bool Send(ModbusProto request, string what)
        {
            _percentDone = 0;
            bool ok = request.Send_NoOpenDispose(new List<IMessage> { request });
            _percentDone = 100;
            lock (_traffic)
            {
                _traffic.Add($"{DateTime.Now:HH:mm:ss.fff} {what}: {(ok ? "OK" : "no valid reply")}");
                if (_traffic.Count > 1000)
                {
                    _traffic.RemoveAt(0);
                }
            }
            return ok;
        }
    }
}
