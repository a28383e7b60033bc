/*
 * Reads an IO-Link device's parameter menu into per-port display rows and rebuilds the byte image
 * of a variable when edited values are written back. ReadParamsCMDImpl waits for polling to stop
 * and calls ReadParamsFromDevice. ReadParamsFromDevice walks the IODD menu tree through
 * ProcessParamMenu, ProcessVarRefsInMenu and ProcessRecsInMenu, reading current values from the
 * device and scaling them with GetConvertedValue. It stores the rows in ParamDispRows and a copied
 * baseline in _savedDispRows. PutVarDataIntoPositions reads a variable's current bytes over
 * Modbus, first sending an ISDU request and then reading holding registers, and patches only the
 * flagged subindexes. The command handlers wrap device access in the _writingParams or
 * _readingParams flags once _insidePolling is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using DevExpress.Mvvm;
using DevExpress.Xpf.Grid;

namespace IOLConfig
{
    public partial class USBIOLMstrVM : ViewModelBase
    {
        /// <summary>
        /// Returns the whole byte image of one variable, ready to be written back. It takes the
        /// bytes currently on the device and overwrites only the entries whose writeThisRow flag is
        /// set. subIdxList, subIdxValList and writeThisRow are parallel lists, so position i of
        /// each describes the same subindex. The result is null when the variable is not found or
        /// is passed over, when the read fails on a numeric or record type, or when a field size is
        /// not handled.
        /// </summary>
        private List<byte> PutVarDataIntoPositions(string prevVarName, int prevVarIdx, List<int> subIdxList, List<string> subIdxValList, List<bool> writeThisRow, int portNum)
        {
            //This output list contains the data to be written back to the index
            //There is the capability to index the entire block (basically the entire parameters record in an IODD), or
            //for individually writable variables, the entire variable
            List<byte> outputData = null;
            // Lookup order is the port's user variables, then the standard definitions, then the
            // direct-parameter overlay when its ID equals the name.
            UserVar prevVar = FindUserVar(prevVarName, portNum);
            DirParamOverly curOverly = null;
            if(prevVar == null)
            {
                prevVar = FindStdDefVar(prevVarName);
            }

            if(prevVar == null && TheModel.IOLDevInfos[portNum].IoddData.Variables.Overlay != null
                && TheModel.IOLDevInfos[portNum].IoddData.Variables.Overlay.ID.Equals(prevVarName))
            {
                curOverly = TheModel.IOLDevInfos[portNum].IoddData.Variables.Overlay;
            }

            // Variables whose Name contains "Command" or whose ID contains "Parameters_1" skip
            // this whole block, so null is returned for them.
            if ((prevVar != null && !prevVar.Name.Contains("Command") && !prevVar.ID.Contains("Parameters_1")) || curOverly != null)
            {
                //Found user var or StdVar
                IODD_DataType prevDataType = null;
                if(prevVar != null)
                {
                    // An attached DType wins over DataTypeRef; the reference is resolved only when
                    // DType is null.
                    prevDataType = prevVar.DType != null ? prevVar.DType : FindIODDDataType(prevVar.DataTypeRef, portNum);
                }
                else
                {
                    prevDataType = curOverly.DType;
                }

                //Number of teleg1 octets to read
                int nrOctets = (int)Math.Ceiling((double)prevDataType.BitLen / 8);

                // nrOctets is the bit length rounded up to whole bytes, e.g. BitLen 12 gives 2.
                // For string types BitLen already counts bytes, so it is used directly and stored
                // through AddOrUpdateDataSize so shorter entries can be padded later.
                if(prevDataType.Type.Contains("StringT"))
                {
                    nrOctets = prevDataType.BitLen;
                    //We need to save the string size so that we can pad with nulls if user enters a string with length < bitLen
                    idxSubidxDatasizeLookup.AddOrUpdateDataSize(prevVarIdx, subIdxList[0], prevDataType.BitLen);
                }
                // Holds the bytes read back. It becomes outputData itself, so the patches below
                // edit this read buffer in place.
                List<byte> fullOctets = new List<byte>();

                //Get current data from device
                bool insideError = true;
                // insideError starts true so that, if the request below fails, the record and
                // numeric branches produce null. Index split example: 0x1234 gives prevHi 0x12 and
                // prevLower 0x34.
                byte prevLower = (byte)(prevVarIdx & 0xFF);
                byte prevHi = (byte)((prevVarIdx & 0xFF00) >> 8);
                // Register address is (portNum + 1) * 1000 + 300, e.g. port 0 gives 1300 and port
                // 2 gives 3300. The payload carries the index high byte then low byte, and the
                // read only starts if the reply text contains "Success".
                if(SendISDURequest(TheModel.ConnectionSettings.SlaveID, (portNum + 1) * 1000 + 300, 
                    (byte)cmdType.Write, new List<byte>{0x00, 0x01, prevHi, prevLower, 0x00, 0x00}).Contains("Success"))
                {
                    bool tempContinue = false;
                    insideError = false;

                    // Polls until an Ok status fills the buffer or an ApplOk status flags an
                    // error; an empty response or any other status polls again.
                    while(!tempContinue && !insideError)
                    {
                        // Register count is 5 plus half the octet count rounded up, e.g. 3 octets
                        // gives 5 + 2 = 7 registers.
                        byte numTeleg1 = (byte)(5 + Math.Ceiling((double)nrOctets / 2));
                        // Reply comes from (portNum + 1) * 1000 + 100, e.g. 1100 for port 0.
                        var respPrevVar = _iolDevice.ReadModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, (portNum + 1) * 1000 + 100, numTeleg1, Transport);//ISDU data are first two/one addr

                        if (respPrevVar.Count > 0)
                        {
                            // The status byte sits at offset 6 of the reply, the data length at
                            // offset 12, and the data starts at offset 13.
                            var pdVarStatus = respPrevVar[6];
                            if (pdVarStatus == (byte)pdCmdStatus.Ok)
                            {
                                for (int p = 0; p < respPrevVar[12]; p++)
                                {
                                    fullOctets.Add(respPrevVar[13 + p]);
                                }
                                outputData = fullOctets;
                                // The cache key is the index cast to byte, so only its low byte
                                // counts, e.g. index 0x0110 is stored under 0x10.
                                idxSubidxVals[(byte)prevVarIdx] = fullOctets.ToArray();
                                tempContinue = true;
                            }
                            else if (pdVarStatus == (byte)pdCmdStatus.ApplOk)
                            {
                                // ApplOk is handled as a failed read here: it is logged, the
                                // connection health is set to USB_ERR, and the loop ends.
                                insideError = true;
                                string msg = string.Format("Error reading existing data while trying to modify it.  Index: {0}", prevVarIdx);
                                MainViewModel._notes.AddLine(msg);
                                MainViewModel._connHealth.SetHealth((int)Health.USB_ERR);
                            }
                        }
                    }
                }

                #region RECORD ITEMS
                // Record types are patched field by field, but only after a successful read.
                // Health returns to NORMAL because the read worked.
                if (prevDataType.RecordItems != null && prevDataType.RecordItems.Count > 0 && !insideError)
                {
                    MainViewModel._connHealth.SetHealth((int)Health.NORMAL);
                    //Does this var have subindexing?
                    //Found an RecordT variable
                    foreach (int curSubIdx in subIdxList)
                    {
                        // Per-subindex state; tmpRecItem becomes the first record item whose
                        // SubIndex equals curSubIdx.
                        RecordItem tmpRecItem = null;
                        bool isStringTCt = false;
                        bool isFloat32 = false;
                        //Find the recorditem that matches the subidx we're working with from the model
                        foreach (RecordItem recItem in prevDataType.RecordItems)
                        {
                            if (recItem.SubIndex == curSubIdx)
                            {
                                tmpRecItem = recItem;
                                break;
                            }
                        }

                        isStringTCt = false;
                        isFloat32 = false;
                        //Determine the variable data type
                        int byteOffset = tmpRecItem.BitOffset / 8;
                        // byteOffset counts whole bytes from the end of the buffer, e.g. BitOffset
                        // 24 gives 3. sizeToChange stays 8 when the record item has neither a
                        // DataTypeRef nor a SimpleType.
                        int sizeToChange = 8;
                        //If the record item has a DataTypeRef
                        if (tmpRecItem.DataTypeRef != null)
                        {
                            // Resolves the reference among the device's IODD types first, then
                            // among the standard definitions.
                            IODD_DataType simpleType = FindIODDDataType(tmpRecItem.DataTypeRef, portNum);
                            if (simpleType == null)
                            {
                                simpleType = FindStdDefDataType(tmpRecItem.DataTypeRef);
                            }
                            // Here the string test is an exact match, while the inline branch
                            // below uses Contains. BitLen counts bytes for strings, so times 8
                            // gives bits, e.g. 10 gives 80.
                            if (simpleType.Type == "StringTCt")
                            {
                                sizeToChange = (simpleType.BitLen * 8);
                                isStringTCt = true;
                            }
                            else if (simpleType.Type.Contains("Float32T"))
                            {
                                // Floats are always sized 32 bits and flagged so case 32 encodes
                                // them as float rather than integer.
                                sizeToChange = 32;
                                isFloat32 = true;
                            }
                            else
                            {
                                sizeToChange = simpleType.BitLen;
                            }
                        }
                        else if (tmpRecItem.SimpleType != null)
                        {
                            // Applies the same sizing rules to a type declared inline on the
                            // record item.
                            if (tmpRecItem.SimpleType.Type.Contains("StringTCt"))
                            {
                                sizeToChange = (tmpRecItem.SimpleType.BitLen * 8);
                                isStringTCt = true;
                            }
                            else if (tmpRecItem.SimpleType.Type.Contains("Float32T"))
                            {
                                sizeToChange = 32;
                                isFloat32 = true;
                            }
                            else
                            {
                                sizeToChange = tmpRecItem.SimpleType.BitLen;
                            }
                        }

                        // Position of this subindex in the parallel lists. With duplicates,
                        // IndexOf returns the first occurrence.
                        var changeThis = subIdxList.IndexOf(tmpRecItem.SubIndex);
                        // Unflagged fields keep the bytes just read from the device.
                        if (writeThisRow[changeThis])
                        {
                            if (isStringTCt)
                            {
                                // Record strings are encoded as UTF-8, whereas the plain-string
                                // branch further down uses ASCII.
                                var stringBytes = System.Text.Encoding.UTF8.GetBytes(subIdxValList[changeThis]);
                                // The string fills the field front to back. Example: Count 20,
                                // byteOffset 0 and sizeToChange 80 give 20 - 1 - 0 - 9 = 10, so
                                // indices 10 to 19 are written. Longer text is cut off and shorter
                                // text is padded with zeros.
                                int prevStart = outputData.Count - 1 - byteOffset - (sizeToChange / 8 - 1);
                                for (int b = 0; b < (sizeToChange / 8); b++)
                                {
                                    if (b < stringBytes.Length)
                                    {
                                        outputData[prevStart + b] = stringBytes[b];
                                    }
                                    else
                                    {
                                        outputData[prevStart + b] = 0x00;
                                    }

                                }
                            }
                            else
                            {
                                // Sizes 1 to 7 are bit fields inside one byte, and 8, 16 and 32
                                // are whole bytes. Any other size aborts the build.
                                switch (sizeToChange)
                                {
                                    case 1:
                                    case 2:
                                    case 3:
                                    case 4:
                                    case 5:
                                    case 6:
                                    case 7:
                                        {
                                            //Bitfields within a byte
                                            //Bit offset specifiec the postion WITHIN THE BYTE WHERE THE FIELD STARTS
                                            //BitLen specifies the field length
                                            byte bitOffset = (byte)(tmpRecItem.BitOffset % 8);
                                            // Position within the byte, e.g. BitOffset 10 gives
                                            // byteOffset 1 and bitOffset 2.
                                            byte theMask = CreateByteMask((ushort)sizeToChange, bitOffset);

                                            // Clears the bits set in the CreateByteMask result,
                                            // then ORs in the value shifted by bitOffset; e.g.
                                            // value 5 with bitOffset 2 ORs in 0x14. The text must
                                            // parse as a byte.
                                            outputData[outputData.Count - 1 - byteOffset] = (byte)((outputData[outputData.Count - 1 - byteOffset]
                                                & ~theMask) | (byte.Parse(subIdxValList[changeThis]) << bitOffset));
                                        }
                                        break;
                                    case 8:
                                        {
                                            // Negative values are turned into two's complement by
                                            // hand, e.g. -5 gives 0x05, then ~ gives 0xFA, then +1
                                            // gives 0xFB.
                                            int TempVal = int.Parse(subIdxValList[changeThis]);
                                            byte twosComp = 0;
                                            if (TempVal < 0)
                                            {
                                                //We have a negative number
                                                twosComp = (byte)~((byte)Math.Abs(TempVal));
                                                twosComp++;
                                            }
                                            else
                                            {
                                                twosComp = (byte)TempVal;
                                            }

                                            outputData[outputData.Count - 1 - byteOffset] = twosComp;
                                        }
                                        break;
                                    case 16:
                                        {
                                            // 16-bit example: -300 gives 0x012C, then ~ gives
                                            // 0xFED3, then +1 gives 0xFED4.
                                            int TempVal = int.Parse(subIdxValList[changeThis]);
                                            UInt16 twosComp = 0;
                                            if (TempVal < 0)
                                            {
                                                //We have a negative number
                                                twosComp = (UInt16)~((UInt16)Math.Abs(TempVal));
                                                twosComp++;
                                            }
                                            else
                                            {
                                                twosComp = (UInt16)TempVal;
                                            }
                                            byte byte1 = (byte)(twosComp & 0xFF);
                                            byte byte2 = (byte)((twosComp >> 8) & 0xFF);
                                            // The low byte goes at the higher index and the high
                                            // byte just before it, so 0xFED4 is stored as 0xFE
                                            // then 0xD4, most significant first.
                                            outputData[outputData.Count - 1 - byteOffset] = byte1;
                                            outputData[outputData.Count - 1 - byteOffset - 1] = byte2;
                                        }
                                        break;
                                    case 32:
                                        {
                                            if (!isFloat32)
                                            {
                                                // Parsed as Int64 so unsigned values above int's
                                                // range still fit before the cast to UInt32.
                                                Int64 TempVal = Int64.Parse(subIdxValList[changeThis]);
                                                UInt32 twosComp = 0;
                                                if (TempVal < 0)
                                                {
                                                    //We have a negative number
                                                    twosComp = ~((UInt32)Math.Abs(TempVal));
                                                    twosComp++;
                                                }
                                                else
                                                {
                                                    twosComp = (UInt32)TempVal;
                                                }
                                                // Same ordering as 16 bits: the most significant of
                                                // the four bytes lands at the lowest index.
                                                byte byte1 = (byte)(twosComp & 0xFF);
                                                byte byte2 = (byte)((twosComp >> 8) & 0xFF);
                                                byte byte3 = (byte)((twosComp >> 16) & 0xFF);
                                                byte byte4 = (byte)((twosComp >> 24) & 0xFF);
                                                outputData[outputData.Count - 1 - byteOffset] = byte1;
                                                outputData[outputData.Count - 1 - byteOffset - 1] = byte2;
                                                outputData[outputData.Count - 1 - byteOffset - 2] = byte3;
                                                outputData[outputData.Count - 1 - byteOffset - 3] = byte4;
                                            }
                                            else
                                            {
                                                // BitConverter's bytes are laid down in reverse,
                                                // with bytes[0] at the highest index. On a
                                                // little-endian machine this stores the float most
                                                // significant byte first.
                                                var bytes = System.BitConverter.GetBytes(float.Parse(subIdxValList[changeThis]));
                                                outputData[outputData.Count - 1 - byteOffset] = bytes[0];
                                                outputData[outputData.Count - 1 - byteOffset - 1] = bytes[1];
                                                outputData[outputData.Count - 1 - byteOffset - 2] = bytes[2];
                                                outputData[outputData.Count - 1 - byteOffset - 3] = bytes[3];
                                            }
                                        }
                                        break;
                                    default:
                                        {
                                            // An unhandled field size drops the output and sets
                                            // insideError. It then sends a report tagged with
                                            // user, product and device that includes the size.
                                            outputData = null;
                                            insideError = true;

                                            var eventTags = new Dictionary<string, string>();

                                            eventTags.Add("Username", Environment.UserName);
                                            eventTags.Add("Master Device", ProductName);
                                            eventTags.Add("Device ID", DeviceID);

                                            var message = String.Format("Method PutVarDataIntoPositions() - Line Number: {0}. Fieldlen: {1}", LineNumber().ToString(), sizeToChange);
                                            Utils.SendSentryMessage(eventTags, "Prod " + message);
                                        }
                                        break;
                                }
                            }
                        }

                        // After an error, the remaining subindexes are not processed.
                        if (insideError) { break; }
                    }
                }
                #endregion FOR RECORD ITEM
                else if (prevDataType.Type.Contains("StringT"))
                {
                    // The plain-string branch does not check insideError; it replaces the read
                    // buffer entirely with the entered text.
                    int strLen = 1;

                    strLen = prevDataType.BitLen;

                    // ASCII bytes are padded to an even count, then cut to BitLen bytes. Example:
                    // "abc" becomes "abc" plus 0x00, and with BitLen 2 it becomes "ab".
                    var entBytes = System.Text.Encoding.ASCII.GetBytes(subIdxValList[0]).ToList();
                    //even number of bytes check
                    if (entBytes.Count % 2 != 0)
                        entBytes.Add(0x00);

                    if (entBytes.Count > strLen)
                    {
                        List<byte> adjLen = new List<byte>();
                        for (int a = 0; a < strLen; a++)
                        {
                            adjLen.Add(entBytes[a]);
                        }
                        entBytes = adjLen;
                    }

                    outputData = entBytes;
                }
                else//Non- record item
                {
                    // Scalars are patched only after a successful read; otherwise, or when BitLen
                    // is 0, the result is null.
                    if (prevDataType.BitLen > 0 && !insideError)
                    {
                        MainViewModel._connHealth.SetHealth((int)Health.NORMAL);
                        //Determine the variable data type
                        switch (prevDataType.BitLen)
                        {
                            case 1:
                            case 2:
                            case 3:
                            case 4:
                            case 5:
                            case 6:
                            case 7:
                                {
                                    // Bit field at offset 0 in the last byte. The value is ORed in
                                    // without shifting after the mask bits are cleared.
                                    byte theMask = CreateByteMask((ushort)prevDataType.BitLen, 0);
                                    outputData[outputData.Count - 1] = (byte)((outputData[outputData.Count - 1]
                                            & ~theMask) | byte.Parse(subIdxValList[0]));
                                }
                                break;
                            case 8:
                                {
                                    // byte.Parse accepts only 0 to 255, so a negative entry throws
                                    // here, unlike the record path.
                                    outputData[outputData.Count - 1] = byte.Parse(subIdxValList[0]);
                                }
                                break;
                            case 16:
                                {
                                    // Example: 1000 is 0x03E8, so the second-to-last byte becomes
                                    // 0x03 and the last becomes 0xE8.
                                    byte byte1 = (byte)((int.Parse(subIdxValList[0]) & 0xFF));
                                    byte byte2 = (byte)((int.Parse(subIdxValList[0]) >> 8) & 0xFF);
                                    outputData[outputData.Count - 1] = byte1;
                                    outputData[outputData.Count - 2] = byte2;
                                }
                                break;
                            // For other bit lengths the buffer is returned exactly as read.
                            default:
                                break;
                        }
                    }
                    else
                    {
                        //ISDU variable doesn't have BitLen
                        outputData = null;
                    }
                }
            }

            return outputData;
        }

        #region USBIOLMASTERVM
        /// <summary>
        /// Waits in 10 ms steps until polling is idle, then writes one byte, parsed from the
        /// command parameter, to index 2, subindex 0. Only the exact text "Success" counts as
        /// executed.
        /// </summary>
        private async void SystemCommCMDImpl(object value)
        {
            while(_insidePolling) { await Task.Delay(10); }
            _writingParams = true;

            // The parameter must be a string holding 0 to 255, or byte.Parse throws.
            List<byte> data = new List<byte>{ byte.Parse((string)value) };
            string result = WriteIndSubInd(2, 0, data);

            if (result == "Success")
            {
                MessageBox.Show("Command executed!");
            }
            else
            {
                MessageBox.Show("Command failed");
            }

            // The write flag is cleared before UpdateProcessData runs.
            _writingParams = false;
            UpdateProcessData();
        }

        /// <summary>
        /// Same flow for a button row: the payload byte goes to the row's index and subindex. The
        /// bit length comes from the user variable named by the row on _curPort.
        /// </summary>
        private async void CustomCommCMDImpl(object value)
        {
            while (_insidePolling) { await Task.Delay(10); }
            _writingParams = true;

            List<byte> data = new List<byte> { byte.Parse(((ParamDisplayRow)value).Payload) };
            UserVar sysCommandCodeVar = FindUserVar(((ParamDisplayRow)value).VarName, _curPort);
            // sysCommandCodeVar is dereferenced directly, so the row's VarName must resolve to a
            // user variable.
            string result = WriteIndSubInd((ushort)((ParamDisplayRow)value).VarIndex, (ushort)((ParamDisplayRow)value).VarSubindex, data, sysCommandCodeVar.bitLength);

            if (result == "Success")
            {
                MessageBox.Show("Command executed!");
            }
            else
            {
                MessageBox.Show("Command failed");
            }

            _writingParams = false;
            UpdateProcessData();
        }

        /// <summary>
        /// Registers the grid once, waits for polling to be idle, and keeps _readingParams set for
        /// the whole read.
        /// </summary>
        private async void ReadParamsCMDImpl(Object grid)
        {
            GridControl myGrid = (GridControl)grid;
            if (!_theGrids.Contains(myGrid))
            {
                _theGrids.Add(myGrid);
            }
            while (_insidePolling) { await Task.Delay(10); }
            _readingParams = true;
            await ReadParamsFromDevice(_curPort);
            _readingParams = false;
        }

        /// <summary>
        /// Shows a progress dialog, builds the rows for portNum on a pool thread, closes the
        /// dialog, then enables the write buttons.
        /// </summary>
        private async Task ReadParamsFromDevice(int portNum)
        {
            ProgressWin progWinRP = new ProgressWin();
            ProgWinVM progVm = new ProgWinVM("Reading Parameters...", "Please wait while device info is gathered");
            progWinRP.DataContext = progVm;
            progWinRP.Owner = Application.Current.MainWindow;
            progWinRP.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            bool progWinClosed = false;
            // The flag lets the finally block skip closing a dialog the user already closed.
            progWinRP.Closed += (s, e) => progWinClosed = true;

            // ShowDialog is queued through BeginInvoke so this method carries on while the modal
            // dialog runs.
            progWinRP.Dispatcher.BeginInvoke(new Action(() =>
            {
                progWinRP.ShowDialog();
            }));

            // The dialog is closed even when a read throws; the exception then goes on to the
            // caller.
            try
            {
                // All device reads and row building run inside Task.Run; ParamDispRows and the
                // saved rows are assigned from that thread.
                await Task.Run(() =>
                {
                    List<ParamDisplayRow> finalDispEntries = new List<ParamDisplayRow>();

                    MenuItem executeMenuItem = null;
                    // The root is the first menu item whose Id equals the parameter menu of the
                    // maintenance set. If none matches, no rows change, but the buttons are still
                    // enabled.
                    foreach (MenuItem mi in TheModel.IOLDevInfos[portNum].IoddData.Menus.MenuItems)
                    {
                        if (mi.Id.Equals(TheModel.IOLDevInfos[portNum].IoddData.Menus.MaintMenuSet.ParamMenu))
                        {
                            executeMenuItem = mi;
                            break;
                        }
                    }
                    if (executeMenuItem != null)
                    {
                        if (executeMenuItem.MenuRefs.Count > 0)
                        {
                            foreach (var mnuRef in executeMenuItem.MenuRefs)
                            {
                                // References without a condition are always included.
                                bool conditionVarValSuccess = true;
                                if (mnuRef.Cond != null)
                                {
                                    UserVar refdVar = FindUserVar(mnuRef.Cond.Id, portNum);
                                    if (refdVar != null)
                                    {
                                        // The condition variable is read from the device only when
                                        // it has no cached value yet.
                                        if (refdVar.CurVal.Count == 0)
                                        {
                                            refdVar.CurVal = ReadRegData(refdVar.Index, 0, portNum);
                                        }

                                        // A met condition marks the port to be read again after a
                                        // parameter write.
                                        conditionVarValSuccess = CheckConditionVal(mnuRef, refdVar, portNum);
                                        if (conditionVarValSuccess)
                                            _needToReadAfterParamsWrite[portNum] = true;
                                    }
                                }

                                if (conditionVarValSuccess)
                                {
                                    foreach (MenuItem menuItem in TheModel.IOLDevInfos[portNum].IoddData.Menus.MenuItems)
                                    {
                                        // Sub-menus are matched by Contains on Id, and the first
                                        // match wins. For example, ref "M_A" also matches an item
                                        // "M_AB" if it comes first.
                                        if (menuItem.Id.Contains(mnuRef.ID))
                                        {
                                            if (!string.IsNullOrEmpty(menuItem.Name))
                                            {
                                                // The menu's name, when present, becomes the column
                                                // name for its rows.
                                                finalDispEntries.AddRange(ProcessParamMenu(menuItem, portNum, menuItem.Name));
                                            }
                                            else
                                            {
                                                finalDispEntries.AddRange(ProcessParamMenu(menuItem, portNum));
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                            // The root's own variable references are appended after all sub-menu
                            // rows.
                            if (executeMenuItem.VarRefs.Count > 0)
                            {
                                ProcessVarRefsInMenu(executeMenuItem, executeMenuItem.Name, finalDispEntries, portNum);
                            }
                            // Publishes the rows, then records the baseline, which clears each
                            // row's changed flag.
                            ParamDispRows[portNum] = finalDispEntries;
                            RaisePropertiesChanged("ParamDispRows");
                            SetSavedDispRows(finalDispEntries, portNum);
                        }
                        else
                        {
                            //Just one menu item
                            if (!string.IsNullOrEmpty(executeMenuItem.Name))
                            {
                                // A root without sub-menu references is processed as one menu. The
                                // change notification then comes from SetSavedDispRows.
                                ParamDispRows[portNum] = ProcessParamMenu(executeMenuItem, portNum, executeMenuItem.Name);
                            }
                            else
                            {
                                ParamDispRows[portNum] = ProcessParamMenu(executeMenuItem, portNum);
                            }
                            SetSavedDispRows(ParamDispRows[portNum], portNum);
                        }
                    }
                });
            }
            finally
            {
                // Waits, without blocking the dispatcher, until the queued dialog is shown, unless
                // the user has closed it already.
                while (!progWinRP.IsVisible && !progWinClosed) { await Task.Delay(100); } if (!progWinClosed) progWinRP.Close();
            }

            // Reached only when the read finished without an exception.
            WriteParameterButtonsEnable[portNum] = true;
            RaisePropertiesChanged("WriteParameterButtonsEnable");
        }

        /// <summary>
        /// Clears IsValueChanged on each displayed row and replaces the port's saved list with the
        /// CopyRow result of each row.
        /// </summary>
        private void SetSavedDispRows(List<ParamDisplayRow> dispRows, int portNum)
        {
            _savedDispRows[portNum] = new List<ParamDisplayRow>();
            foreach (var entry in dispRows)
            {
                entry.IsValueChanged = false;
                _savedDispRows[portNum].Add(entry.CopyRow());
            }
            RaisePropertiesChanged("ParamDispRows");
        }

        /// <summary>
        /// Decides whether a menu reference's condition holds by decoding the referenced variable's
        /// current value. DataTypeRef is preferred over DType here, the reverse of
        /// PutVarDataIntoPositions, and the result is false if neither resolves.
        /// </summary>
        private bool CheckConditionVal(MenuRefmnu mnuRef, UserVar refdVar, int portNum)
        {
            bool conditionSuccess = false;
            IODD_DataType dataType = null;
            if (refdVar.DataTypeRef != null)
            {
                dataType = FindIODDDataType(refdVar.DataTypeRef, portNum);
            }
            else if (refdVar.DType != null)
            {
                dataType = refdVar.DType;
            }

            if (dataType != null)
            {
                int refdVal = 0;
                // For records, the condition subindex picks the field, and its bytes are counted
                // from the end of CurVal.
                if (dataType.Type.Equals("RecordTCt"))
                {
                    foreach (RecordItem recItem in dataType.RecordItems)
                    {
                        if (recItem.SubIndex == mnuRef.Cond.Subindex)
                        {
                            int byteOffset = recItem.BitOffset / 8;
                            int nrBytes = recItem.SimpleType.BitLen / 8;
                            switch (nrBytes)
                            {
                                case 1:
                                    refdVal = refdVar.CurVal[refdVar.CurVal.Count - 1 - byteOffset];
                                    break;
                                case 2:
                                    byte tempVal = refdVar.CurVal[refdVar.CurVal.Count - 1 - byteOffset];
                                    // Two-byte example: with CurVal [0x00, 0x01, 0x2C] and
                                    // byteOffset 0, the result is 0x01 * 256 + 0x2C = 300.
                                    refdVal = refdVar.CurVal[refdVar.CurVal.Count - 1 - byteOffset - 1] * 256 + tempVal;
                                    break;
                                // Other field sizes leave refdVal at 0.
                                default:
                                    break;
                            }
                            break;
                        }
                    }
                }
                else if (dataType.Type.Equals("UIntegerTCt") || dataType.Type.Equals("IntegerTCt"))
                {
                    // Integer variables are read from the first byte of CurVal. Sub-byte lengths
                    // are masked, and values wider than one byte leave refdVal at 0.
                    int byteOffset = 0;
                    var nrBytes = dataType.BitLen / 8;
                    if (nrBytes == 0)
                    {
                        var mask = CreateByteMask((ushort)dataType.BitLen, 0);
                        refdVal = refdVar.CurVal[byteOffset] & mask;
                    }
                    else if (nrBytes == 1)
                    {
                        refdVal = refdVar.CurVal[byteOffset];
                    }
                }

                // Exact equality. Because refdVal defaults to 0, a condition value of 0 also
                // matches when nothing was decoded.
                if (mnuRef.Cond.Val == refdVal)
                {
                    conditionSuccess = true;
                }
            }
            return conditionSuccess;
        }

        /// <summary>
        /// Builds the rows for one menu and, recursively, its sub-menus. Variable references come
        /// first, then record references, then each referenced sub-menu in order. colName labels
        /// only this menu's own rows, since sub-menus pass their own name or none.
        /// </summary>
        private List<ParamDisplayRow> ProcessParamMenu(MenuItem execMnuItem, int portNum, string colName = "")
        {
            List<ParamDisplayRow> listEntries = new List<ParamDisplayRow>();

            ProcessVarRefsInMenu(execMnuItem, colName, listEntries, portNum);

            ProcessRecsInMenu(execMnuItem, colName, listEntries, portNum);

            if (execMnuItem.MenuRefs != null && execMnuItem.MenuRefs.Count > 0)
            {
                foreach (var mnuRef in execMnuItem.MenuRefs)
                {
                    foreach (MenuItem menuItem in TheModel.IOLDevInfos[portNum].IoddData.Menus.MenuItems)
                    {
                        // Same first-Contains match on Id as in ReadParamsFromDevice.
                        if (menuItem.Id.Contains(mnuRef.ID))
                        {
                            if (!string.IsNullOrEmpty(menuItem.Name))
                            {
                                listEntries.AddRange(ProcessParamMenu(menuItem, portNum, menuItem.Name));
                            }
                            else
                            {
                                listEntries.AddRange(ProcessParamMenu(menuItem, portNum));
                            }
                            break;
                        }
                    }
                }
            }

            return listEntries;
        }

        /// <summary>
        /// Appends one row per record reference. The ID is tried in order as a user variable, a
        /// standard variable with single values, the direct-parameter overlay, and finally a
        /// standard-definition variable.
        /// </summary>
        private void ProcessRecsInMenu(MenuItem execMnuItem, string colName, List<ParamDisplayRow> listEntries, int portNum)
        {
            foreach (var recRefMnu in execMnuItem.RecordRefs)
            {
                UserVar theRefdVar = FindUserVar(recRefMnu.ID, portNum);
                if (theRefdVar != null)
                {
                    // User variables are read from the device on every call, unlike condition
                    // variables.
                    theRefdVar.CurVal = ReadRegData(theRefdVar.Index, 0, portNum);

                    // Decodes the raw bytes into a map from subindex to display text.
                    Dictionary<int, string> subIdxAndVals = GetUserVarSubIdxVals(theRefdVar.CurVal,
                        theRefdVar.bitLength, theRefdVar.DataTypeRef, theRefdVar.DType, portNum);

                    ParamDisplayRow newEntry = new ParamDisplayRow();
                    // "Record Items" is the column name when the menu has no name.
                    newEntry.ColName = !string.IsNullOrEmpty(colName) ? colName : "Record Items";
                    newEntry.ExecutableCommand = theRefdVar.Name;

                    // An attached DType wins over a DataTypeRef.
                    if (theRefdVar.DType != null)
                    {
                        foreach (RecordItem recItem in theRefdVar.DType.RecordItems)
                        {
                            if (recItem.SubIndex == recRefMnu.Subindex)
                            {
                                newEntry.ExecutableCommand = newEntry.ExecutableCommand + '.' + recItem.Name;
                                // A subindex missing from the decode result, or an empty
                                // result, shows "Err".
                                newEntry.Value = subIdxAndVals.ContainsKey(recItem.SubIndex) ? subIdxAndVals[recItem.SubIndex] : "Err";
                                newEntry.VarName = recRefMnu.ID;
                                newEntry.Unit = GetUnitAbbr(recRefMnu.UnitCode.ToString());
                                // An empty gradient means factor 1. The decoded value is then
                                // scaled, e.g. "250" with gradient "0.1" gives "25".
                                newEntry.Gradient = recRefMnu.Gradient == string.Empty ? "1" : recRefMnu.Gradient;
                                newEntry.Value = GetConvertedValue(newEntry.Value, newEntry.Gradient);

                                newEntry.VarIndex = theRefdVar.Index;
                                newEntry.VarSubindex = recItem.SubIndex;

                                if (recRefMnu.HasButton)
                                {
                                    // Button rows carry the reference's ValueRef as the payload to
                                    // write.
                                    newEntry.EditType = recRefMnu.IsCustom ? "customButtonEditor" : "buttonEditor";
                                    newEntry.Payload = recRefMnu.ValueRef;
                                }
                                // Value lists and ranges come from the IODD type if found,
                                // otherwise from the inline simple type; with neither, none are
                                // set.
                                IODD_DataType dataTypeForRecItem = FindIODDDataType(recItem.DataTypeRef, portNum);
                                if (dataTypeForRecItem != null)
                                {
                                    FillSingleValsAndRanges(newEntry, dataTypeForRecItem);
                                }
                                else if (recItem.SimpleType != null)
                                {
                                    FillSingleValsAndRanges(newEntry, null, recItem.SimpleType);
                                }
                                break;
                            }
                        }
                    }
                    else if (theRefdVar.DataTypeRef != null)
                    {
                        IODD_DataType theRec = null;
                        //Try to find ODD_DataType by dataTypeRef
                        theRec = FindIODDDataType(theRefdVar.DataTypeRef, portNum);

                        if (theRec != null)
                        {
                            foreach (RecordItem recItem in theRec.RecordItems)
                            {
                                if (recItem.SubIndex == recRefMnu.Subindex)
                                {
                                    newEntry.ExecutableCommand = newEntry.ExecutableCommand + '.' + recItem.Name;
                                    newEntry.Value = subIdxAndVals.ContainsKey(recItem.SubIndex) ? subIdxAndVals[recItem.SubIndex] : "Err";
                                    newEntry.VarName = recRefMnu.ID;
                                    newEntry.Unit = GetUnitAbbr(recRefMnu.UnitCode.ToString());
                                    newEntry.Gradient = recRefMnu.Gradient == string.Empty ? "1" : recRefMnu.Gradient;
                                    newEntry.Value = GetConvertedValue(newEntry.Value, newEntry.Gradient);

                                    newEntry.VarIndex = theRefdVar.Index;
                                    newEntry.VarSubindex = recItem.SubIndex;

                                    if (recRefMnu.HasButton)
                                    {
                                        newEntry.EditType = recRefMnu.IsCustom ? "customButtonEditor" : "buttonEditor";
                                        newEntry.Payload = recRefMnu.ValueRef;
                                    }
                                    IODD_DataType dataTypeForRecItem = FindIODDDataType(recItem.DataTypeRef, portNum);
                                    if (dataTypeForRecItem != null)
                                    {
                                        FillSingleValsAndRanges(newEntry, dataTypeForRecItem);
                                    }
                                    else if (recItem.SimpleType != null)
                                    {
                                        FillSingleValsAndRanges(newEntry, null, recItem.SimpleType);
                                    }
                                    break;
                                }
                            }
                        }
                    }

                    // The row is added even when no record item matched the subindex, carrying
                    // only column name, command and access.
                    newEntry.RW = theRefdVar.ReadWrite;
                    listEntries.Add(newEntry);
                }
                else
                {
                    //Not a user variable
                    bool itemFound = false;
                    // Not a user variable: tries a standard variable whose single value equals the
                    // reference's ValueRef.
                    StdVar theStdVar = FindStdVar(recRefMnu.ID, portNum);
                    if (theStdVar != null)
                    {
                        //Wait - an editable one
                        ParamDisplayRow stdRow = new ParamDisplayRow();
                        stdRow.ColName = !string.IsNullOrEmpty(colName) ? colName : "Record Items";
                        stdRow.ExecutableCommand = theStdVar.ID;
                        foreach (SingleValue sv in theStdVar.SingleValues)
                        {
                            if (sv.Val.Equals(recRefMnu.ValueRef))
                            {
                                stdRow.ExecutableCommand = stdRow.ExecutableCommand + '.' + sv.Name;
                                stdRow.Payload = recRefMnu.ValueRef; //Value to write
                                itemFound = true;
                                break;
                            }
                        }

                        if (itemFound)
                        {
                            // Such rows are command rows and are always marked write-only.
                            stdRow.RW = "wo";
                            stdRow.VarName = recRefMnu.ID;
                            if (recRefMnu.HasButton)
                            {
                                stdRow.EditType = recRefMnu.IsCustom ? "customButtonEditor" : "buttonEditor";
                                stdRow.Payload = recRefMnu.ValueRef;
                            }
                            listEntries.Add(stdRow);
                        }
                        else
                        {
                            // With no matching single value, nothing is added and the overlay is
                            // tried next.
                            stdRow = null;
                        }
                    }

                    if (!itemFound)
                    {
                        if (TheModel.IOLDevInfos[portNum].IoddData.Variables.Overlay != null
                            && TheModel.IOLDevInfos[portNum].IoddData.Variables.Overlay.ID.Equals(recRefMnu.ID))
                        {
                            //Wait - it's the direct params overlay
                            TheModel.IOLDevInfos[portNum].DevData.DirectParams2RawBytes = ReadDirectParam2Bytes(portNum);

                            Dictionary<int, string> subIdxAndVals = GetUserVarSubIdxVals(TheModel.IOLDevInfos[portNum].DevData.DirectParams2RawBytes,
                                    TheModel.IOLDevInfos[portNum].IoddData.Variables.Overlay.DType.BitLen,
                                    TheModel.IOLDevInfos[portNum].IoddData.Variables.Overlay.DataTypeRef,
                                    TheModel.IOLDevInfos[portNum].IoddData.Variables.Overlay.DType, portNum);

                            foreach (RecordItem recItem in TheModel.IOLDevInfos[portNum].IoddData.Variables.Overlay.DType.RecordItems)
                            {
                                if (recRefMnu.Subindex == recItem.SubIndex)
                                {
                                    ParamDisplayRow newSimpleParam = new ParamDisplayRow();

                                    newSimpleParam.ExecutableCommand = TheModel.IOLDevInfos[portNum].IoddData.Variables.Overlay.ID
                                            + '.' + recItem.Name;
                                    newSimpleParam.ColName = !string.IsNullOrEmpty(colName) ? colName : "Record Items";
                                    // Access comes from the record item, lowercased, and falls
                                    // back to the overlay's own access when empty.
                                    newSimpleParam.RW = string.IsNullOrEmpty(recItem.ReadWrite) ?
                                        TheModel.IOLDevInfos[portNum].IoddData.Variables.Overlay.ReadWrite : recItem.ReadWrite.ToLower();
                                    newSimpleParam.Value = subIdxAndVals.ContainsKey(recItem.SubIndex) ? subIdxAndVals[recItem.SubIndex] : "Err";
                                    newSimpleParam.VarName = recRefMnu.ID;
                                    // Overlay rows always get VarIndex 1. They also get no unit or
                                    // gradient, so values are shown unscaled.
                                    newSimpleParam.VarIndex = 1;
                                    newSimpleParam.VarSubindex = recItem.SubIndex;


                                    if (recRefMnu.HasButton)
                                    {
                                        newSimpleParam.EditType = recRefMnu.IsCustom ? "customButtonEditor" : "buttonEditor";
                                        newSimpleParam.Payload = recRefMnu.ValueRef;
                                    }

                                    IODD_DataType dtpForRecItem = FindIODDDataType(recItem.DataTypeRef, portNum);
                                    // Read-only rows get the name of their single value; writable
                                    // rows get value lists and ranges.
                                    if (newSimpleParam.RW.Contains("ro"))
                                    {
                                        FindSingleValueName(newSimpleParam, dtpForRecItem, recItem.SimpleType);
                                    }
                                    else if (dtpForRecItem != null)
                                    {
                                        FillSingleValsAndRanges(newSimpleParam, dtpForRecItem);
                                    }
                                    else if (recItem.SimpleType != null)
                                    {
                                        FillSingleValsAndRanges(newSimpleParam, null, recItem.SimpleType);
                                    }
                                    listEntries.Add(newSimpleParam);
                                    itemFound = true;
                                    break;
                                }
                            }
                        }

                        if (!itemFound)
                        {
                            // Last fallback: a standard-definition variable, read from the device.
                            // Its value lists come from standard definitions only.
                            theRefdVar = FindStdDefVar(recRefMnu.ID);
                            if (theRefdVar != null)
                            {
                                theRefdVar.CurVal = ReadRegData(theRefdVar.Index, 0, portNum);
                                Dictionary<int, string> subIndexAndVal = GetUserVarSubIdxVals(theRefdVar.CurVal, theRefdVar.bitLength, theRefdVar.DataTypeRef, theRefdVar.DType, portNum);

                                if (theRefdVar.DType != null)
                                {
                                    ParamDisplayRow newEntry = new ParamDisplayRow();
                                    foreach (RecordItem recItem in theRefdVar.DType.RecordItems)
                                    {
                                        if (recRefMnu.Subindex == recItem.SubIndex)
                                        {
                                            newEntry.ExecutableCommand = theRefdVar.Name + '.' + recItem.Name;
                                            newEntry.ColName = !string.IsNullOrEmpty(colName) ? colName : "Record Items";
                                            newEntry.RW = theRefdVar.ReadWrite;
                                            newEntry.Value = subIndexAndVal.ContainsKey(recItem.SubIndex) ? subIndexAndVal[recItem.SubIndex] : "Err";
                                            newEntry.VarName = recRefMnu.ID;
                                            newEntry.Unit = GetUnitAbbr(recRefMnu.UnitCode.ToString());
                                            newEntry.Gradient = recRefMnu.Gradient == string.Empty ? "1" : recRefMnu.Gradient;
                                            newEntry.Value = GetConvertedValue(newEntry.Value, newEntry.Gradient);

                                            newEntry.VarIndex = theRefdVar.Index;
                                            newEntry.VarSubindex = recItem.SubIndex;

                                            if (recRefMnu.HasButton)
                                            {
                                                newEntry.EditType = recRefMnu.IsCustom ? "customButtonEditor" : "buttonEditor";
                                                newEntry.Payload = recRefMnu.ValueRef;
                                            }
                                            itemFound = true;
                                            IODD_DataType dataTypeForRecItem = FindStdDefDataType(recItem.DataTypeRef);
                                            if (dataTypeForRecItem != null)
                                            {
                                                FillSingleValsAndRanges(newEntry, dataTypeForRecItem);
                                            }
                                            break;
                                        }
                                    }
                                    // Added even when no subindex matched, in which case only the
                                    // default fields are set.
                                    listEntries.Add(newEntry);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Multiplies the value by the gradient, e.g. "250" with "0.1" gives "25". "Err" and empty
        /// text pass through unchanged. If parsing fails, a report is sent and the input is
        /// returned unchanged.
        /// </summary>
        private string GetConvertedValue(string value, string gradient)
        {
            string convertedValue = value;
            try
            {
                if (value != "Err" && convertedValue != String.Empty)
                {
                    convertedValue = (float.Parse(value) * float.Parse(gradient)).ToString();
                }
            }
            catch
            {
                var eventTags = new Dictionary<string, string>();

                eventTags.Add("Username", Environment.UserName);
                eventTags.Add("Master Device", ProductName);
                eventTags.Add("Device ID", DeviceID);

                var message = String.Format("Bad conversion! Function GetConvertedValue() - Line Number: {0}. Value: {1}, Gradient: {2}", LineNumber().ToString(), value, gradient);
                Utils.SendSentryMessage(eventTags, "Prod " + message);

                convertedValue = value;
            }

            return convertedValue;
        }

        /// <summary>
        /// Reverses GetConvertedValue by dividing by the gradient and rounding to a whole number,
        /// e.g. "2.5" with "0.1" gives "25". Math.Round rounds halves to even, so 2.5 with gradient
        /// 1 gives "2". On failure the input comes back unchanged.
        /// </summary>
        private string ConvertValueBack(string convertedValue, string gradient)
        {
            try
            {
                if (convertedValue == "Err" || convertedValue == String.Empty || gradient == String.Empty)
                {
                    return convertedValue;
                }
                else
                {
                    return Math.Round((Double)(float.Parse(convertedValue) / float.Parse(gradient)), 0).ToString();
                }
            }
            catch
            {
                var eventTags = new Dictionary<string, string>();

                eventTags.Add("Username", Environment.UserName);
                eventTags.Add("Master Device", ProductName);
                eventTags.Add("Device ID", DeviceID);

                var message = String.Format("Bad conversion back! Function ConvertValueBack() - Line Number: {0}. Converted Value: {1}, Gradient: {2}", LineNumber().ToString(), convertedValue, gradient);
                Utils.SendSentryMessage(eventTags, "Prod " + message);

                return convertedValue;
            }
        }
        /// <summary>
        /// Empty unit codes yield an empty abbreviation without a lookup.
        /// </summary>
        private string GetUnitAbbr(string unitCode)
        {
            if (unitCode != "")
            {
                return FindStdDefUnit(unitCode);
            }

            return "";
        }
        #endregion
    }
}
