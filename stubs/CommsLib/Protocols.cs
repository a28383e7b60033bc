// Stand-in for the protocol classes of the maker's comms library: each builds its frame from the
// caller's fields, sends it over the Comms link and reads the reply.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CommsLib
{
    /// <summary>A message that one of the protocol classes sends.</summary>
    public interface IMessage
    {
    }

    /// <summary>Modbus: RTU with its CRC over a serial link, Modbus TCP over Ethernet.</summary>
    public class ModbusProto : IMessage
    {
        private readonly Comms _comms;
        private ushort _transactionId;

        public ModbusProto(Comms comms)
        {
            _comms = comms;
        }

        public Comms.PacketFormat MessageFormat { get; set; }
        public int TXCommand { get; set; }
        public List<byte> Payload { get; } = new List<byte>();
        public byte SlaveID { get; set; }
        /// <summary>The last valid reply: slave ID, function code, then the function's data.</summary>
        public List<byte> RXMessageBin { get; private set; }

        public void Start()
        {
            _comms.EnsureOpen();
        }

        public void Stop()
        {
            _comms.DisposeSerialPort();
        }

        /// <summary>Sends each message over the open link; true when each got a valid reply.</summary>
        public bool Send_NoOpenDispose(List<IMessage> messages)
        {
            return messages.OfType<ModbusProto>().All(m => m.Exchange());
        }

        private bool Exchange()
        {
            RXMessageBin = null;
            byte function = (byte)TXCommand;
            List<byte> reply;
            if (_comms.LinkType == Comms.ConnectionType.Ethernet)
            {
                ushort id = ++_transactionId;
                int length = Payload.Count + 2;
                var frame = new List<byte> { (byte)(id >> 8), (byte)id, 0, 0, (byte)(length >> 8), (byte)length, SlaveID, function };
                frame.AddRange(Payload);
                reply = _comms.Transact(frame.ToArray(), r => r.Count >= 6 && r.Count >= 6 + ((r[4] << 8) | r[5]));
                if (reply == null || reply.Count < 8 || reply[0] != (byte)(id >> 8) || reply[1] != (byte)id || reply[7] != function)
                {
                    return false;
                }
                RXMessageBin = reply.Skip(6).ToList();
                return true;
            }
            var rtu = new List<byte> { SlaveID, function };
            rtu.AddRange(Payload);
            ushort crc = Crc16(rtu, rtu.Count);
            rtu.Add((byte)crc);
            rtu.Add((byte)(crc >> 8));
            reply = _comms.Transact(rtu.ToArray(), r => r.Count >= RtuReplyLength(r));
            if (reply == null || reply[0] != SlaveID || reply[1] != function)
            {
                return false;
            }
            int size = RtuReplyLength(reply);
            ushort replyCrc = (ushort)(reply[size - 2] | (reply[size - 1] << 8));
            if (replyCrc != Crc16(reply, size - 2))
            {
                return false;
            }
            RXMessageBin = reply.Take(size - 2).ToList();
            return true;
        }

        /// <summary>Length of an RTU reply from its first bytes: exception, read, or write acknowledgement.</summary>
        private static int RtuReplyLength(List<byte> reply)
        {
            if (reply.Count < 3)
            {
                return 5;
            }
            if ((reply[1] & 0x80) != 0)
            {
                return 5;
            }
            return reply[1] == 0x03 || reply[1] == 0x04 ? 5 + reply[2] : 8;
        }

        /// <summary>Modbus CRC-16: initial 0xFFFF, reflected polynomial 0xA001, sent low byte first.</summary>
        private static ushort Crc16(List<byte> data, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
                }
            }
            return crc;
        }
    }

    /// <summary>
    /// Command protocol of the gateways: the command byte, the message length and the message
    /// text; the reply is a status byte, a length and the data.
    /// </summary>
    public class DXMProtocol : IMessage
    {
        private readonly Comms _comms;

        public DXMProtocol(Comms comms)
        {
            _comms = comms;
        }

        public Comms.PacketFormat MessageFormat { get; set; }
        public int TXCommand { get; set; }
        public string TXMessage { get; set; } = "";
        public Comms.Errors RXStatus { get; private set; } = Comms.Errors.NotConnected;
        /// <summary>The reply data: as text for DXM_A, as decimal byte values separated by commas for Binary.</summary>
        public string RXMessage { get; private set; } = "";
        public List<byte> RXMessageBin { get; private set; } = new List<byte>();

        public void Send(List<IMessage> messages)
        {
            foreach (DXMProtocol message in messages.OfType<DXMProtocol>())
            {
                message.Exchange();
            }
        }

        private void Exchange()
        {
            byte[] text = Encoding.ASCII.GetBytes(TXMessage ?? "");
            var frame = new List<byte> { (byte)TXCommand, (byte)text.Length };
            frame.AddRange(text);
            List<byte> reply = _comms.Transact(frame.ToArray(), r => r.Count >= 2 && r.Count >= 2 + r[1]);
            if (reply == null)
            {
                RXStatus = Comms.Errors.Timeout;
                return;
            }
            RXMessageBin = reply.GetRange(2, reply[1]);
            RXMessage = MessageFormat == Comms.PacketFormat.Binary
                ? string.Join(",", RXMessageBin)
                : Encoding.ASCII.GetString(RXMessageBin.ToArray());
            RXStatus = reply[0] == 0 ? Comms.Errors.noError : Comms.Errors.BadReply;
        }
    }

    /// <summary>Bootloader bus: command, data code and two data bytes; the reply is at least five bytes.</summary>
    public class GregBusProto : IMessage
    {
        private readonly Comms _comms;

        public GregBusProto(Comms comms)
        {
            _comms = comms;
        }

        public Comms.PacketFormat MessageFormat { get; set; }
        public byte CommandCode { get; set; }
        public byte DataCode { get; set; }
        public byte Data1 { get; set; }
        public byte Data0 { get; set; }
        public List<byte> RXMessageBin { get; private set; }

        /// <summary>True when each message got a reply.</summary>
        public bool Send(List<IMessage> messages)
        {
            bool all = true;
            foreach (GregBusProto message in messages.OfType<GregBusProto>())
            {
                message.RXMessageBin = message._comms.Transact(new[] { message.CommandCode, message.DataCode, message.Data1, message.Data0 }, r => r.Count >= 5);
                all &= message.RXMessageBin != null;
            }
            return all;
        }
    }
}
