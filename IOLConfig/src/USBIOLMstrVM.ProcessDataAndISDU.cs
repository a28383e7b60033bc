/*
 * Turns the raw process-data bytes of an IO-Link port into display rows, records input samples as
 * CSV lines, and reads or writes device values by index and subindex through Modbus holding
 * registers. UpdateProcessData reads the input data and decodes it with ProcessProcDataIN, then
 * does the same for the output data with ProcessProcDataOUT. Both decoders count byte offsets back
 * from the end of ProcDataINBytes or ProcDataOUTBytes, using the sizes kept in
 * TheModel.IOLDevInfos. ReadRegData, ReadRegDataWExpSize and WriteIndSubInd each write a request
 * block through SendISDURequest, then poll a status area until it shows 0x02 (done) or 0x03
 * (error), and read the reply data when the request is done. The public entry points ReadIndSubInd
 * and WriteIndSubInd hold MainViewModel.lockObj, so those transactions do not interleave.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Mvvm;
using static CommsLib.Comms;
using System.Diagnostics;
using System.Threading.Tasks;

namespace IOLConfig
{
    public partial class USBIOLMstrVM : ViewModelBase
    {
        #region INITIALIZATION

        /// <summary>
        /// Resets the port's process-data layout. With both Params set to null, ProcessProcDataIN
        /// and ProcessProcDataOUT skip this port and leave its display rows as they were.
        /// </summary>
        private void ClearProcDataForPort(int portNum)
        {
            TheModel.IOLDevInfos[portNum].DevData.ProcDataINSize = 0;
            TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTSize = 0;

            

            if (TheModel.IOLDevInfos[portNum].DevData.ProcessDataINParams != null)
            {
                TheModel.IOLDevInfos[portNum].DevData.ProcessDataINParams = null;
            }

            if (TheModel.IOLDevInfos[portNum].DevData.ProcessDataOUTParams != null)
            {
                TheModel.IOLDevInfos[portNum].DevData.ProcessDataOUTParams = null;
            }
        }

        #endregion

        #region TIMER EVENT HANDLING

        //Stop the Poll timer on closing of application
        public async void OnClosingApp(Object sender, StringEventArgs e)
        {
            // Set first so that no new poll cycle starts while the loop below waits for the
            // running one to finish.
            _inhibitPolling = true;

            // Waits in 10 ms steps for the running poll to leave, with no time limit. StopPolling
            // is only reached after _insidePolling becomes false.
            while (_insidePolling == true)
            {
                await Task.Delay(10);
            }

            StopPolling();

            // Raised only after polling has stopped, so whatever handles it can finish shutting
            // down without a poll still touching the device.
            OnFinishedShutdown(new StringEventArgs(""));

        }

        //Local stuff only, no device reads or writes
        private void ProcessProcDataIN(int portNum)
        {
            // With no input layout for the port, nothing is decoded or recorded and the port's
            // rows stay as they were.
            if (TheModel.IOLDevInfos[portNum].DevData.ProcessDataINParams != null)
            {

                ProcessDataCls CurProcessDataIN = TheModel.IOLDevInfos[portNum].DevData.ProcessDataINParams;
                // BitLenOfField is the width of the whole input field. It sets the padding up to a
                // 16-bit register and the number of registers used to build each row's Modbus
                // address.
                int totalBitLen = CurProcessDataIN.BitLenOfField;
                List<ProcessDataINDispRow> NewProcDataINDispRows = new List<ProcessDataINDispRow>();
                foreach (var curItem in CurProcessDataIN.Items)
                {
                    ProcessDataINDispRow curRow = new ProcessDataINDispRow();

                    curRow.ProcDataINText = curItem.Name;

                    UInt16 adjustedBitOffset = curItem.BitOffset;

                    // BitOffset is counted from the end of the buffer. Byte k from the end is read
                    // at index ProcDataINSize - 1 - k. Example: BitOffset 10 gives firstByteOffset
                    // 1 and intrabyteBitOffset 2, so with a 4-byte buffer it reads index 2,
                    // starting at bit 2.
                    byte firstByteOffset = (byte)(adjustedBitOffset / 8);
                    byte intrabyteBitOffset = (byte)(adjustedBitOffset % 8);

                    // Whole bytes in the item. It is 0 for items shorter than 8 bits, which is
                    // what the first branch below tests.
                    byte lengthIn8BitBytes = (byte)(curItem.LengthOfDataInBits / 8);
                    // True only when the length is a multiple of 8. Together with
                    // intrabyteBitOffset == 0, it selects the byte-aligned switch below.
                    bool fullByteData = ((byte)(curItem.LengthOfDataInBits % 8) == 0) ? true : false;

                    // Pads the field to a whole number of 16-bit registers. Example: a 24-bit
                    // field gives 24 % 16 = 8, so padBits is 8.
                    int totalBitMod16 = (totalBitLen % 16);
                    int padBits = 0;
                    if (totalBitMod16 != 0)
                    {
                        padBits = 16 - totalBitMod16;
                    }

                    // The highest register of the field for this port. Example: port 0 with a
                    // 24-bit field gives 1000 + 2 + 2 - 1 = 1003.
                    int flippedStartReg = (((portNum + 1) * 1000) + (2) + (int)Math.Ceiling(totalBitLen / 16.0)) - 1;


                    // Offsets grow toward lower registers. Example: with the 24-bit field above,
                    // BitOffset 0 gives 1003 - 8/16 = 1003 with BitStart 8, and BitOffset 8 gives
                    // 1003 - 16/16 = 1002 with BitStart 0.
                    curRow.ModbusAddr = (flippedStartReg - (adjustedBitOffset + padBits) / 16).ToString();
                    curRow.BitLen = curItem.LengthOfDataInBits.ToString();
                    curRow.BitStart = ((adjustedBitOffset + padBits) % 16).ToString();

                    byte dataMask = 0;

                    // Items shorter than 8 bits that fit in one byte go here. One that crosses a
                    // byte boundary is read bit by bit further down.
                    if (lengthIn8BitBytes < 1 && intrabyteBitOffset + curItem.LengthOfDataInBits <= 8)
                    {
                        lengthIn8BitBytes = 1;


                        try
                        {
                            // Example: 3 bits at intrabyteBitOffset 2 give the mask 0x1C. A byte
                            // of 0xFF then reads 0x1C >> 2 = 7.
                            dataMask = CreateByteMask(curItem.LengthOfDataInBits, intrabyteBitOffset);
                            // Any exception here, such as an index outside ProcDataINBytes, is
                            // caught and ignored. ProcDataINVal then stays unset, but the row is
                            // still added.
                            byte dataValBase = (byte)(ProcDataINBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataINSize - 1 - firstByteOffset] & dataMask);
                            dataValBase = (byte)(dataValBase >> intrabyteBitOffset);
                            curRow.ProcDataINVal = dataValBase.ToString();
                        }
                        catch (Exception)
                        {
                        }


                    }


                    else if (intrabyteBitOffset == 0 && fullByteData) //we have a situation where the datavalue starts on a byte boundary and is full byte for the length
                    {

                        try
                        {
                            // Only the lengths 1 to 4 are handled. Longer byte-aligned items keep
                            // no value.
                            switch (lengthIn8BitBytes)
                            {
                                case 1:

                                    byte valToUse = ProcDataINBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataINSize - 1 - firstByteOffset];
                                    // Only a type containing "UInteger" is shown unsigned. Any
                                    // other one-byte type is read as two's complement.
                                    if (curItem.SimpleTypeName.Contains("UInteger"))
                                    {
                                        curRow.ProcDataINVal = valToUse.ToString();
                                    }
                                    else
                                    {
                                        if (valToUse > 127)
                                        {
                                            // Two's complement by hand. Example: 0xFE gives ~0xFE
                                            // = 0x01 and -(1 + 1) = -2.
                                            byte compForm = (byte)~valToUse;
                                            int negOffForm = (0 - (compForm + 1));
                                            curRow.ProcDataINVal = negOffForm.ToString();
                                        }
                                        else
                                        {
                                            curRow.ProcDataINVal = valToUse.ToString();
                                        }
                                    }
                                   
                                    break;

                                case 2:

                                    // Element 0 takes the byte nearest the end of the buffer. On a
                                    // little-endian machine BitConverter treats it as the low
                                    // byte. Example: a buffer ending 0x12, 0x34 gives 0x1234 =
                                    // 4660.
                                    byte[] valToUse16 = new byte[2];
                                    valToUse16[0] = ProcDataINBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataINSize - 1 - firstByteOffset];
                                    valToUse16[1] = ProcDataINBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataINSize - 1 - firstByteOffset - 1];


                                    // "UInteger" must be tested first, because "UIntegerT" also
                                    // contains "IntegerT".
                                    if (curItem.SimpleTypeName.Contains("UInteger"))
                                    {
                                        UInt16 toUse16 = BitConverter.ToUInt16(valToUse16, 0);
                                        curRow.ProcDataINVal = toUse16.ToString();
                                    }
                                    else if (curItem.SimpleTypeName.Contains("IntegerT"))
                                    {
                                        Int16 toUse16 = BitConverter.ToInt16(valToUse16, 0);
                                        curRow.ProcDataINVal = toUse16.ToString();
                                    }
                                    else
                                    {
                                        // A type that is neither unsigned nor IntegerT keeps no
                                        // value and is reported through Utils.SendSentryMessage
                                        // with the type and product name. The same happens for 3
                                        // and 4 bytes.
                                        Utils.SendSentryMessage(
                                            new Dictionary<string, string>
                                            {
                                                { "Username", Environment.UserName },
                                                { "Data Type", curItem.SimpleTypeName },
                                                { "Device", ProductName}
                                            },
                                            $"Prod  Unsupported data type! Function ProcessProcDataIN() - Line Number: {LineNumber()}"
                                            );
                                    }

                         



                                    break;

                                case 3:

                                    // The three bytes go in low byte first. Example: a buffer
                                    // ending 0x01, 0x02, 0x03 gives 0x010203 = 66051 unsigned.
                                    byte[] valToUse32 = new byte[4];
                                    valToUse32[0] = ProcDataINBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataINSize - 1 - firstByteOffset];
                                    valToUse32[1] = ProcDataINBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataINSize - 1 - firstByteOffset - 1];
                                    valToUse32[2] = ProcDataINBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataINSize - 1 - firstByteOffset - 2];
                                    // The top byte is zero for an unsigned value. A signed 24-bit
                                    // value is sign-extended, so 0xFFFFFF reads as -1 for IntegerT
                                    // and as 16777215 for UIntegerT.
                                    valToUse32[3] = 0;

                                    if (curItem.SimpleTypeName.Contains("UInteger"))
                                    {
                                        UInt32 toUse32 = BitConverter.ToUInt32(valToUse32, 0);
                                        curRow.ProcDataINVal = toUse32.ToString();
                                    }
                                    else if (curItem.SimpleTypeName.Contains("IntegerT"))
                                    {
                                        valToUse32[3] = (byte)(valToUse32[2] >= 0x80 ? 0xFF : 0x00);
                                        Int32 toUse32 = BitConverter.ToInt32(valToUse32, 0);
                                        curRow.ProcDataINVal = toUse32.ToString();
                                    }
                                    else
                                    {
                                        Utils.SendSentryMessage(
                                            new Dictionary<string, string>
                                            {
                                                { "Username", Environment.UserName },
                                                { "Data Type", curItem.SimpleTypeName },
                                                { "Device", ProductName}
                                            },
                                            $"Prod  Unsupported data type! Function ProcessProcDataIN() - Line Number: {LineNumber()}"
                                            );
                                    }


                                    break;

                                case 4:
                                    //Right now we assume only 4 byte data is Int32 or UInt32 or float, though they could also used as raw data width.

                                    byte[] valToUse64 = new byte[4];
                                    valToUse64[0] = ProcDataINBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataINSize - 1 - firstByteOffset];
                                    valToUse64[1] = ProcDataINBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataINSize - 1 - firstByteOffset - 1];
                                    valToUse64[2] = ProcDataINBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataINSize - 1 - firstByteOffset - 2];
                                    valToUse64[3] = ProcDataINBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataINSize - 1 - firstByteOffset - 3];

                                    if (curItem.SimpleTypeName.Contains("UInteger"))
                                    {
                                        UInt32 toUse64 = BitConverter.ToUInt32(valToUse64, 0);
                                        curRow.ProcDataINVal = toUse64.ToString();
                                    }
                                    else if (curItem.SimpleTypeName.Contains("IntegerT"))
                                    {
                                        Int32 toUse64 = BitConverter.ToInt32(valToUse64, 0);
                                        curRow.ProcDataINVal = toUse64.ToString();
                                    }
                                    else if (curItem.SimpleTypeName.Contains("Float"))
                                    {
                                        // The four bytes are taken as an IEEE single in the same
                                        // byte order as the integer cases.
                                        float toUse64 = BitConverter.ToSingle(valToUse64, 0);
                                        curRow.ProcDataINVal = toUse64.ToString();
                                    }
                                    else
                                    {
                                        Utils.SendSentryMessage(
                                            new Dictionary<string, string>
                                            {
                                                { "Username", Environment.UserName },
                                                { "Data Type", curItem.SimpleTypeName },
                                                { "Device", ProductName}
                                            },
                                            $"Prod  Unsupported data type! Function ProcessProcDataIN() - Line Number: {LineNumber()}"
                                            );
                                    }


                                    break;

                            }
                        
                        }
                        catch (Exception)
                        {
                        }

                    }



                    else //we have a situation where the datavalue starts in an intra byte offset and there are both cross byte and/or not full byte data lengths
                    {


                        try
                        {
                            // Reads one bit at a time, least significant first, so it covers items
                            // at any bit offset and of any length, including items that cross byte
                            // boundaries.
                            UInt16 bitsToGrabFrom = curItem.LengthOfDataInBits;
                            UInt16 bitOffsetAdv = adjustedBitOffset;

                            UInt64 dataTotalVal = 0;
                            UInt64 valConstructor = 1;

                            // Each pass finds the byte and bit again from the advancing offset.
                            // Example: BitOffset 6 with 4 bits reads bits 6 and 7 of byte 0 from
                            // the end, then bits 0 and 1 of byte 1, for b6 + 2·b7 + 4·b8 + 8·b9.
                            while (bitsToGrabFrom > 0)
                            {
                                firstByteOffset = (byte)(bitOffsetAdv / 8);
                                intrabyteBitOffset = (byte)(bitOffsetAdv % 8);
                                byte dataValFromStart = (ProcDataINBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataINSize - 1 - firstByteOffset]);
                              
                                // A single-bit mask at intrabyteBitOffset. valConstructor holds
                                // the weight of that bit in the result and doubles on each pass.
                                dataMask = 1;

                                for (int i = 0; i < intrabyteBitOffset; i++)
                                {
                                    dataMask <<= 1;
                                }

                                byte dataResult = (byte)(dataValFromStart & dataMask);
                                if (dataResult != 0)
                                {
                                    dataTotalVal += valConstructor;
                                }

                                valConstructor = valConstructor << 1;

                                bitsToGrabFrom--;
                                bitOffsetAdv++;

                            }

                            curRow.ProcDataINVal = dataTotalVal.ToString();
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // A row is added even when decoding failed, so the rows stay in the order of
                    // CurProcessDataIN.Items.
                    NewProcDataINDispRows.Add(curRow);

                } //foreach items

                if (Recording)
                {
                    // Samples come from one port only. DataRecordPortPDI is zero-based, so the
                    // message shows it plus one.
                    if (portNum != TheModel.DataRecord.DataRecordPortPDI)
                    {
                        StopRecordPDICmdImpl();

                        System.Windows.MessageBox.Show(
                            string.Format("PDI recording has been stopped on port {0}." , (TheModel.DataRecord.DataRecordPortPDI + 1)),
                            "Recording Stopped",
                            MessageBoxButton.OK,
                            MessageBoxImage.Warning);
                    }
                    else
                    {
                        // The header is written only while the sample count is 0, so one recording
                        // gets one header row with a column per item name.
                        if (_dataRecordSampleNumber == 0)
                        {
                            string headerString = "Sample #,Date/Time";
                            foreach (var curRow in NewProcDataINDispRows)
                            {
                                // Names and values are quoted, with inner quotes doubled, so a
                                // comma inside either one stays in its CSV column.
                                headerString += string.Format(
                                   ",\"{0}\"",
                                   curRow.ProcDataINText?.Replace("\"", "\"\""));
                            }

                            _dataRecordEntryList.Add(headerString);
                        }

                        _dataRecordSampleNumber++;

                        // Month/day/year with a 24-hour clock. The sample number and the time
                        // stamp are left unquoted, while the values that follow are quoted.
                        string DateTimeStamp = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
                        string entryString = string.Format("{0},{1}", _dataRecordSampleNumber, DateTimeStamp);
                        foreach (var curRow in NewProcDataINDispRows)
                        {
                            entryString += string.Format(
                               ",\"{0}\"",
                               curRow.ProcDataINVal?.Replace("\"", "\"\""));
                        }

                        // Lines only build up in _dataRecordEntryList. Each sample adds one line
                        // whose columns follow the header's order.
                        _dataRecordEntryList.Add(entryString);
                    }
                }

                // The port's rows are replaced by a new list, and the change notification makes
                // bound views read it again.
                ProcDataINDispRows[portNum] = NewProcDataINDispRows;
                RaisePropertiesChanged(nameof(ProcDataINDispRows));
            }
        }

        /// <summary>
        /// Returns LengthOfDataInBits one-bits shifted left by intrabyteBitOffset. Bits pushed past
        /// bit 7 are lost, so callers keep offset plus length within 8.
        /// </summary>
        private byte CreateByteMask(UInt16 LengthOfDataInBits, byte intrabyteBitOffset)
        {
            byte dataMask = 0;

            for (int i = 0; i < LengthOfDataInBits; i++)
            {
                dataMask <<= 1;
                dataMask |= 0x01;
            }

            for (int i = 0; i < intrabyteBitOffset; i++)
            {
                dataMask <<= 1;
            }

            return dataMask;

        }

        /// <summary>
        /// Decodes the port's output bytes into ProcDataOUTDispRows the same way as the input side.
        /// It adds value lists and ranges from the IODD, string items, and mapping of values to
        /// option text for combo editors. It does not record samples.
        /// </summary>
        private void ProcessProcDataOUT(int portNum)
        {
            if (TheModel.IOLDevInfos[portNum].DevData.ProcessDataOUTParams != null)
            {

                ProcessDataCls CurProcessDataOUT = TheModel.IOLDevInfos[portNum].DevData.ProcessDataOUTParams;
                int totalBitLen = CurProcessDataOUT.BitLenOfField;
                List<ProcessDataOUTDispRow> NewProcDataOUTDispRows = new List<ProcessDataOUTDispRow>();
                foreach (var curItem in CurProcessDataOUT.Items)
                {

                    ProcessDataOUTDispRow curRow = new ProcessDataOUTDispRow();

                    curRow.ProcDataOUTText = curItem.Name;

                    /* Try to find the IODD data type */
                    if (curItem.SimpleDataType != null)
                    {
                        /* The simple data type is part of the process data so its easy */
                        FillSingleValsAndRangesForPDO(curRow, null, curItem.SimpleDataType);
                    }
                    else if (!string.IsNullOrEmpty(curItem.DataTypeRef))
                    {
                        /* This is a "Record Item' so we have to look it up */
                        IODD_DataType idd_dataType = FindIODDDataType(curItem.DataTypeRef, portNum); 
                        // The data type is looked up by DataTypeRef for this port.
                        // FillSingleValsAndRangesForPDO receives it in place of a simple type.
                        FillSingleValsAndRangesForPDO(curRow, idd_dataType, null);
                    }

                    // StringT items are decoded as text, and this path does not use bit offsets
                    // within a byte.
                    if (curItem.SimpleTypeName.Contains("StringT"))
                    {
                        //The case we are dealing with is ASCII encoded strings

                        byte firstByteOffset = (byte)(curItem.BitOffset / 8);
                        // For strings, LengthOfDataInBits is used as a byte count. That is why
                        // BitLen below shows it multiplied by 8, and that many bytes are copied.
                        UInt16 lengthIn8BitBytes = curItem.LengthOfDataInBits;

                        List<byte> tmpStrBytes = new List<byte>();

                        // The string ends at the byte firstByteOffset from the end and starts
                        // lengthIn8BitBytes - 1 bytes before it. Example: a 10-byte buffer,
                        // BitOffset 0 and length 4 copy indexes 6 to 9.
                        int startIndForStr = TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTSize - 1 - firstByteOffset - lengthIn8BitBytes + 1;

                        for (int i = 0; i < lengthIn8BitBytes; i++)
                        {
                            tmpStrBytes.Add(ProcDataOUTBytes[startIndForStr + i]);
                        }

                        int totalBitMod16 = (totalBitLen % 16);
                        int padBits = 0;
                        if (totalBitMod16 != 0)
                        {
                            padBits = 16 - totalBitMod16;
                        }

                        // Output registers use 52 where input registers use 2. Example: port 1
                        // with a 16-bit field gives 2000 + 52 + 1 - 1 = 2052.
                        int flippedStartReg = (((portNum + 1) * 1000) + (52) + (int)Math.Ceiling(totalBitLen / 16.0)) - 1;


                        curRow.ModbusAddr = (flippedStartReg - (curItem.BitOffset + padBits) / 16).ToString();
                        curRow.BitLen = (curItem.LengthOfDataInBits*8).ToString();
                        curRow.BitStart = ((curItem.BitOffset + padBits) % 16).ToString();

                        // The bytes are decoded as UTF-8. Plain ASCII text decodes unchanged.
                        string dataStr = System.Text.Encoding.UTF8.GetString(tmpStrBytes.ToArray(), 0, lengthIn8BitBytes);

                        curRow.ProcDataOUTVal = dataStr; 

                    }

                    else
                    {
                        ushort adjustedBitOffset = curItem.BitOffset;

                        byte firstByteOffset = (byte)(adjustedBitOffset / 8);
                        byte intrabyteBitOffset = (byte)(adjustedBitOffset % 8);

                        byte lengthIn8BitBytes = (byte)(curItem.LengthOfDataInBits / 8);
                        bool fullByteData = ((byte)(curItem.LengthOfDataInBits % 8) == 0) ? true : false;


                        int totalBitMod16 = (totalBitLen % 16);
                        int padBits = 0;
                        if (totalBitMod16 != 0)
                        {
                            padBits = 16 - totalBitMod16;
                        }

                        int flippedStartReg = (((portNum + 1) * 1000) + (52) + (int)Math.Ceiling(totalBitLen / 16.0)) - 1;


                        curRow.ModbusAddr = (flippedStartReg - (adjustedBitOffset + padBits) / 16).ToString();
                        curRow.BitLen = (curItem.LengthOfDataInBits).ToString();
                        curRow.BitStart = ((curItem.BitOffset + padBits) % 16).ToString();


                        

                        byte dataMask = 0;

                        // Same bit rules as in ProcessProcDataIN. Exceptions in each branch are
                        // swallowed, and ProcDataOUTVal stays unset.
                        if (lengthIn8BitBytes < 1 && intrabyteBitOffset + curItem.LengthOfDataInBits <= 8)
                        {
                            lengthIn8BitBytes = 1;


                            try
                            {

                                dataMask = CreateByteMask(curItem.LengthOfDataInBits, intrabyteBitOffset);
                                byte dataValBase = (byte)(ProcDataOUTBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTSize - 1 - firstByteOffset] & dataMask);
                                dataValBase = (byte)(dataValBase >> intrabyteBitOffset);

                                curRow.ProcDataOUTVal = dataValBase.ToString();
                            }
                            catch (Exception)
                            {
                            }
                           

                        }
                        else if (intrabyteBitOffset == 0 && fullByteData) //we have a situation where the datavalue starts on a byte boundary and is full byte for the length
                        {

                            try
                            {
                                // An IntegerT value is shown signed, any other unsigned.
                                bool signedOut = curItem.SimpleTypeName.Contains("IntegerT") && !curItem.SimpleTypeName.Contains("UInteger");
                                // signedOut only affects 2 and 4 bytes. One- and three-byte values
                                // are always shown unsigned.
                                switch (lengthIn8BitBytes)
                                {
                                    case 1:

                                        byte valToUse = ProcDataOUTBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTSize - 1 - firstByteOffset];

                                        curRow.ProcDataOUTVal = valToUse.ToString();
                                        break;

                                    case 2:

                                        byte byteA = (ProcDataOUTBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTSize - 1 - firstByteOffset]);
                                        byte byteB = (ProcDataOUTBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTSize - 1 - firstByteOffset - 1]);

                                        // The byte nearest the end of the buffer is least
                                        // significant. Example: byteA=0x34 and byteB=0x12 give
                                        // 4660.
                                        int outVal16 = (byteB * 0x100) + (byteA);
                                        // Example: 0xFFFE is shown as 65534 when unsigned and as
                                        // -2 when cast to short for IntegerT.
                                        curRow.ProcDataOUTVal = (signedOut ? (short)outVal16 : outVal16).ToString();
                                        break;

                                    case 3:

                                        byte valA = (ProcDataOUTBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTSize - 1 - firstByteOffset]);
                                        byte valB = (ProcDataOUTBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTSize - 1 - firstByteOffset - 1]);
                                        byte valC = (ProcDataOUTBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTSize - 1 - firstByteOffset - 2]);

                                        curRow.ProcDataOUTVal = ((valC * 0x10000) + (valB * 0x100) + (valA)).ToString();
                                        break;


                                    case 4:
                                        //Right now we assume only 4 byte data is Int32 or UInt32, though they could also used as raw data width.
                                        byte valAA = (ProcDataOUTBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTSize - 1 - firstByteOffset]);
                                        byte valBB = (ProcDataOUTBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTSize - 1 - firstByteOffset - 1]);
                                        byte valCC = (ProcDataOUTBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTSize - 1 - firstByteOffset - 2]);
                                        byte valDD = (ProcDataOUTBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTSize - 1 - firstByteOffset - 3]);

                                        // The sum is computed as long, so a top byte of 0x80 or more
                                        // stays unsigned.
                                        long outVal32 = (valDD * 0x1000000L) + (valCC * 0x10000) + (valBB * 0x100) + (valAA);
                                        // Example: bytes FF FF FF FF give 4294967295 unsigned, and
                                        // the cast to int gives -1 for IntegerT.
                                        curRow.ProcDataOUTVal = (signedOut ? (int)outVal32 : outVal32).ToString();
                                        break;


                                }

                            }
                            catch (Exception)
                            {
                            }



                        }



                        else //we have a situation where the datavalue starts in an intra byte offset and there are both cross byte and/or not full byte data lengths
                        {
                            // The same bit-by-bit read as on the input side, least significant bit
                            // first, over ProcDataOUTBytes.
                            try
                            {
                                UInt16 bitsToGrabFrom = curItem.LengthOfDataInBits;
                                UInt16 bitOffsetAdv = adjustedBitOffset;

                                UInt64 dataTotalVal = 0;
                                UInt64 valConstructor = 1;

                                while (bitsToGrabFrom > 0)
                                {
                                    firstByteOffset = (byte)(bitOffsetAdv / 8);
                                    intrabyteBitOffset = (byte)(bitOffsetAdv % 8);
                                    byte dataValFromStart = (ProcDataOUTBytes[TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTSize - 1 - firstByteOffset]);

                                    dataMask = 1;

                                    for (int i = 0; i < intrabyteBitOffset; i++)
                                    {
                                        dataMask <<= 1;
                                    }

                                    byte dataResult = (byte)(dataValFromStart & dataMask);
                                    if (dataResult != 0)
                                    {
                                        dataTotalVal += valConstructor;
                                    }

                                    valConstructor = valConstructor << 1;

                                    bitsToGrabFrom--;
                                    bitOffsetAdv++;

                                }

                                curRow.ProcDataOUTVal = dataTotalVal.ToString();
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }

                    // A decoded value found in SingleValValues is replaced by the text at the same
                    // index in SingleValDispText. A value not in the list stays as the number.
                    if (curRow.EditType == "comboEditor")
                    {
                        int indexOfVal = curRow.SingleValValues.IndexOf(curRow.ProcDataOUTVal);
                        if (indexOfVal >= 0)
                        {
                            curRow.ProcDataOUTVal = curRow.SingleValDispText[indexOfVal];
                        }
                    }



                    NewProcDataOUTDispRows.Add(curRow);

                } //foreach items

                // Replacing the list and raising the notification refreshes the output grid for
                // this port.
                ProcDataOUTDispRows[portNum] = NewProcDataOUTDispRows;
                RaisePropertiesChanged(nameof(ProcDataOUTDispRows));

            }
        }

        //1) Assumes that the datamodel of procdatain and out for the current port have been determined.
        //2)Will wait for and read the procdataIN and procdataOUT, and form human readable structures for display
        private void UpdateProcessData()
        {
            // Each read comes before its decode, so the decoders work on bytes fetched in this
            // same update.
            ReadProcessDataIN(_curPort);
            ProcessProcDataIN(_curPort);

            ReadProcessDataOUT(null, _curPort);
            ProcessProcDataOUT(_curPort);
        }

        #endregion

        #region MODBUS COMMAND IMPLEMENTATION

        /// <summary>
        /// Reads index and subindex on portNum and returns the reply bytes. On a rejected request,
        /// device error, timeout or failed data read it returns an empty list, so callers cannot
        /// tell these apart. The caller must hold MainViewModel.lockObj, as ReadIndSubInd does.
        /// </summary>
        private List<byte> ReadRegData(UInt16 regIndex, UInt16 subIndex, int portNum)
        {
            // Started before the transport is set up, so the 5000 ms limit also covers setup and
            // the request write.
            Stopwatch curStopWatch = new Stopwatch();
            curStopWatch.Start();

            List<byte> resultValue = new List<byte>();

            var winSentryExtra = new Dictionary<string, string>
            {
                { "Username", Environment.UserName },
                { "Master Device", ProductName},
                { "Device ID", DeviceID},
                { "Event", "ReadModbusHoldingRegs" },
                { "Function", "ReadRegData" }

            };

            // The transport is set up again before every read.
            MainViewModel._commsInterface.ConfigureCommsWEth(TimeoutPolicy.dontReceiveOutdatedReply, 0, TheModel.ConnectionSettings.CommPort, TheModel.ConnectionSettings.ConnType,
                    1, int.Parse(TheModel.ConnectionSettings.BaudRate), timeoutMsec: 5000, TheModel.ConnectionSettings.ParityVal, _token, TheModel.ConnectionSettings.DeviceIPAddress, TheModel.ConnectionSettings.DevicePortNum);



            // Index and subindex are sent big-endian. Example: index 0x0110 becomes 0x01, 0x10.
            byte ISDUIndLowByte = (byte)((regIndex & 0x00FF));
            byte ISDUIndHighByte = (byte)((regIndex & 0xFF00) >> 8);

            byte ISDUSubIndLowByte = (byte)((subIndex & 0x00FF));
            byte ISDUSubIndHighByte = (byte)((subIndex & 0xFF00) >> 8);

            string reply = string.Empty;

            // SendISDURequest puts 0x00, 0x03 in front, which gives 8 bytes. Example: port 0,
            // index 0x0010 and subindex 0 write 00 03 00 01 00 10 00 00 as 4 registers starting at
            // 1300.
            reply = SendISDURequest(TheModel.ConnectionSettings.SlaveID, (portNum + 1) * 1000 + 300, 0x03, new List<byte>() {
                                0x00, 0x01,
                                ISDUIndHighByte, ISDUIndLowByte, ISDUSubIndHighByte, ISDUSubIndLowByte });


            // When the request write is not accepted there is no polling, and the empty list is
            // returned.
            if (reply.Contains("Success"))
            {
                bool gotSendResult = false;
                bool appHadError = false;
                byte respLength = 0;
                // Polling gives up after the 5000 ms the link is configured to wait, if the status
                // never becomes 0x02 or 0x03 or every read fails; nothing is read then.
                while (!gotSendResult && !appHadError && curStopWatch.ElapsedMilliseconds < 5000)
                {

                    //Insert retry delay, longer if conntype is tcp
                    if (TheModel.ConnectionSettings.ConnType == ConnectionType.Ethernet)
                    {
                        // Each status read waits first: 250 ms over Ethernet and 25 ms otherwise.
                        // That allows at most about 20 reads over Ethernet.
                        System.Threading.Thread.Sleep(250);
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(25);
                    }



                    List<byte> ISDURespHoldReg = new List<byte>();

                    try
                    {
                        // Reads 6 registers at (port + 1) * 1000 + 100. A failed read is reported
                        // and leaves the list empty, and the loop keeps polling until time runs
                        // out.
                        ISDURespHoldReg = _iolDevice.ReadModbusHoldingRegs
                        (TheModel.ConnectionSettings.SlaveID, (portNum + 1) * 1000 + 100, 6, Transport);
                    }
                    catch (Exception e)
                    {
                        var winSentryExtra2 = new Dictionary<string, string>(winSentryExtra);
                        Utils.SendSentryMessage(winSentryExtra2, "Prod " + e.Message);
                    }
                    if (ISDURespHoldReg.Count > 0)
                    {
                        // Byte 6 of the returned list holds the status. Any value other than 0x02
                        // or 0x03 means poll again.
                        byte statusByte = ISDURespHoldReg[6];

                        if (statusByte == 0x02)
                        {
                            gotSendResult = true;

                            // The reply length in bytes. It sets how many data registers are read
                            // next and how many bytes are returned.
                            respLength = ISDURespHoldReg[12];

                        }
                        else if (statusByte == 0x03)
                        {

                            // Ends polling with an empty result, and logs the time to the
                            // millisecond with the index and subindex in the notes.
                            appHadError = true;
                            respLength = 4;
                            MainViewModel._connHealth.SetHealth(2);
                            string debugLog = string.Format("{0}:{1}:{2}:{3} - " +
                                            "Error reading index: {4}, subindex: {5}",
                                            DateTime.Now.Hour,
                                            DateTime.Now.Minute,
                                            DateTime.Now.Second,
                                            DateTime.Now.Millisecond,
                                            regIndex, subIndex);

                            MainViewModel._notes.AddLine(debugLog);

                        }

                    }
                }


                //now that we are ready, read the actual data from master
                if (gotSendResult && !appHadError)
                {
                    MainViewModel._connHealth.SetHealth(1);
                    // The length is stored for this index and subindex, even if the data read
                    // below fails.
                    idxSubidxDatasizeLookup.AddOrUpdateDataSize(regIndex, subIndex, respLength);

                    List<byte> ISDURespDataRegs = new List<byte>();

                    try
                    {
                        // Data registers start at +105, with two bytes per register. Example:
                        // respLength 5 reads ceil(2.5) = 3 registers.
                        ISDURespDataRegs = _iolDevice.ReadModbusHoldingRegs
                                (TheModel.ConnectionSettings.SlaveID, (portNum + 1) * 1000 + 105, (byte)Math.Ceiling(respLength / 2.0), Transport);
                    }
                    catch (Exception e)
                    {
                        var winSentryExtra2 = new Dictionary<string, string>(winSentryExtra);
                        Utils.SendSentryMessage(winSentryExtra2, "Prod " + e.Message);
                    }

                    if (ISDURespDataRegs.Count > 0)
                    {
                        for (int i = 0; i < respLength; i++)
                        {
                            // Reply data starts at list index 3. Only respLength bytes are copied,
                            // so the pad byte of an odd length is dropped.
                            resultValue.Add(ISDURespDataRegs[i + 3]);
                        }
                    }



                }
            }

            curStopWatch.Stop();
            return resultValue;


        }

        /// <summary>
        /// Writes an ISDU request block at startAddr ((port + 1) * 1000 + 300): the command word,
        /// then the data, padded to whole registers. The result contains "Success" when the master
        /// accepted the block.
        /// </summary>
        private string SendISDURequest(int slaveID, int startAddr, byte command, List<byte> data)
        {
            // The first two bytes hold the command word. Every block starts with it, followed by
            // the caller's data.
            List<byte> block = new List<byte> { 0x00, command };
            block.AddRange(data);
            // Registers are 16 bits wide, so an odd block gets a zero byte. Example: 9 bytes
            // become 10, which is 5 registers.
            if (block.Count % 2 != 0)
            {
                block.Add(0x00);
            }
            // The register count is cast to byte, so a block holds at most 255 registers.
            return _iolDevice.WriteModbusHoldingRegs(slaveID, startAddr, (byte)(block.Count / 2), block, Transport);
        }

        /// <summary>
        /// The write twin of ReadRegData for _curPort: sends a write request with the data (sized
        /// to bitLength, or to the data when bitLength is -1; values are big-endian, so padding
        /// goes in front), then polls the status at +100 until
        /// the device is done (0x02) or reports an error (0x03), for at most 5000 ms. Returns
        /// "Success" when it is done.
        /// </summary>
        private string WriteIndSubInd(ushort index, ushort subIndex, List<byte> data, int bitLength = -1)
        {
            // The lock keeps a write from interleaving with ReadIndSubInd or another write on the
            // shared connection.
            lock (MainViewModel.lockObj)
            {
                MainViewModel._commsInterface.ConfigureCommsWEth(TimeoutPolicy.dontReceiveOutdatedReply, 0, TheModel.ConnectionSettings.CommPort, TheModel.ConnectionSettings.ConnType,
                        1, int.Parse(TheModel.ConnectionSettings.BaudRate), timeoutMsec: 5000, TheModel.ConnectionSettings.ParityVal, _token, TheModel.ConnectionSettings.DeviceIPAddress, TheModel.ConnectionSettings.DevicePortNum);

                // Example: bitLength 12 gives (12 + 7) / 8 = 2 bytes.
                int dataSize = bitLength < 0 ? data.Count : (bitLength + 7) / 8;
                // Request: sub-command 0x00 0x02, big-endian index and subindex, then a length
                // word 0x00 and dataSize, then the data. The length is a single byte.
                List<byte> request = new List<byte> { 0x00, 0x02,
                    (byte)((index & 0xFF00) >> 8), (byte)(index & 0x00FF),
                    (byte)((subIndex & 0xFF00) >> 8), (byte)(subIndex & 0x00FF),
                    0x00, (byte)dataSize };
                // A positive pad puts zeros in front. Example: data [0xAB] with dataSize 2 sends
                // 00 AB. When data is longer than dataSize, pad is negative and only its last
                // dataSize bytes are sent.
                int pad = dataSize - data.Count;
                for (int i = 0; i < dataSize; i++)
                {
                    request.Add(i < pad ? (byte)0x00 : data[i - pad]);
                }

                string reply = SendISDURequest(TheModel.ConnectionSettings.SlaveID, ((_curPort + 1) * 1000) + 300, 0x03, request);
                // A rejected request write sets health 3 and returns the reply text itself.
                if (!reply.Contains("Success"))
                {
                    MainViewModel._connHealth.SetHealth(3);
                    return reply;
                }

                // The timer starts after the request write, unlike in ReadRegData, so the 5000 ms
                // limit covers only polling.
                Stopwatch statusWatch = Stopwatch.StartNew();
                while (statusWatch.ElapsedMilliseconds < 5000)
                {
                    System.Threading.Thread.Sleep(TheModel.ConnectionSettings.ConnType == ConnectionType.Ethernet ? 250 : 25);
                    // An empty status reply ends the write at once with health 3. It does not
                    // retry.
                    List<byte> status = _iolDevice.ReadModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, ((_curPort + 1) * 1000) + 100, 6, Transport);
                    if (status.Count == 0)
                    {
                        MainViewModel._connHealth.SetHealth(3);
                        return "Failed: no status from the master";
                    }
                    if (status[6] == 0x02)
                    {
                        MainViewModel._connHealth.SetHealth(1);
                        // The size stored is the one that was sent, which keeps the same lookup
                        // ReadRegData fills up to date.
                        idxSubidxDatasizeLookup.AddOrUpdateDataSize(index, subIndex, dataSize);
                        return "Success";
                    }
                    if (status[6] == 0x03)
                    {
                        MainViewModel._connHealth.SetHealth(2);
                        MainViewModel._notes.AddLine(string.Format("{0}:{1}:{2}:{3} - Error writing index: {4}, subindex: {5}",
                            DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond, index, subIndex));
                        return "Failed: the device reported an error";
                    }
                }
                // Reached when 5000 ms pass without 0x02 or 0x03 in the status.
                MainViewModel._connHealth.SetHealth(3);
                return "Failed: no final status from the master";
            }
        }

        /// <summary>
        /// Uses the same request and poll sequence as ReadRegData, but on _curPort with no delay
        /// between polls. It does not catch exceptions from the register reads and does not update
        /// idxSubidxDatasizeLookup. It returns an empty list on failure.
        /// </summary>
        private List<byte> ReadRegDataWExpSize(UInt16 regIndex, UInt16 subIndex, byte expDataSize)
        {
            Stopwatch curStopWatch = new Stopwatch();
            curStopWatch.Start();

            List<byte> resultValue = new List<byte>();
            MainViewModel._commsInterface.ConfigureCommsWEth(TimeoutPolicy.dontReceiveOutdatedReply, 0, TheModel.ConnectionSettings.CommPort, TheModel.ConnectionSettings.ConnType,
                    1, int.Parse(TheModel.ConnectionSettings.BaudRate), timeoutMsec: 5000, TheModel.ConnectionSettings.ParityVal, _token, TheModel.ConnectionSettings.DeviceIPAddress, TheModel.ConnectionSettings.DevicePortNum);

            byte ISDUIndLowByte = (byte)((regIndex & 0x00FF));
            byte ISDUIndHighByte = (byte)((regIndex & 0xFF00) >> 8);

            byte ISDUSubIndLowByte = (byte)((subIndex & 0x00FF));
            byte ISDUSubIndHighByte = (byte)((subIndex & 0xFF00) >> 8);

            string reply = string.Empty;

            reply = SendISDURequest(TheModel.ConnectionSettings.SlaveID, (_curPort + 1) * 1000 + 300, 0x03, new List<byte>() {
                                0x00, 0x01,
                                ISDUIndHighByte, ISDUIndLowByte, ISDUSubIndHighByte, ISDUSubIndLowByte });


            if (reply.Contains("Success"))
            {
                bool gotSendResult = false;
                bool appHadError = false;
                byte respLength = 0;
                // There is no delay between status polls here, so the loop keeps reading until a
                // final status arrives, or for at most 5000 ms.
                while (!gotSendResult && !appHadError && curStopWatch.ElapsedMilliseconds < 5000)
                {
                    
                    // Exceptions thrown here are not caught in this method and pass to the caller.
                    List<byte> ISDURespHoldReg = _iolDevice.ReadModbusHoldingRegs
                        (TheModel.ConnectionSettings.SlaveID, (_curPort + 1) * 1000 + 100, 5, Transport);

                    if (ISDURespHoldReg.Count > 0)
                    {
                        byte statusByte = ISDURespHoldReg[6];

                        
                        if (statusByte == 0x02)
                        {
                            gotSendResult = true;

                            // Byte 6 and byte 12 are read at the same positions as in ReadRegData.
                            respLength = ISDURespHoldReg[12];

                        }
                        else if (statusByte == 0x03)
                        {

                            appHadError = true;
                            respLength = 4;
                            MainViewModel._connHealth.SetHealth(2);
                            string debugLog = string.Format("{0}:{1}:{2}:{3} - " +
                                            "Error reading index: {4}, subindex: {5}",
                                            DateTime.Now.Hour,
                                            DateTime.Now.Minute,
                                            DateTime.Now.Second,
                                            DateTime.Now.Millisecond,
                                            regIndex, subIndex);

                            MainViewModel._notes.AddLine(debugLog);

                        }

                    }
                }


                //now that we are ready, read the actual data from master
                if (gotSendResult && !appHadError)
                {
                    MainViewModel._connHealth.SetHealth(1);

                    // Data starts at +105 and covers ceil(respLength / 2) registers, the same as
                    // in ReadRegData.
                    List<byte> ISDURespDataRegs = _iolDevice.ReadModbusHoldingRegs
                        (TheModel.ConnectionSettings.SlaveID, (_curPort + 1) * 1000 + 105, (byte)Math.Ceiling(respLength / 2.0), Transport);

                    if (ISDURespDataRegs.Count > 0)
                    {
                        for (int i = 0; i < respLength; i++)
                        {
                            resultValue.Add(ISDURespDataRegs[i + 3]);
                        }
                    }
                }
            }

            curStopWatch.Stop();

            return resultValue;

        }

        #endregion

        #region UI COMMAND IMPLEMENTATION


        public void ReadIndSubInd(UInt16 idx, UInt16 subidx)
        {
            // The lock keeps the read and the display refresh from mixing with other traffic on
            // the connection.
            lock (MainViewModel.lockObj)
            {
                List<Byte> resultVal = ReadRegData(idx, subidx, _curPort);
                // The raw bytes are stored first, because the display methods below render
                // ReadBytesRaw.
                ReadBytesRaw = resultVal;

                // The reply is redrawn in the current mode: 0 calls RadChangeToHexCmdImpl, 1
                // RadChangeToDecCmdImpl and 2 RadChangeToCharCmdImpl. Any other value leaves the
                // display unchanged.
                switch (curDataState)
                {
                    case 0:
                        RadChangeToHexCmdImpl();
                        break;
                    case 1:
                        RadChangeToDecCmdImpl();
                        break;
                    case 2:
                        RadChangeToCharCmdImpl();
                        break;
                }
                // Cleared after each read, so the flag no longer points to a write made before
                // this read.
                performedWrite = false;
            }

        }

        #endregion

    }
}
