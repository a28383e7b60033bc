/*
 * Reads and writes Modbus holding registers in async and blocking forms, with register data passed
 * as byte lists.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvdaRa
{
    public interface IModbusIOLDevice
    {
        /// <summary>
        /// numRegs is a Byte, so one call covers at most 255 registers.
        /// </summary>
        Task<List<Byte>> ReadModbusHoldingRegsAsync(int slaveID, int startAddr, Byte numRegs, string transport);
        Task<string> WriteModbusHoldingRegsAsync(int slaveID, int startAddr, Byte numRegs, List<Byte> byteData, string transport);
        List<Byte> ReadModbusHoldingRegs(int slaveID, int startAddr, Byte numRegs, string transport);
        string WriteModbusHoldingRegs(int slaveID, int startAddr, Byte numRegs, List<Byte> byteData, string transport);
        int PercentDone();
    }
}
