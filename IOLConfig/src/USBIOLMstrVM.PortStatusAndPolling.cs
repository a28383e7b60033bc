/*
 * Detects IO-Link devices on the master's ports through Modbus holding registers, reads each found
 * port's status, identification and direct parameters, and then polls process data on a timer.
 * CheckForIOLDev drives it: CheckPortForDevice probes each port, SaveProcData and GetPortStatus
 * fill the shared TheModel.IOLDevInfos entries, and StartPolling hands over to
 * PollingTimerCallback. Each port uses a register block starting at (port index + 1) * 1000.
 * Cycle-time helpers convert between a one-byte cycle-time code and millisecond text, and the IODD
 * helpers map a device ID to an IODD file name through a cached comma-separated map file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using DevExpress.Mvvm;

namespace IOLConfig
{
    public partial class USBIOLMstrVM : ViewModelBase
    {
        /// <summary>
        /// Probes every port, and only if at least one answers does it fill per-port data and start
        /// polling. The order of the later calls matters. ClearExistingProcessDataINOUT must run
        /// first because SaveProcData and GetPortStatus append to the byte lists. SaveProcData must
        /// run before GetPortStatus, which formats the ProcDataINBytes it saved. StartPolling comes
        /// last so the timer callback sees filled data. An exception thrown before StartPolling is
        /// reported to Sentry, and polling is then not started.
        /// </summary>
        private void CheckForIOLDev()
        {
            //starting on port 1, check port for IOL device (0_1) (1_1) (2_1) ...
            List<byte> parsedMsgData = new List<byte>();
            // Stays false when no port answers, which skips tab setup, the port reads and polling
            // entirely.
            bool foundOnePort = false;
            System.Diagnostics.Stopwatch timer1 = new System.Diagnostics.Stopwatch();
            timer1.Start();

            try
            {
                // Port indexes are zero-based while the Modbus blocks are one-based: port 0 is
                // probed at address 1000 and port 3 at 4000.
                for (byte port = 0; port < NumPortsSupported; port++)
                {
                    // When it returns true, CheckPortForDevice has left its last 17-register
                    // status read in parsedMsgData through the ref argument.
                    if (CheckPortForDevice((port + 1) * 1000, ref parsedMsgData))
                    {
                        //found device on port
                        foundOnePort = true;
                        ActivePorts.Add(port);

                        // This raw read later supplies byte 4 (the input bits) and bytes 5 to 36
                        // (process data IN) to SaveProcData.
                        TheModel.IOLDevInfos[port].DevData.RawPDIBytes = parsedMsgData;
                        // A fresh list keeps the list just stored for this port apart from the
                        // variable that is reused for the next port.
                        parsedMsgData = new List<byte>();
                        var testMsg = string.Format("Found IOLink device on port {0}", port);
                        MainViewModel._notes.AddLine(testMsg);
                    }
                }

                // The elapsed time covers all port probes, including the 50 ms sleeps between
                // retries inside CheckPortForDevice.
                long time1 = timer1.ElapsedMilliseconds;
                var logMsg = string.Format("Time for checking ports: {0}", time1);
                var timerMsg1 = string.Format("Time for checking ports: {0}", time1);
                MainViewModel._notes.AddLine(timerMsg1);

                //we've checked all ports, if foundOnePort is true then we should have some ports to work with
                if(foundOnePort)
                {
                    //make first active port the default tab
                    _curPort = ActivePorts[0];

                    //set tab page visibility for active ports
                    var visibleTabs = Enumerable.Repeat(false, MAX_NUM_PORTS_SUPPORTED).ToList();
                    // visibleTabs is indexed by port number, so each active port's tab is shown
                    // and every other entry stays false.
                    for (int i = 0; i < ActivePorts.Count; i++)
                    {
                        visibleTabs[ActivePorts[i]] = true;
                        // Marks the port's entry as holding a found device.
                        TheModel.IOLDevInfos[ActivePorts[i]].IsValid = true;
                    }
                    TabsVisible = visibleTabs;

                    //clear existing process data lists
                    ClearExistingProcessDataINOUT();

                    //save off active ports PDI data found
                    SaveProcData(ActivePorts);

                    // GetPortStatus catches its own errors, so one failing port does not stop the
                    // others from being read.
                    foreach (var activePort in ActivePorts)
                    {
                        GetPortStatus(activePort);
                    }

                    logMsg = "Prod  Updating View for changes CheckForIOLDevice";
                    Utils.SendSentryMessage(new Dictionary<string, string>
                    {
                        { "Username", Environment.UserName },
                        { "Device", "Prod  Device" },
                    }, logMsg);

                    // The bound properties are notified only after every active port has been
                    // read, so the view reloads complete data for the current tab.
                    base.RaisePropertiesChanged("ProcessDataIN");
                    base.RaisePropertiesChanged("DirectParams1Str");
                    base.RaisePropertiesChanged("DeviceID");
                    base.RaisePropertiesChanged("VendorID");
                    base.RaisePropertiesChanged("RevisionID");
                    base.RaisePropertiesChanged("ProcDataInLen");
                    base.RaisePropertiesChanged("ProcDataOutLen");
                    base.RaisePropertiesChanged("MSeqCap");
                    base.RaisePropertiesChanged("IOLProdNames");
                    base.RaisePropertiesChanged("MinCycleTimeTxt");
                    base.RaisePropertiesChanged("MasterCycleTimeTxt");
                    base.RaisePropertiesChanged("ProcDataOUTBytes");
                    base.RaisePropertiesChanged("ProcDataINBytes");
                    base.RaisePropertiesChanged("ProcessDataOut");
                    base.RaisePropertiesChanged("CurPortState");

                    //start polling
                    StartPolling();
                }
            }
            catch(Exception ex)
            {
                var msg = string.Format("{0} Error Checking for IOL devices: {1}", "Prod ", ex.Message);
                Utils.SendSentryMessage(new Dictionary<string, string>
                {
                    { "Username", Environment.UserName },
                    { "Device", "Prod  Device" },
                }, msg);
            }
        }

        /// <summary>
        /// Reads one port's full description in stages, and each stage runs only if the previous
        /// reply was non-empty. The stages are the status registers, the identification strings,
        /// direct parameter page 1 through an ISDU request, direct parameter page 2, and the
        /// process data OUT registers. It then either loads a matching IODD file or queues the
        /// device for the IODD finder. An empty reply or a failed request ends the sequence with
        /// later fields left unchanged. Exceptions are caught and sent to Sentry.
        /// </summary>
        private void GetPortStatus(byte portNum)
        {
            // Holds the parameter byte count reported by the completed ISDU result. It sizes the
            // follow-up read and the copy loop.
            byte dataLen = 0;
            bool responseComplete = false;
            bool isErrorResponse = false;
            // The status read is 17 * 4 + 7 = 75 registers, which is 150 data bytes after the
            // 3-byte reply header. The vendor text field, which ends at reply byte 152, therefore
            // fits exactly. For port 0 the read starts at 1500.
            try
            {
                //Getting Device Status regs (7500 - 7593)
                var iolData = _iolDevice.ReadModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, ((portNum + 1) * 1000 + 500), 17 * 4 + 7, Transport);
                if (iolData.Count > 0)
                {
                    // Byte 6 holds the validity flags: bit 0 for process data IN and bit 1 for
                    // process data OUT. Byte 4 is cast straight to PortState.
                    TheModel.IOLDevInfos[portNum].PDIValid = (iolData[6] & 0x01) != 0;
                    TheModel.IOLDevInfos[portNum].PDOValid = (iolData[6] & 0x02) != 0;
                    TheModel.IOLDevInfos[portNum].CurPortState = (PortState)iolData[4];

                    // Register values arrive high byte first. Swapping them into temp lets
                    // BitConverter on a little-endian machine read byte 11 as the high byte, so
                    // 0x01 then 0x2C gives 300.
                    byte[] temp = new byte[2];
                    temp[0] = iolData[12];
                    temp[1] = iolData[11];
                    TheModel.IOLDevInfos[portNum].DevData.MasterCycleTime = BitConverter.ToInt16(temp, 0);

                    temp[0] = iolData[14];
                    temp[1] = iolData[13];
                    TheModel.IOLDevInfos[portNum].DevData.ProcDataINSize = BitConverter.ToUInt16(temp, 0);

                    temp[0] = iolData[16];
                    temp[1] = iolData[15];
                    TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTSize = BitConverter.ToUInt16(temp, 0);

                    temp[0] = iolData[24];
                    temp[1] = iolData[23];
                    TheModel.IOLDevInfos[portNum].DevData.MinCycleTime = BitConverter.ToInt16(temp, 0);

                    var strBuilder = new System.Text.StringBuilder();
                    // Formats only the first ProcDataINSize of the 32 bytes saved by SaveProcData,
                    // each as two hex digits and a space. For example, three bytes 0A 00 FF give
                    // "0A 00 FF ".
                    for (int i = 0; i < TheModel.IOLDevInfos[portNum].DevData.ProcDataINSize; i++)
                    {
                        strBuilder.AppendFormat("{0:X2} ", TheModel.IOLDevInfos[portNum].DevData.ProcDataINBytes[i]);
                    }
                    // The bytes are still shown when bit 0 of the flags is clear; the text is only
                    // tagged as invalid.
                    if(!TheModel.IOLDevInfos[portNum].PDIValid)
                    {
                        strBuilder.Append(" invalid");
                    }
                    TheModel.IOLDevInfos[portNum].DevData.ProcessDataIN = strBuilder.ToString();

                    //get vendor strings
                    TheModel.IOLDevInfos[portNum].DevData.VendorName = System.Text.Encoding.ASCII.GetString(iolData.ToArray(), 25, 64);
                    // The vendor strings are fixed 64-byte ASCII fields at reply bytes 25 and 89.
                    // Any '\0' padding stays in the resulting string, which is why ProductID is
                    // trimmed of '\0' before it is used as a name.
                    TheModel.IOLDevInfos[portNum].DevData.VendorText = System.Text.Encoding.ASCII.GetString(iolData.ToArray(), 89, 64);

                    //Getting Identification regs
                    iolData = _iolDevice.ReadModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, ((portNum + 1) * 1000 + 575), 30 * 3 + 6, Transport);
                    // The identification read is 30 * 3 + 6 = 96 registers, giving 192 data bytes
                    // after the header. That covers the three 64-byte fields at bytes 3, 67 and
                    // 131, the last ending at byte 194.
                    if (iolData.Count > 0)
                    {
                        TheModel.IOLDevInfos[portNum].DevData.ProductName = System.Text.Encoding.ASCII.GetString(iolData.ToArray(), 3, 64);
                        TheModel.IOLDevInfos[portNum].DevData.ProductID = System.Text.Encoding.ASCII.GetString(iolData.ToArray(), 67, 64);
                        TheModel.IOLDevInfos[portNum].DevData.ProductText = System.Text.Encoding.ASCII.GetString(iolData.ToArray(), 131, 64);

                        string testMsg = string.Format("Read port {0} and found {1}", portNum, TheModel.IOLDevInfos[portNum].DevData.ProductName);
                        MainViewModel._notes.AddLine(testMsg);

                        //get direct params so we can find iodd file match
                        bool isSuccessResponse = SendISDURequest(TheModel.ConnectionSettings.SlaveID, ((portNum + 1) * 1000) + 300, 3 /* uiIndex */, new List<byte>{ 0 /* uiSubIndex */, 1 /* disableSerialization */,
                                                                                                                        0 /* downloadLength */, 0 /* downloadData[0] */, 0 /* downloadData[1] */, 0 }).Contains("Success");
                        // The request lands in the port's block at +300 for index 3, sub-index 0.
                        // Only "Success" in the returned messages is checked; the result itself is
                        // then polled for below.
                        if (isSuccessResponse)
                        {
                            // Both flags are reset because they are declared for the whole method.
                            responseComplete = false;
                            isErrorResponse = false;
                            // Polls the result code at offset 100 until it is 2 (complete) or 3
                            // (error), for at most 5000 ms; then the direct parameters are not read.
                            DateTime pollDeadline = DateTime.Now.AddMilliseconds(5000);
                            // Any result code other than 2 or 3, or an empty reply, causes an
                            // immediate re-read with no delay until the deadline passes.
                            while (!responseComplete && !isErrorResponse && DateTime.Now < pollDeadline)
                            {
                                //make sure we get a full or partial success response
                                iolData = _iolDevice.ReadModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, (((portNum + 1) * 1000) + 100) /* portStartIndex */,
                                                                5 /* wordsToRead */, Transport);
                                if (iolData.Count > 0)
                                {
                                    // The read is 5 words, which is 10 data bytes plus the 3-byte
                                    // header. So the result code at byte 6 and the length at byte
                                    // 12 both lie inside the reply, byte 12 being its last byte.
                                    byte resultCode = iolData[6];
                                    if (resultCode == 2)
                                    {
                                        responseComplete = true;
                                        dataLen = iolData[12]; // readDirectParam1 (0x100 + 14)
                                    }
                                    else if (resultCode == 3)
                                    {
                                        responseComplete = false;
                                        isErrorResponse = true;
                                        dataLen = 0;
                                    }
                                }
                            }
                            // A timeout leaves responseComplete false. Nothing further is read for
                            // this port, including the IODD lookup and the process data OUT.
                            if (responseComplete && !isErrorResponse)
                            {
                                //read the result
                                iolData = _iolDevice.ReadModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, ((portNum + 1) * 1000) + 105,
                                                                                        (byte)Math.Ceiling(dataLen / 2.0d) /* roundUp(dataLen/2) words*/, Transport);
                                // The read asks for ceil(dataLen / 2) words so that an odd count
                                // still fits. For example, a dataLen of 15 or 16 both read 8
                                // words.
                                if (iolData.Count > 0)
                                {
                                    strBuilder = new System.Text.StringBuilder();

                                    //top three bytes are modbus data length, I/O-Link param error, I/O-Link driver error
                                    TheModel.IOLDevInfos[portNum].DevData.DirectParams1RawBytes.Clear();
                                    // Parameter byte i sits at reply byte i + 3, just past the
                                    // three header bytes described above.
                                    for (int i = 0; i < dataLen; i++)
                                    {
                                        byte readDirectParam_byte = iolData[i + 3];
                                        TheModel.IOLDevInfos[portNum].DevData.DirectParams1RawBytes.Add(readDirectParam_byte);
                                        //update dispaly debug tab
                                        strBuilder.AppendFormat("{0:X2} ", readDirectParam_byte);
                                    }

                                    //update gui with what we found
                                    TheModel.IOLDevInfos[portNum].DevData.DirectParams1 = strBuilder.ToString();
                                    // The fixed indexes below are reply bytes, so parameter byte n
                                    // is iolData[n + 3]. DevID joins bytes 12 to 14 as a 24-bit
                                    // number, for example 0x00, 0x01, 0x02 giving "258". VendorID
                                    // joins bytes 10 and 11. Both are stored as decimal strings.
                                    TheModel.IOLDevInfos[portNum].DevData.DevID = ((iolData[12] * 256 * 256) + (iolData[13] * 256) + iolData[14]).ToString();
                                    TheModel.IOLDevInfos[portNum].DevData.VendorID = ((iolData[10] * 256) + iolData[11]).ToString();
                                    TheModel.IOLDevInfos[portNum].DevData.DPRevisionID = string.Format("0x{0:X2}", iolData[7]);
                                    string iddMapLine = "";
                                    // The decimal DevID text is the key searched in the map file,
                                    // so it must match the map's first column character for
                                    // character. An empty result means no match.
                                    iddMapLine = CheckForIODDFileName(TheModel.IOLDevInfos[portNum].DevData.DevID);
                                    TheModel.IOLDevInfos[portNum].DevData.DPProcDataINLen = string.Format("0x{0:X2}", iolData[8]);
                                    TheModel.IOLDevInfos[portNum].DevData.DPProcDataOUTLen = string.Format("0x{0:X2}", iolData[9]);
                                    TheModel.IOLDevInfos[portNum].DevData.DPMSeqCap = string.Format("0x{0:X2}", iolData[6]);
                                    // ISDU support is taken from bit 0 of reply byte 6, the same
                                    // byte shown as DPMSeqCap.
                                    TheModel.IOLDevInfos[portNum].DevData.SupportsISDU = true;
                                    // When that bit is clear, ProductName becomes "Unknown" before
                                    // the found-device event below is raised, so the event carries
                                    // "Unknown".
                                    if ((iolData[6] & 0x01) == 0)
                                    {
                                        TheModel.IOLDevInfos[portNum].DevData.SupportsISDU = false;
                                        TheModel.IOLDevInfos[portNum].DevData.ProductName = "Unknown";
                                    }
                                    // The product-name list used by the view is filled from
                                    // ProductID, not ProductName.
                                    IOLProdNames[portNum] = TheModel.IOLDevInfos[portNum].DevData.ProductID;
                                    //gui value will get updated in main
                                    StringEventArgs stEvArgs = new StringEventArgs("");
                                    stEvArgs.Payload = TheModel.IOLDevInfos[portNum].DevData.ProductName;
                                    OnFoundIOLDevice(stEvArgs);

                                    TheModel.IOLDevInfos[portNum].DevData.DPMinCycleTime = string.Format("0x{0:X2}", iolData[5]);
                                    TheModel.IOLDevInfos[portNum].DevData.DPMasterCycleTime = string.Format("0x{0:X2}", (iolData[4]));

                                    // Page 2 is a separate request-and-poll round trip. On failure
                                    // it returns an empty list, which is stored as it is.
                                    TheModel.IOLDevInfos[portNum].DevData.DirectParams2RawBytes = ReadDirectParam2Bytes(portNum);

                                    // Getting Process DATA regsitsers
                                    iolData = _iolDevice.ReadModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, ((portNum + 1) * 1000 + 50), 8 * 2 + 1, Transport);
                                    // The process data read is 8 * 2 + 1 = 17 registers at +50.
                                    // This gives the control byte at index 4 and 32 process data
                                    // OUT bytes at indexes 5 to 36.
                                    if (iolData.Count > 0)
                                    {
                                        // Bits 1 and 2 of the control byte set the D1 and D2
                                        // output check boxes.
                                        UpdateTriggerOutputCheckboxState(iolData[4], portNum);
                                        //save off all the command bytes for processing and displaying the raw texts.
                                        int procDataByte;
                                        for (procDataByte = 0; procDataByte < 32; procDataByte++)
                                        {
                                            // Appends rather than replaces. It relies on
                                            // ClearExistingProcessDataINOUT having emptied the
                                            // list earlier in CheckForIOLDev.
                                            TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTBytes.Add(iolData[procDataByte + 5]);
                                        }

                                        //update output textbox
                                        strBuilder = new System.Text.StringBuilder();
                                        // Only ProcDataOUTSize bytes are shown, taken straight
                                        // from the reply rather than from the saved list.
                                        for (int i = 0; i < TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTSize; i++)
                                        {
                                            strBuilder.AppendFormat("{0:X2} ", iolData[i + 5]);
                                        }
                                        TheModel.IOLDevInfos[portNum].DevData.ProcessDataOut = strBuilder.ToString();

                                        // if a matching iodd filename was found, update the iodd map contents and load the file and access its contents
                                        if (!string.IsNullOrEmpty(iddMapLine))
                                        {
                                            // The map entry holds only a file name, which is
                                            // resolved against the IODD directory from the
                                            // resources.
                                            string ioddFilename = Path.Combine(Properties.Resources.IODDMapPath, iddMapLine);
                                            // The first returned message is the status. "Success"
                                            // means the file passed, and any later messages
                                            // describe what failed.
                                            var retMsgs = Utils.ValidateIODDFile(ioddFilename, TheModel);
                                            // The validation result is read from the model-wide
                                            // flag and copied to this port before another port's
                                            // check can overwrite it.
                                            TheModel.IOLDevInfos[portNum].IODDFile_Valid = TheModel.IODDFile_Valid;
                                            if (retMsgs[0].Equals("Success"))
                                            {
                                                //serialize the file for the next found file that uses it
                                                Utils.SerializeIODDFile(ioddFilename, TheModel);
                                                // The model-wide IODDFILE is copied to this port
                                                // right after serialization. ProcessIODDFile runs
                                                // only after that copy.
                                                TheModel.IOLDevInfos[portNum].IODDFILE = TheModel.IODDFILE;
                                                ProcessIODDFile(iddMapLine, Properties.Resources.IODDMapPath, portNum);
                                            }
                                            else
                                            {
                                                TheModel.IOLDevInfos[portNum].IODDFILE = null;
                                                // Starts at 1 because index 0 is the status message,
                                                // not an error detail.
                                                for (int i = 1; i < retMsgs.Count; i++)
                                                {
                                                    MainViewModel._notes.AddLine(retMsgs[i]);
                                                }
                                                MessageBox.Show(string.Format("The IODD file ({0}) is not valid.  See notifications window for specific errors.", ioddFilename));
                                            }

                                            base.RaisePropertiesChanged("ReadParameterButtonsEnable");
                                        }
                                        else
                                        {
                                            //no matching iodd file, save off information so user can download from services: /iodd_finder (ProductID, VendorID, DeviceNames)
                                            var filename = TheModel.IOLDevInfos[portNum].DevData.ProductID.Trim('\0');
                                            // The three finder lists grow together, one entry per
                                            // unmatched device, so the same index always describes
                                            // the same device. The device name is ProductID with
                                            // its '\0' padding removed.
                                            var venID = TheModel.IOLDevInfos[portNum].DevData.VendorID;
                                            TheModel.IODDFinder.DeviceNames.Add(filename);
                                            TheModel.IODDFinder.DeviceIDs.Add(TheModel.IOLDevInfos[portNum].DevData.DevID);
                                            TheModel.IODDFinder.VendorIDs.Add(venID);
                                            IODDFileNotLoaded = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                var msg = string.Format("{0} Error Getting Port Status: {1}", "Prod ", ex.Message);
                Utils.SendSentryMessage(new Dictionary<string, string>
                {
                    { "Username", Environment.UserName },
                    { "Device", "Prod  Device" },
                }, msg);
            }
        }

        /// <summary>
        /// For each active port, takes the raw status read that CheckForIOLDev stored in
        /// RawPDIBytes. Byte 4 feeds the D1 and D2 input flags, and bytes 5 to 36 are appended as
        /// the 32 process data IN bytes. That read was 17 registers, 34 bytes after the header, so
        /// index 36 is its last byte. The lists must already be empty, because this appends.
        /// </summary>
        private void SaveProcData(List<byte> activePorts)
        {
            for(int k = 0; k < activePorts.Count; k++)
            {
                //get input status
                UpdateInputStatus(TheModel.IOLDevInfos[activePorts[k]].DevData.RawPDIBytes[4], activePorts[k]);
                //get the Process_Data_IN bytes
                int procDataByte;
                for (procDataByte = 0; procDataByte < 32; procDataByte++)
                {
                    TheModel.IOLDevInfos[activePorts[k]].DevData.ProcDataINBytes.Add(TheModel.IOLDevInfos[activePorts[k]].DevData.RawPDIBytes[procDataByte + 5]);
                }
            }
        }

        /// <summary>
        /// Bit 4 gives D1 and bit 5 gives D2, each stored as 0 or 1. For example, 0x30 sets both
        /// and 0x10 sets only D1.
        /// </summary>
        private void UpdateInputStatus(byte theByte, int portNum)
        {
            D1InputStatus[portNum] = (theByte >> 4) & 1;
            D2InputStatus[portNum] = (theByte >> 5) & 1;
            base.RaisePropertiesChanged("D1InputStatus");
            base.RaisePropertiesChanged("D2InputStatus");
        }

        /// <summary>
        /// Bit 1 gives D1 and bit 2 gives D2 as booleans. For example, 0x06 sets both and 0x02 sets
        /// only D1. The whole arrays are re-notified.
        /// </summary>
        private void UpdateTriggerOutputCheckboxState(byte theByte, int portNum)
        {
            D1OutputState[portNum] = Convert.ToBoolean((theByte >> 1) & 1);
            D2OutputState[portNum] = Convert.ToBoolean((theByte >> 2) & 1);
            base.RaisePropertiesChanged("D1OutputState");
            base.RaisePropertiesChanged("D2OutputState");
        }

        /// <summary>
        /// Returns true only for the two exact, case-sensitive mode strings. A null mode throws on
        /// the Equals call.
        /// </summary>
        private bool IsPortModeIOLConv(string mode)
        {
            if (mode.Equals("IOL Manual") || mode.Equals("IOL AUTOSTART"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decodes a cycle-time byte. Bits 0 to 5 are a multiplier, and bits 6 and 7 a time code
        /// that picks the base and step; the result is rounded to one decimal and returned as text.
        /// For example, 0x4A (74) has multiplier 10 and time code 1, giving 6.4 + 10 * 0.4 =
        /// "10.4". Zero, and any value with time code 3, give "0". Bits above bit 7 are ignored.
        /// </summary>
        private string ConvertCycleTimeToMs(int cycleTime)
        {
            double cycleTimeMs = 0;

            if (cycleTime != 0)
            {
                //Get the Multiplier bits (0 - 5)
                var multBits = cycleTime & 0x3f;
                //Get the Time Code bits (6-7)
                var timebits = (cycleTime >> 6) & 0x03;

                double baseTime; //represnts Tc
                double tMultiplier; //represents Ms multiplier
                switch (timebits)
                {
                    case 0: // from 0.1 to 6.3 ms
                        baseTime = 0;
                        tMultiplier = 0.1;
                        break;
                    case 1: // from 6.4 to 31.6 ms
                        baseTime = 6.4;
                        tMultiplier = 0.4;
                        break;
                    case 2: // from 32 to 132.8 ms
                        baseTime = 32;
                        tMultiplier = 1.6;
                        break;
                    default:
                        baseTime = 0;
                        tMultiplier = 0;
                        break;
                }

                // Rounding to one decimal removes floating error from the step products, such as 3
                // * 0.1 not landing exactly on 0.3.
                cycleTimeMs = Math.Round(baseTime + (multBits * tMultiplier), 1);
            }
            return cycleTimeMs.ToString();
        }

        /// <summary>
        /// Inverse of ConvertCycleTimeToMs. It picks the time code by range, computes round((ms -
        /// base) / step) and packs it as code &lt;&lt; 6 | multiplier. For example, "10.4" gives
        /// code 1 and (10.4 - 6.4) / 0.4 = 10, so 0x40 | 10 = 74. "0" returns 0. Values in the gaps
        /// above 6.3 and below 6.4, above 31.6 and below 32, or above MAX_CYCLE_TIME also return 0.
        /// Text that is not a number makes Double.Parse throw.
        /// </summary>
        private int ConvertCycleTimeBack(string msValue)
        {
            //i.e. MasterCycleTime value given to us is in MilliSeconds at this point
            int cycleTimeVal = 0;
            if (msValue != "0")
            {
                double Tms = Double.Parse(msValue);

                int Time_Code = 0;
                double Tc;              //Base Time
                double Ms = 0.1;        //Time Multiplier
                //valid values based on cycle time Time_Code bits
                //Time_Code == 0 => 0.1 - 6.3ms
                if (Tms <= 6.3)
                {
                    Time_Code = 0;
                    Tc = 0;
                    Ms = 0.1;
                }
                //Time_Code == 1 => 6.4ms - 31.6ms
                else if (Tms >= 6.4 && Tms <= 31.6)
                {
                    Time_Code = 1;
                    Tc = 6.4;
                    Ms = 0.4;
                }
                //Time_Code == 2 => 32ms - 132.8ms
                else if (Tms >= 32.0 && Tms <= MAX_CYCLE_TIME)
                {
                    Time_Code = 2;
                    Tc = 32.0;
                    Ms = 1.6;
                }
                else
                {
                    //Time_Code == 3 => RESERVED
                    return 0;
                }
                byte portCycleTimeVal;
                // The time code goes into bits 6 and 7, so codes 0, 1 and 2 give 0x00, 0x40 and
                // 0x80.
                byte userCycleTimeVal = (byte)((Time_Code & 0x03) << 6);
                var multVal = (int)Math.Round((((double)Tms - Tc) / Ms), 0);
                // Masking keeps the multiplier in the low six bits so it cannot spill into the
                // time code bits. For example, 64 would become 0.
                multVal &= 0x3f;
                portCycleTimeVal = (byte)(userCycleTimeVal | multVal);
                cycleTimeVal = portCycleTimeVal;
            }
            return cycleTimeVal;
        }

        /// <summary>
        /// Checks one port's displayed millisecond text. If the value cannot be encoded exactly, it
        /// snaps it down to the nearest encodable value, or to 0, in PortCycleTimesDispMs and tells
        /// the user. For example, "10.5" gives (10.5 - 6.4) / 0.4, about 10.25, which is not whole;
        /// it is floored to 10 and shown as 10.4. "31.8" falls in the middle band: 63.5 floors to
        /// 63, giving 31.6. Values above 0 and below 0.4, and values above MAX_CYCLE_TIME, become
        /// 0.
        /// </summary>
        private void ValidateCycleTime(int port)
        {
            var testValue = PortCycleTimesDispMs[port];
            if (testValue != "0")
            {
                var Tms = Double.Parse(testValue);
                double Tc; //Base Time
                double Ms; //Multiplier
                bool roundItUp = false;
                bool parseRequired = false;
                //valid values based on cycle time Time_Code bits
                //Time_Code == 0 => 0.1 - 6.3ms
                if (Tms <= 6.3)
                {
                    // Flags values above 0 and below 0.4 so they are replaced by 0, even when they
                    // divide evenly by 0.1.
                    if (0 < Tms && Tms < 0.4)
                    {
                        parseRequired = true;
                    }
                    Tc = 0;
                    Ms = 0.1;
                }
                //Time_Code == 1 => 6.4ms - 31.6ms
                else if (6.3 < Tms && Tms < 32.0)
                {
                    Tc = 6.4;
                    Ms = 0.4;
                }
                //Time_Code == 2 => 32ms - 132.8ms
                else if (Tms >= 32.0 && Tms <= MAX_CYCLE_TIME)
                {
                    Tc = 32.0;
                    Ms = 1.6;
                }
                else
                {
                    //Time_Code == 3 => RESERVED
                    Tc = 0;
                    // Values above 132.8 ms cannot be encoded: ConvertCycleTimeBack returns 0 for
                    // them, so the value is snapped to 0 and the user is told.
                    Ms = 1.0;
                    parseRequired = true;
                }
                // Rounding to one decimal before the whole-number test absorbs floating error. A
                // quotient such as (10.4 - 6.4) / 0.4 that lands just below 10 is then treated as
                // exactly 10 and left alone.
                var tempMs = Math.Round(((double)Tms - Tc) / Ms, 1);
                //check if its a whole number, if not, we'll update display so user knows a valid value has been written.
                if (tempMs == Math.Floor(tempMs))
                {
                    roundItUp = true;
                }
                //anything in between multipliers will need to round it to the nearest multiplier that put the user's value into a valid range.
                if (!roundItUp || parseRequired)
                {
                    tempMs = Math.Floor(tempMs);
                    // parseRequired forces 0. Otherwise the floored multiplier is turned back into
                    // milliseconds, which always snaps down within the band.
                    var tempCycleTime = parseRequired ? 0 : Math.Round(Tc + (tempMs * Ms), 1);
                    PortCycleTimesDispMs[port] = tempCycleTime.ToString();
                    base.RaisePropertiesChanged("PortCycleTimesDispMs");
                    MessageBox.Show(string.Format("The cycle time value of {0} ms on Port {1} is not valid. Cycle time will automatically be updated to {2} ms. If this value is not desired please update the value after the write is complete and write again. See the tool tip for Port Cycle Time (ms) for more information.",
                                                    Tms, port + 1, tempCycleTime), "Invalid Cycle Time Value", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }

        /// <summary>
        /// Resets every port entry, active or not. It empties both process data byte lists and sets
        /// both sizes to 0, so the polling callback skips a port until GetPortStatus has read new
        /// sizes. Entries with null DevData are skipped.
        /// </summary>
        private void ClearExistingProcessDataINOUT()
        {
            for (int i = 0; i < TheModel.IOLDevInfos.Length; i++)
            {
                //clear existing process data IN/OUT if any new found (could be different?)
                if (TheModel.IOLDevInfos[i].DevData != null)
                {
                    if (TheModel.IOLDevInfos[i].DevData.ProcDataINBytes != null && TheModel.IOLDevInfos[i].DevData.ProcDataINBytes.Count > 0)
                    {
                        TheModel.IOLDevInfos[i].DevData.ProcDataINBytes.Clear();
                    }
                    if (TheModel.IOLDevInfos[i].DevData.ProcDataOUTBytes != null && TheModel.IOLDevInfos[i].DevData.ProcDataOUTBytes.Count > 0)
                    {
                        TheModel.IOLDevInfos[i].DevData.ProcDataOUTBytes.Clear();
                    }
                    TheModel.IOLDevInfos[i].DevData.ProcDataINSize = 0;
                    TheModel.IOLDevInfos[i].DevData.ProcDataOUTSize = 0;
                }
            }
        }

        /// <summary>
        /// Reads 17 status registers at modbusAddr until byte 4 has bits 0, 1 and 3 all set (mask
        /// 0xb), sleeping 50 ms between attempts. After more than 2 empty replies or more than 5
        /// reads it stops. It returns false unless those bits read exactly 0x09 (bits 0 and 3 set,
        /// bit 1 clear), in which case it returns true. For example, a sixth read of 0x03 returns
        /// false. The last reply stays in iolData for the caller.
        /// </summary>
        private bool CheckPortForDevice(int modbusAddr, ref List<byte> iolData)
        {
            bool foundIOLDevice = true;
            bool msgSent = false;
            // Starts at 0, which fails the 0xb test, so the loop always reads at least once.
            byte controlBitVal = 0;
            byte numControlRead = 0;
            byte numTimesEmptyReturned = 0;
            var sentryMsg = "";
            while((controlBitVal & 0xb) != 0xb && !msgSent)
            {
                //try and read the Device status regs from 3750 to 3844
                numControlRead++;
                if(numControlRead > 1)
                {
                    Thread.Sleep(50);
                }
                iolData = _iolDevice.ReadModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, modbusAddr, 17 /* numRegs */, Transport);
                if(iolData.Count > 0)
                {
                    // An empty reply keeps the control byte from the previous read, so three empty
                    // replies in a row leave it at 0 and end in failure.
                    controlBitVal = iolData[4];
                }
                else
                {
                    numTimesEmptyReturned++;
                }
                //readline returning empty during control read operations is a bad thing as this might point to hardware/software failure, send message to sentry and stop trying.
                if (numTimesEmptyReturned > 2 || numControlRead > 5)
                {
                    // Breaking out here skips the per-pass Sentry message below and leaves
                    // foundIOLDevice true.
                    if ((controlBitVal & 0xb) == 0x09)
                    {
                        break;
                    }
                    // Setting msgSent ends the loop after this pass. The status message below is
                    // still sent, so an aborted probe reports twice.
                    msgSent = true;
                    foundIOLDevice = false;
                    sentryMsg = string.Format("Aborting due to: {0} trys to get status, {1} times empty returned", numControlRead, numTimesEmptyReturned);
                    Utils.SendSentryMessage(new Dictionary<string, string>
                    {
                        { "Username", Environment.UserName },
                        { "Device", "Prod  Device" },
                    }, "Prod " + sentryMsg);
                }
                // Every pass that does not break out sends its read and empty counts plus the
                // control byte to Sentry.
                sentryMsg = string.Format("{0} trys to get status, {1} times empty returned, {2} control bit val", numControlRead, numTimesEmptyReturned, controlBitVal);
                Utils.SendSentryMessage(new Dictionary<string, string>
                {
                    { "Username", Environment.UserName },
                    { "Device", "Prod  Device" },
                }, "Prod " + sentryMsg);
            }

            return foundIOLDevice;
        }

        /// <summary>
        /// Reads Direct Parameter page 2 with the same request and poll sequence as page 1. It
        /// returns an empty list when the request or the read fails, and polls for at most 5000 ms
        /// until it gets code 2 or 3.
        /// </summary>
        private List<byte> ReadDirectParam2Bytes(int portNum)
        {
            // Stays empty unless the request is accepted, the poll sees code 2 before the deadline
            // and the data read is non-empty.
            var retBytes = new List<byte>();
            List<byte> iolData = new List<byte>();
            byte dataLen = 0;
            //request direct params 2 (0x0 + 1) for options bytes, and backward compatability,
            bool isSuccessResponse = SendISDURequest(TheModel.ConnectionSettings.SlaveID, ((portNum + 1) * 1000) + 300, 3 /* uiIndex */, new List<byte> { 0 /* uiSubIndex */, 1 /* disableSerialization */,
                                                                                                                        0 /* downloadLength */, 1 /* downloadData[0] fir MINCTIME*/, 0 /* downloadData[1] */, 0 }).Contains("Success");
            // This is the same request as page 1 except that download data byte 0 is 1 instead of
            // 0.
            if (isSuccessResponse)
            {
                //wait for success or error response codes, read back all the data
                bool responseComplete = false;
                bool isErrorResponse = false;
                DateTime pollDeadline = DateTime.Now.AddMilliseconds(5000);
                // Re-reads without delay on any other result code or an empty reply, until code 2,
                // code 3 or the 5000 ms deadline.
                while (!responseComplete && !isErrorResponse && DateTime.Now < pollDeadline)
                {
                    //make sure we get a full or partial success response
                    iolData = _iolDevice.ReadModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, (((portNum + 1) * 1000) + 100) /* portStartIndex */,
                                                    5 /* wordsToRead */, Transport);
                    if (iolData.Count > 0)
                    {
                        byte resultCode = iolData[6];
                        if (resultCode == 2)
                        {
                            //dataLen is on the middle reg (i.e. reg1)
                            dataLen = iolData[12];
                            responseComplete = true;
                        }
                        else if (resultCode == 3)
                        {
                            responseComplete = false;
                            isErrorResponse = true;
                            dataLen = 0;
                        }
                    }
                }
                if (responseComplete && !isErrorResponse)
                {
                    //read the result
                    iolData = _iolDevice.ReadModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, ((portNum + 1) * 1000) + 105,
                                                                            (byte)Math.Ceiling(dataLen / 2.0d) /* roundUp(dataLen/2) words*/, Transport);
                    if (iolData.Count > 0)
                    {
                        //top three bytes are modbus data length, I/O-Link param error, I/O-Link driver error
                        for (int burstByte = 0; burstByte < dataLen; burstByte++)
                        {
                            // As with page 1, parameter byte n sits at reply byte n + 3.
                            byte readDirectParam_byte = iolData[burstByte + 3];
                            retBytes.Add(readDirectParam_byte);
                        }
                    }
                }
            }
            else
            {
                // The format string has no placeholder, so the extra argument is ignored and the
                // text is sent as it is.
                var msg = string.Format("Conn Iss: Failed to get Direct Params 2", "");
                Utils.SendSentryMessage(new Dictionary<string, string>
                {
                    { "Username", Environment.UserName },
                    { "Device", "Prod  Device" },
                }, "Prod " + msg);
            }

            return retBytes;
        }

        /// <summary>
        /// Returns the file name mapped to devID, or "" when no line matches. Each map line is
        /// "deviceID,fileName", compared as exact strings, and the first match wins.
        /// </summary>
        private string CheckForIODDFileName(string devID)
        {
            string fileName = "";
            if (ioddMapLines == null) 
            { 
                // Loaded once and cached. Later lookups, and SetIODDFilename, use this list rather
                // than re-reading the file.
                ioddMapLines = File.ReadAllLines(Properties.Resources.IODDMapFile).ToList(); 
            }
            if (ioddMapLines.Count > 0)
            {
                foreach (string line in ioddMapLines)
                {
                    var lineParts = line.Split(',');
                    if (lineParts[0].Equals(devID))
                    {
                        fileName = lineParts[1];
                        break;
                    }
                }
            }

            return fileName;
        }

        /// <summary>
        /// Replaces the first line whose first field equals devID with "devID,filename", or appends
        /// such a line, then rewrites the whole map file from the cached list. It uses ioddMapLines
        /// as CheckForIODDFileName loaded it, so that method must have run first. It returns true
        /// whenever the write completes; a failing write throws instead.
        /// </summary>
        private bool SetIODDFilename(string devID, string filename)
        {
            var success = false;
            bool foundLine = false;
            // iter is incremented before each comparison, so after the break it holds the matched
            // line's index.
            int iter = -1;
            foreach (string line in ioddMapLines)
            {
                iter++;
                var lineParts = line.Split(',');
                if (lineParts[0].Equals(devID))
                {
                    foundLine = true;
                    break;
                }
            }
            if(foundLine)
            {
                string update = String.Format("{0},{1}", devID, filename);
                ioddMapLines[iter] = update;
                success = true;
            }
            else
            {
                string newLine = String.Format("{0},{1}", devID, filename);
                ioddMapLines.Add(newLine);
                success = true;
            }

            // The file is rewritten from the cache, so the cache and the file agree after every
            // change.
            File.WriteAllLines(Properties.Resources.IODDMapFile, ioddMapLines.ToArray());

            return success;
        }

        private void StartPolling()
        {
            // Starts the first tick after 1 s and repeats every 2 s on a thread-pool thread.
            // A running timer is stopped first, so only one timer polls.
            StopPolling();
            pollTimer = new Timer(PollingTimerCallback, null, 1000, 2000);
        }

        /// <summary>
        /// Stops future ticks, disposes the timer and clears the field so StartPolling can create a
        /// new one. A tick already running on another thread is not waited for and finishes on its
        /// own.
        /// </summary>
        private void StopPolling()
        {
            if (pollTimer != null)
            {
                pollTimer.Change(Timeout.Infinite, Timeout.Infinite);
                pollTimer.Dispose();
                pollTimer = null;
            }
        }

        /// <summary>
        /// Skipped while parameters are being read or written, or while polling is inhibited. It
        /// polls only the current tab's port.
        /// </summary>
        private void PollingTimerCallback(object state)
        {
            // _insidePolling marks a tick in progress. The catch also resets it, so an exception
            // does not leave it set.
            try
            {
                //here is where we check for device, get process data and update display at set intervals
                if (!_readingParams && !_writingParams && !_inhibitPolling)
                {
                    // The current tab's port is read at each tick, so switching tabs changes which
                    // port is polled without restarting the timer.
                    _insidePolling = true;
                    //set timer to have our process data display updated.
                    if (TheModel.IOLDevInfos[_curPort].DevData.ProcDataINSize > 0)
                    {
                        System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
                        timer.Start();
                        ReadPDICMDImpl();
                        var procDataMs = timer.ElapsedMilliseconds;
                        timer.Stop();
                        var tmp = String.Format("{0}:{1}:{2}:{3} - Polled ProcessDataIN. Took {4}ms",
                                            DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond, procDataMs);
                        MainViewModel._notes.AddLine(tmp);
                    }
                    // A size of 0, for example after ClearExistingProcessDataINOUT and before
                    // GetPortStatus has run, skips that read.
                    if (TheModel.IOLDevInfos[_curPort].DevData.ProcDataOUTSize > 0)
                    {
                        System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
                        timer.Start();
                        ReadProcessDataOUT(null, _curPort);
                        var procDataMs = timer.ElapsedMilliseconds;
                        timer.Stop();
                        var tmp = String.Format("{0}:{1}:{2}:{3} - Read ProcessDataOUT. Took {4}ms",
                                            DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond, procDataMs);
                        MainViewModel._notes.AddLine(tmp);
                    }
                    _insidePolling = false;
                }
            }
            catch (Exception ex)
            {
                _insidePolling = false;
                var tmp = String.Format("{0}:{1}:{2}:{3} - Polling Error getting ProcessData. \nExc: {4}\n\n{5}",
                                DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond, ex.Message, ex.StackTrace);
                MainViewModel._notes.AddLine(tmp);
            }

        }

        private void ReadProcessDataIN(int portNum)
        {
            // Holding MainViewModel.lockObj keeps this read from overlapping other code that takes
            // the same lock.
            lock (MainViewModel.lockObj)
            {
                System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
                timer.Start();

                // First reads 2 status registers, with the port state at byte 4 and the valid
                // flags at byte 6, then the 17 process data registers at the port's base address.
                // Errors are logged to the notes, not rethrown.
                try
                {
                    //Getting Device Status regs
                    var iolData = _iolDevice.ReadModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, ((portNum + 1) * 1000 + 500), 2, Transport);

                    // A zero state byte counts as a lost device, but only the first detection
                    // returns true and skips the reads (see CheckIOLDeviceDisconnected).
                    if(!CheckIOLDeviceDisconnected(iolData[4], portNum))
                    {
                        TheModel.IOLDevInfos[portNum].PDIValid = (iolData[6] & 0x01) != 0;
                        base.RaisePropertiesChanged("ProcDataInValid");
                        if (!TheModel.IOLDevInfos[portNum].PDIValid)
                        {
                            var tmp = String.Format("{0}:{1}:{2}:{3} - Process Data IN not valid.",
                                            DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond);
                            MainViewModel._notes.AddLine(tmp);
                            MainViewModel._connHealth.SetHealth(2);
                        }

                        //Getting Process DATA regsitsers
                        List<byte> procData = _iolDevice.ReadModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, ((portNum + 1) * 1000), 8 * 2 + 1, Transport);
                        timer.Stop();

                        if (procData != null && procData.Count > 0)
                        {
                            // Accepts the data only when control byte 4 has bits 0, 1 and 3 set,
                            // the same mask CheckPortForDevice waits for. Rejected data leaves the
                            // previous bytes and text in place.
                            if ((procData[4] & 0xb) == 0xb)
                            {
                                // Replaces the bytes rather than appending to them, as
                                // SaveProcData does, so the list stays at 32 entries across polls.
                                if (TheModel.IOLDevInfos[portNum].DevData.ProcDataINBytes.Count > 0)
                                {
                                    TheModel.IOLDevInfos[portNum].DevData.ProcDataINBytes.Clear();
                                }
                                int procDataByte;
                                for (procDataByte = 0; procDataByte < 32; procDataByte++)
                                {
                                    TheModel.IOLDevInfos[portNum].DevData.ProcDataINBytes.Add(procData[procDataByte + 5]);
                                }
                                base.RaisePropertiesChanged("ProcDataINBytes");
                                var strBuilder = new System.Text.StringBuilder();
                                // Only the first ProcDataINSize bytes are shown, formatted the
                                // same way as in GetPortStatus.
                                for (int i = 0; i < TheModel.IOLDevInfos[portNum].DevData.ProcDataINSize; i++)
                                {
                                    strBuilder.AppendFormat("{0:X2} ", TheModel.IOLDevInfos[portNum].DevData.ProcDataINBytes[i]);
                                }
                                TheModel.IOLDevInfos[portNum].DevData.ProcessDataIN = strBuilder.ToString();
                                base.RaisePropertiesChanged("ProcessDataIN");
                                MainViewModel._connHealth.SetHealth(1);
                            }
                            else
                            {
                                var tmp = String.Format("{0}:{1}:{2}:{3} - Invalid ProcessDataIN data detected.  Will be ignored.",
                                                DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond);
                                MainViewModel._notes.AddLine(tmp);
                                MainViewModel._connHealth.SetHealth(2);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    var tmp = String.Format("{0}:{1}:{2}:{3} - Error getting ProcessDataIN. \nExc: {4}\n\n{5}",
                                    DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond, ex.Message, ex.StackTrace);
                    MainViewModel._notes.AddLine(tmp);
                }
            }
        }

        /// <summary>
        /// Treats a zero state byte as a lost device, but only once: the _foundIOLDevDisconnected
        /// latch makes later calls return false whatever the byte. On the first detection it sets
        /// _inhibitPolling so the timer callback stops polling. It raises OnIOLinkDevDisConnected
        /// with the zero-based port index as text, and the message shows the one-based port number.
        /// The wording depends on PortModeIsInIOLConvMode for that port.
        /// </summary>
        private bool CheckIOLDeviceDisconnected(byte checkbyte, int portNum)
        {
            bool retValue = false;
            if (!_foundIOLDevDisconnected && checkbyte == 0)
            {
                _foundIOLDevDisconnected = true;
                _inhibitPolling = true;
                var tmp = String.Format("{0}:{1}:{2}:{3} - IOL Device no longer connected.",
                                DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond);
                MainViewModel._notes.AddLine(tmp);
                string txt;
                if (!PortModeIsInIOLConvMode[portNum])
                {
                    //what happens on previous app run when user has the port set to DI mode, can't verify what the mode will be to do something else so will state message like port is not communicating with master
                    txt = string.Format("Port {0} is no longer communicating via IO-Link with device, to restore update port configuration.", portNum + 1);
                }
                else
                {
                    txt = String.Format("IOL Device no longer connected on Port {0}. Device will be disconnected.", portNum + 1);
                    MainViewModel._connHealth.SetHealth(3);
                }
                // The event is raised before the message box, which blocks this thread until the
                // user dismisses it.
                OnIOLinkDevDisConnected(this, new StringEventArgs(portNum.ToString()));
                MessageBox.Show(txt);
                retValue = true;
            }
            return retValue;
        }
    }
}
