/*
 * Reads and writes an IO-Link master's port configuration and output process data over Modbus
 * holding registers, and loads the master's identity when the window opens. Output process data is
 * built either from per-item display rows or from typed hex bytes. It gets a two-byte 0x00 0x01
 * prefix, is padded to whole registers, and is written to register (port+1)*1000+50 once polling
 * stops, under MainViewModel.lockObj. A successful write is then reprocessed for display. On load,
 * a background task reads the identity blocks at registers 0 and 88 and then every port's config
 * block at (port+1)*1000+850, which ProcessPortConfigData turns into display lists.
 * WriteIOLMasterPortConfigData goes the other way, copying display selections back into
 * PortConfigs before writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Mvvm;

namespace IOLConfig
{
    public partial class USBIOLMstrVM: DevExpress.Mvvm.ViewModelBase
    {
        #region command implementations         
        /// <summary>
        /// Packs each process-data item of the current port into a zeroed byte field, then writes
        /// the field. Bit offsets count from the last byte of the field, so offset 0 lands in the
        /// final byte. Values are ORed into the bytes, so items that do not overlap can be packed
        /// in any order.
        /// </summary>
        private async void WriteProcessDataOutCMDImpl()
        {
            // Every process-data write here begins with the bytes 0x00, 0x01 ahead of the data;
            // WritePDOBytesCMDImpl builds the same prefix.
            List<byte> tmpList = new List<byte>();
            tmpList.Add(0x00);
            tmpList.Add(0x01);
            // The parameters object is null when the device has no output process data, which
            // leads to the message-box branch at the end.
            ProcessDataCls pdClass = TheModel.IOLDevInfos[_curPort].DevData.ProcessDataOUTParams; //port index
            if (pdClass != null)
            {
                int bitLen = pdClass.BitLenOfField;
                List<byte> tmpData = new List<byte>();
                int numBytesInField = bitLen / 8;
                // Integer division truncates, so any field shorter than 8 bits would get 0 bytes;
                // this bumps it to one byte. For example, bitLen 4 gives 4/8 = 0, which becomes 1.
                // bitLen 0 stays 0.
                numBytesInField = numBytesInField == 0 && bitLen > 0 ? 1 : numBytesInField;
                for (int i = 0; i < numBytesInField; i++)
                {
                    tmpData.Add(0);
                }
                // Item i and display row i are read with the same index, so
                // ProcDataOUTDispRows[_curPort] must hold one row per item in the same order, or
                // this throws or mixes up values.
                for (int i = pdClass.Items.Count - 1; i >= 0; i--)
                {
                    ProcessDataItemCls pdItem = pdClass.Items[i];
                    ProcessDataOUTDispRow procDataRow = ProcDataOUTDispRows[_curPort][i];
                    long tmpLng = 0;
                    // For string items the loop runs LengthOfDataInBits times, one byte per step.
                    // The block ends bitOffsetBytes bytes before the end of the field. Example:
                    // 10-byte field, BitOffset 16, LengthOfDataInBits 4 gives beginIndx = 9 - 2 -
                    // 4 + 1 = 4, so bytes 4..7 are written.
                    if (pdItem.SimpleTypeName.Contains("StringT"))
                    {
                        // UTF-8 text longer than the slot is cut off, and a shorter text is padded
                        // with 0x00 by the else branch below.
                        byte[] strBytes = System.Text.Encoding.UTF8.GetBytes(procDataRow.ProcDataOUTVal);
                        byte bitOffsetBytes = (byte)(pdItem.BitOffset / 8);
                        int beginIndx = (tmpData.Count - 1) - bitOffsetBytes - pdItem.LengthOfDataInBits + 1;
                        for (int j = 0; j < pdItem.LengthOfDataInBits; j++)
                        {
                            if (j < strBytes.Length)
                            {
                                tmpData[beginIndx + j] = strBytes[j];
                            }
                            else
                            {
                                //fillInTheRest with 0
                                tmpData[beginIndx + j] = 0x00;
                            }
                        }
                    }
                    else
                    {
                        if (procDataRow.EditType == "comboEditor")
                        {
                            // A combo row stores display texts and their numeric values in
                            // parallel lists, so the position of the chosen text picks the value
                            // string that is parsed.
                            int selIndex = procDataRow.SingleValDispText.IndexOf(procDataRow.ProcDataOUTVal);
                            if (selIndex >= 0)
                            {
                                tmpLng = long.Parse(procDataRow.SingleValValues[selIndex]);
                            }
                            else
                            {
                                // When the text is not found, tmpLng stays 0 and a zero is still
                                // packed for this item; the report below only records the event.
                                Dictionary<string, string> data = new Dictionary<string, string>();
                                data["Event"] = "WritePDOFAIL";
                                data["Username"] = System.Environment.UserName;
                                data["DeviceType"] = IOLMstrName;
                                data["ProductID"] = TheModel.IOLDevInfos[_curPort].DevData.ProductID.Trim('\0');
                                data["DeviceID"] = TheModel.IOLDevInfos[_curPort].DevData.DevID;
                                data["ProcDataOUTVal"] = procDataRow.ProcDataOUTVal;
                                data["idx"] = selIndex.ToString();
                                Utils.SendSentryMessage(data, "Prod  Write PDO failed for comboEditor. Index not valid.");
                            }
                        }
                        else
                        {
                            // long.Parse throws on text that is not an integer, and nothing in
                            // this method catches it.
                            tmpLng = long.Parse(procDataRow.ProcDataOUTVal);
                        }
                        byte bitLen2 = (byte)pdItem.LengthOfDataInBits;
                        byte bitOffsetBytes = (byte)(pdItem.BitOffset / 8);
                        // The sub-byte bit position is used only by the 1 to 7 bit case; wider
                        // items are placed on byte boundaries only.
                        byte bitOffsetBits = (byte)(pdItem.BitOffset % 8);
                        switch (bitLen2)
                        {
                            case 1:
                            case 2:
                            case 3:
                            case 4:
                            case 5:
                            case 6:
                            case 7:
                                // Shifts the value left to its bit position inside the byte.
                                // Example: a 3-bit value 5 at BitOffset 10 gives bitOffsetBytes 1
                                // and bitOffsetBits 2, so 5 << 2 = 0x14 is ORed into
                                // tmpData[numBytesInField - 2].
                                for (int j = 0; j < bitOffsetBits; j++)
                                {
                                    tmpLng = tmpLng << 1;
                                }
                                tmpData[numBytesInField - 1 - bitOffsetBytes] |= (byte)tmpLng;
                                break;
                            case 8:
                                tmpData[numBytesInField - 1 - bitOffsetBytes] |= (byte)tmpLng;
                                break;
                            // The high byte goes to the lower index, so the field is big-endian.
                            // Example: 0x1234 at offset 0 in a 4-byte field gives tmpData[2] =
                            // 0x12 and tmpData[3] = 0x34.
                            case 16:
                                byte byte5 = (byte)((tmpLng & 0x00ff));
                                byte byte6 = (byte)((tmpLng & 0xff00) >> 8);
                                tmpData[numBytesInField - 1 - bitOffsetBytes - 1] |= byte6;
                                tmpData[numBytesInField - 1 - bitOffsetBytes] |= byte5;
                                break;
                            // Same ordering over four bytes: the most significant byte sits three
                            // places before the byte picked by the offset.
                            case 32:
                                byte byte1 = (byte)((tmpLng & 0x000000ff));
                                byte byte2 = (byte)((tmpLng & 0x0000ff00) >> 8);
                                byte byte3 = (byte)((tmpLng & 0x00ff0000) >> 16);
                                byte byte4 = (byte)((tmpLng & 0xff000000) >> 24);
                                tmpData[numBytesInField - 1 - bitOffsetBytes - 3] |= byte4;
                                tmpData[numBytesInField - 1 - bitOffsetBytes - 2] |= byte3;
                                tmpData[numBytesInField - 1 - bitOffsetBytes - 1] |= byte2;
                                tmpData[numBytesInField - 1 - bitOffsetBytes] |= byte1;
                                break;
                            // Lengths not listed, such as 12, 24 or 64 bits, leave the field
                            // unchanged for that item.
                            default:
                                break;
                        }
                    }
                }
                tmpList.AddRange(tmpData);
                // The padding test uses the device's ProcDataOUTSize, not tmpData.Count. Example:
                // size 3 gives 2 + 3 + 1 = 6 bytes, which is 3 registers.
                if (TheModel.IOLDevInfos[_curPort].DevData.ProcDataOUTSize % 2 != 0)
                {
                    tmpList.Add(0x00);
                }

                // Waits in 10 ms steps until the polling loop clears _insidePolling. The lock
                // below then keeps other users of the link out during the write.
                while (_insidePolling)
                {
                    await Task.Delay(10);
                }
                string resp = "Failed";
                lock (MainViewModel.lockObj)
                {
                    // The register count is the byte count halved and cast to byte, so the list is
                    // expected to hold an even number of bytes.
                    resp = _iolDevice.WriteModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, (_curPort + 1) * 1000 + 50, (byte)(tmpList.Count / 2), tmpList, Transport);
                }
                if (resp.Contains("Success"))
                {
                    MainViewModel._connHealth.SetHealth(1);
                    // Passes the bytes just written, where the read command passes null, and then
                    // refreshes the display from them.
                    ReadProcessDataOUT(tmpList, _curPort);
                    ProcessProcDataOUT(_curPort);
                }
                else
                {
                    // Hour, minute, second and millisecond are printed without zero padding, for
                    // example "9:5:3:7".
                    string msg = string.Format("{0}:{1}:{2}:{3} - Write of ProcessData Failed.", DateTime.Now.Hour.ToString(), DateTime.Now.Minute.ToString(), DateTime.Now.Second.ToString(), DateTime.Now.Millisecond.ToString());
                    MainViewModel._notes.AddLine(msg);
                    MainViewModel._connHealth.SetHealth(2);
                }
            }
            else
            {
                // A device without output process data is not a link problem, so the health is set
                // to 1 here, just as after a good write.
                string msg = string.Format("{0}:{1}:{2}:{3} - Tried to write PDO to a device without PDO", DateTime.Now.Hour.ToString(), DateTime.Now.Minute.ToString(), DateTime.Now.Second.ToString(), DateTime.Now.Millisecond.ToString());
                MainViewModel._notes.AddLine(msg);
                MainViewModel._connHealth.SetHealth(1);
                MessageBox.Show("This device doesn't have Process Data to write.");
            }
        }

        /// <summary>
        /// No await appears in this method, so both calls run synchronously on the caller's thread.
        /// </summary>
        private async void ReadPDICMDImpl()
        {
            ReadProcessDataIN(_curPort);
            ProcessProcDataIN(_curPort);
        }
        
        private async void ReadPDOCMDImpl()
        {
            ReadProcessDataOUT(null, _curPort);
            ProcessProcDataOUT(_curPort);
        }

        
        /// <summary>
        /// Sends raw bytes typed as space-separated hex, such as "0A FF 3". Empty tokens from
        /// repeated spaces are skipped. Convert.ToByte throws on text that is not hex or is above
        /// FF.
        /// </summary>
        private async void WritePDOBytesCMDImpl()
        {
            if (!string.IsNullOrEmpty(ProcDataOutWriteBytes))
            {
                List<byte> tmpList = new List<byte>();
                // The same 0x00, 0x01 prefix as the item-based write comes first.
                tmpList.Add(0x00);
                tmpList.Add(0x01);
                string[] byteByByteTxt = ProcDataOutWriteBytes.Split(' ');
                for (int i = 0; i < byteByByteTxt.Length; i++)
                {
                    if (!string.IsNullOrEmpty(byteByByteTxt[i]))
                    {
                        tmpList.Add(Convert.ToByte(byteByByteTxt[i], 16));
                    }
                }
                //add any unspecified bytes
                for (int i = tmpList.Count - 2; i < TheModel.IOLDevInfos[_curPort].DevData.ProcDataOUTSize; i++)
                {
                    // The loop adds ProcDataOUTSize minus the typed byte count zeros. Example: "01
                    // 02" with size 4 adds two zeros. If more bytes are typed than the size
                    // allows, nothing is added and all the typed bytes are sent.
                    tmpList.Add(0x00);
                }
                // Example: size 3 and input "AA" gives 2 + 1 + 2 = 5 bytes, and this pad makes 6
                // bytes, or 3 registers.
                if (TheModel.IOLDevInfos[_curPort].DevData.ProcDataOUTSize % 2 != 0)
                {
                    tmpList.Add(0x00);
                }

                while (_insidePolling)
                {
                    await Task.Delay(10);
                }
                string resp = "Failed";
                lock (MainViewModel.lockObj)
                {
                    // Same address and register-count rule as the item-based write.
                    resp = _iolDevice.WriteModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, (_curPort + 1) * 1000 + 50, (byte)(tmpList.Count / 2), tmpList, Transport);
                }
                if (resp.Contains("Success"))
                {
                    MainViewModel._connHealth.SetHealth(1);
                    ReadProcessDataOUT(tmpList, _curPort);
                    ProcessProcDataOUT(_curPort);
                    MessageBox.Show("Finished Write");
                }
                else
                {
                    MainViewModel._connHealth.SetHealth(2);
                    string msg = string.Format("{0}:{1}:{2}:{3} - Write of ProcessData Failed.", DateTime.Now.Hour.ToString(), DateTime.Now.Minute.ToString(), DateTime.Now.Second.ToString(), DateTime.Now.Millisecond.ToString());
                    MainViewModel._notes.AddLine(msg);
                }

            }
            else
            {
                MessageBox.Show("Must provide data to Write");
            }
        }
        /// <summary>
        /// Shows a modal progress window, reads the master's identity and port configuration on a
        /// worker task, then closes the window. If no IODD file is loaded, it finally runs the IODD
        /// finder.
        /// </summary>
        private async void LoadedUSBWindowImpl()
        {
            ProgressWin waitWin = new ProgressWin();
            ProgWinVM vm = new ProgWinVM("Loading information...", "Please wait while device info is gathered");
            waitWin.DataContext = vm;

            waitWin.Owner = Application.Current.MainWindow;
            waitWin.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // ShowDialog blocks until the window closes, so it is queued through BeginInvoke. This
            // lets the method go on to start the background work.
            waitWin.Dispatcher.BeginInvoke(() =>
            {
                waitWin.ShowDialog();
            });
            
            await Task.Run(() =>
            {                
                int numPorts = 0;
                //parse stddefs and stdunitdefs
                TheModel.IOLStdDefData = new IOLStddefData();
                GrabDataFromStdDefs();
                GrabDataFromStdUnitDefs();
                _foundIOLDevDisconnected = false;
                try
                {
                    // Comms are configured fresh before the first read, using the stored
                    // connection settings and a 5000 value passed in the timeout position.
                    MainViewModel._commsInterface.ConfigureCommsWEth(CommsLib.Comms.TimeoutPolicy.BASED_ON_INCOMING_DATA, 0, TheModel.ConnectionSettings.CommPort, TheModel.ConnectionSettings.ConnType, 1, int.Parse(TheModel.ConnectionSettings.BaudRate), 5000, TheModel.ConnectionSettings.ParityVal, _token, TheModel.ConnectionSettings.DeviceIPAddress, TheModel.ConnectionSettings.DevicePortNum);
                    // In the response, data bytes start at index 3, as the GetRange(3, ...) calls
                    // below also assume. Multi-byte fields are big-endian and are reversed into
                    // the array for BitConverter, which reads little-endian on common PCs.
                    // Example: rtrn2[3] = 0x01 and rtrn2[4] = 0x2C give 0x012C = 300.
                    List<byte> rtrn2 = _iolDevice.ReadModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, 0x00, 88, Transport);
                    if (rtrn2.Count > 0)
                    {
                        // The port count read here drives the port config read and processing at
                        // the end of this block.
                        numPorts = NumPortsSupported = rtrn2[14];
                        byte[] valBytes = new byte[2];
                        valBytes[0] = rtrn2[4];
                        valBytes[1] = rtrn2[3];
                        Int16 val = BitConverter.ToInt16(valBytes, 0);
                        VendorIDTxt = val.ToString();

                        byte[] masterBytes = new byte[4];
                        masterBytes[0] = rtrn2[8];
                        masterBytes[1] = rtrn2[7];
                        masterBytes[2] = rtrn2[6];
                        masterBytes[3] = rtrn2[5];
                        uint mstrVal = BitConverter.ToUInt32(masterBytes, 0);
                        MasterIDTxt = mstrVal.ToString();

                        // The fixed-width ASCII fields start at response bytes 51, 83 and 115.
                        // Only ProductName has trailing NULs trimmed.
                        VendorIDName = Encoding.ASCII.GetString(rtrn2.ToArray(), 51, 32);
                        ProductName = Encoding.ASCII.GetString(rtrn2.ToArray(), 83, 32);
                        ProductName = ProductName.TrimEnd('\0');
                        // The Clear All button is shown only when the product name contains this
                        // substring.
                        if (ProductName.Contains("DXM"))
                        {
                            ClearAllButtonVis = true;
                        }
                        else
                        {
                            ClearAllButtonVis = false;
                        }
                        VendorURL = Encoding.ASCII.GetString(rtrn2.ToArray(), 115, 64);
                        valBytes[0] = rtrn2[50];
                        valBytes[1] = rtrn2[49];
                        Int16 val2 = BitConverter.ToInt16(valBytes, 0);
                        IOLMstrRevision = val2.ToString();
                        IOLMstrDesc = string.Format("{0} Port IOL Master ({1})", NumPortsSupported, VendorURL);
                        // IOLMstrName is also the DeviceType sent in the combo-editor failure
                        // report.
                        IOLMstrName = string.Format("{0} Port Master", NumPortsSupported);

                        // The second identity block starts at register 88. The manual URL is its
                        // first 64 data bytes, followed by the firmware part number (4 bytes),
                        // version (2) and build (2), all big-endian.
                        rtrn2 = _iolDevice.ReadModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, 88, 84, Transport);
                        if (rtrn2.Count > 0)
                        {
                            ManualURL = Encoding.ASCII.GetString(rtrn2.ToArray(), 3, 64);
                            valBytes = new byte[2];

                            byte[] fwPart = new byte[4];
                            fwPart[0] = rtrn2[70];
                            fwPart[1] = rtrn2[69];
                            fwPart[2] = rtrn2[68];
                            fwPart[3] = rtrn2[67];
                            FWPartNum = BitConverter.ToInt32(fwPart, 0);

                            valBytes[0] = rtrn2[72];
                            valBytes[1] = rtrn2[71];
                            FWVersion = BitConverter.ToInt16(valBytes, 0);

                            valBytes[0] = rtrn2[74];
                            valBytes[1] = rtrn2[73];
                            FWBuildNum = BitConverter.ToInt16(valBytes, 0);

                            CheckForIOLDev();
                            // Port config is turned into display lists only when every port's
                            // block was read.
                            if (ReadIOLMasterPortConfigData(numPorts, true, 0))
                            {
                                ProcessPortConfigData(numPorts, true, 0);
                            }
                        }
                        else
                        {
                            // A failed read sets health 3, while a failed process-data write sets
                            // 2.
                            MainViewModel._connHealth.SetHealth(3);
                            string msg = string.Format("Failed to obtain modbus data (addr 88).  Check connected USB devices on Comm port {0}", TheModel.ConnectionSettings.CommPort);
                            MessageBox.Show(msg);
                            msg = string.Format("{0}:{1}:{2}:{3} - Failed to obtain modbus data (addr 88).  Check connected USB devices on Comm port {4}", DateTime.Now.Hour.ToString(), DateTime.Now.Minute.ToString(), DateTime.Now.Second.ToString(), DateTime.Now.Millisecond.ToString(), TheModel.ConnectionSettings.CommPort);
                            MainViewModel._notes.AddLine(msg);
                        }
                    }
                    else
                    {
                        MainViewModel._connHealth.SetHealth(3);
                        string msg = string.Format("Failed to obtain modbus data (addr 0).  Check connected USB devices on Comm port {0}", TheModel.ConnectionSettings.CommPort);
                        MessageBox.Show(msg);
                        msg = string.Format("{0}:{1}:{2}:{3} - Failed to obtain modbus data (addr 0).  Check connected USB devices on Comm port {4}", DateTime.Now.Hour.ToString(), DateTime.Now.Minute.ToString(), DateTime.Now.Second.ToString(), DateTime.Now.Millisecond.ToString(), TheModel.ConnectionSettings.CommPort);
                        MainViewModel._notes.AddLine(msg);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception in the background checks is reported and swallowed, so the
                    // code after the await still closes the progress window.
                    Dictionary<string, string> data = new Dictionary<string, string>();
                    data["Event"] = "LoadedUSBWindowImplFailDuringChecks";
                    data.Add("Username", Environment.UserName);
                    data.Add("Exc", ex.Message);
                    Utils.SendSentryMessage(data, "Prod  LoadedUSBWindowImpl failed.");
                }
            });
            
            try
            {
                // This runs after the background task ends, whether or not it succeeded.
                waitWin.Close();

                // if iodd file not loaded need to find it and load it or we won't be able to identify ports or read ports correctly
                if (IODDFileNotLoaded)
                {
                    // The finder dialog is modal. Afterwards its Messages and Filenames lists are
                    // read with the same index, and only entries whose message is exactly
                    // "Success" are loaded.
                    IODDFinderDlg iDlg = new IODDFinderDlg();
                    IODDFinderVM finderVM = new IODDFinderVM();
                    finderVM.TheModel = TheModel;
                    iDlg.DataContext = finderVM;
                    iDlg.ShowDialog();

                    List<string> filesDownloaded = new List<string>();
                    for (int i = 0; i < TheModel.IODDFinder.Messages.Count; i++)
                    {
                        if (TheModel.IODDFinder.Messages[i] == "Success")
                        {
                            string fileName = TheModel.IODDFinder.DownloadPath + TheModel.IODDFinder.Filenames[i];
                            Utils.ReadIODDFile(fileName, _parentVM, TheModel, _parentVM.USBDevModel);
                            filesDownloaded.Add(fileName);
                        }   
                    }

                    // Downloaded files are deleted only after all of them have been read.
                    foreach (string file in filesDownloaded)
                    {
                        if (File.Exists(file))
                        {
                            File.Delete(file);
                        }
                    }

                    // The flag is cleared even when no file downloaded successfully.
                    IODDFileNotLoaded = false;
                }
            }
            catch (Exception ex)
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data["Event"] = "LoadedUSBWindowImplFailAfterCheck";
                data.Add("Username", Environment.UserName);
                data.Add("Exc", ex.Message);
                Utils.SendSentryMessage(data, "Prod  LoadedUSBWindowImpl failed after checks for IOL devices.");
            }
        }
        #endregion

        #region helper funcitons
        /// <summary>
        /// Reads 9 registers (18 bytes) per port at (port number * 1000) + 850, with ports numbered
        /// from 1. For example, index 2 reads register 3850. readAll rebuilds PortConfigs from
        /// scratch and stops at the first failure, leaving only the ports read so far. The
        /// single-port path replaces an existing entry, so PortConfigs must already hold that
        /// index.
        /// </summary>
        private bool ReadIOLMasterPortConfigData(int numPorts, bool readAll, int portToRead)
        {
            bool rtrnVal = true;
            if (readAll)
            {
                PortConfigs.Clear();
                for (int i = 1; i <= numPorts; i++)
                {
                    //dont check for devices here because we want to be able to configure ports with no IOL dev connected
                    List<byte> rtrn = _iolDevice.ReadModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, (i * 1000) + 850, 9, Transport);
                    if (rtrn.Count > 0)
                    {
                        // Skips the 3 leading response bytes and keeps the 18 data bytes of the 9
                        // registers.
                        PortConfigData data = new PortConfigData(rtrn.GetRange(3, 18)); //begin is based on hold reg structure - 850 for port1 config data
                        PortConfigs.Add(data);
                    }
                    else
                    {
                        MainViewModel._connHealth.SetHealth(3);
                        string msg = string.Format("Failed to obtain port config data.  Check connected USB devices on Comm port {0}", TheModel.ConnectionSettings.CommPort);
                        MessageBox.Show(msg);
                        msg = string.Format("{0}:{1}:{2}:{3} - Failed to obtain port config data.  Check connected USB devices on Comm port {4}", DateTime.Now.Hour.ToString(), DateTime.Now.Minute.ToString(), DateTime.Now.Second.ToString(), DateTime.Now.Millisecond.ToString(), TheModel.ConnectionSettings.CommPort);
                        MainViewModel._notes.AddLine(msg);
                        rtrnVal = false;
                        break;
                    }
                }
            }
            else
            {
                //dont check for devices here because we want to be able to configure ports with no IOL dev connected
                List<byte> rtrn = _iolDevice.ReadModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, ((portToRead + 1) * 1000) + 850, 9, Transport);
                if (rtrn.Count > 0)
                {
                    PortConfigData data = new PortConfigData(rtrn.GetRange(3, 18)); //begin is based on hold reg structure - 850 for port1 config data
                    PortConfigs[portToRead] = data;
                }
                else
                {
                    MainViewModel._connHealth.SetHealth(3);
                    string msg = string.Format("Failed to obtain port config data.  Check connected USB devices on Comm port {0}", TheModel.ConnectionSettings.CommPort);
                    MessageBox.Show(msg);
                    msg = string.Format("{0}:{1}:{2}:{3} - Failed to obtain port config data.  Check connected USB devices on Comm port {4}", DateTime.Now.Hour.ToString(), DateTime.Now.Minute.ToString(), DateTime.Now.Second.ToString(), DateTime.Now.Millisecond.ToString(), TheModel.ConnectionSettings.CommPort);
                    MainViewModel._notes.AddLine(msg);
                    rtrnVal = false;
                }
            }
            return rtrnVal;
        }

        /// <summary>
        /// Copies the display selections back into PortConfigs[portToWrite], writes its 9-register
        /// config block, then writes the pin 4/pin 2 output state. The result and status label show
        /// whether both writes succeeded.
        /// </summary>
        private bool WriteIOLMasterPortConfigData(int portToWrite)
        {
            bool rtrnVal = false;
            bool w1 = false;
            bool w2 = false;
            List<byte> bytesToWrite = null;
            // The list fields store selections as indices found with IndexOf, which returns -1 if
            // the display text is not in the list.
            PortConfigs[portToWrite].PortMode = PortModeList.IndexOf(PortModeDisp[portToWrite]);
            PortConfigs[portToWrite].CycleTime = ConvertCycleTimeBack(PortCycleTimesDispMs[portToWrite]);
            PortConfigs[portToWrite].VendorID = VendorIDDisp[portToWrite];
            PortConfigs[portToWrite].DeviceID = DeviceIDDisp[portToWrite];
            PortConfigs[portToWrite].ValidBackup = ValidBackupList.IndexOf(ValidBackupDisp[portToWrite]);
            PortConfigs[portToWrite].IOBehavior = IOBehaviorList.IndexOf(IOBehaviorDisp[portToWrite]);
            PortConfigs[portToWrite].Pin4InputType = Pin4InputTypeList.IndexOf(Pin4InputTypeDisp[portToWrite]);
            PortConfigs[portToWrite].Pin4OutputType = Pin4OutputTypeList.IndexOf(Pin4OutputTypeDisp[portToWrite]);
            PortConfigs[portToWrite].Pin2InputType = Pin2InputTypeList.IndexOf(Pin2InputTypeDisp[portToWrite]);
            // The nullable check-box values are read with .Value, which throws if either one is
            // null.
            PortConfigs[portToWrite].Pin4InvertInput = Pin4InvertDisp[portToWrite].Value ? 1 : 0;
            PortConfigs[portToWrite].Pin4DiagMode = Pin4DiagDisp[portToWrite].Value ? 1 : 0;

            bytesToWrite = PortConfigs[portToWrite].GetBytes();
            string resp;
            // Like the output-state write below, this takes the shared lock so it cannot
            // interleave with a poll on the same link.
            lock (MainViewModel.lockObj)
            {
                resp = _iolDevice.WriteModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, ((portToWrite + 1) * 1000) + 850, 9, bytesToWrite, Transport);
            }
            if (resp.Contains("Success"))
            {
                w1 = true;
            }
            // The list from GetBytes is cleared and reused to build the two-byte output-state
            // write.
            bytesToWrite.Clear();

            //write output state
            bytesToWrite.Add(0x00);
            // Bit 0 is always set, bit 1 comes from D1OutputState and bit 2 from D2OutputState.
            // Example: D1 true and D2 false give 0x01 | 0x02 = 0x03.
            byte outputState = 0x01;
            byte pin4Out = (byte)(Convert.ToByte(D1OutputState[portToWrite]) << 1);
            outputState |= pin4Out;
            byte pin2Out = (byte)(Convert.ToByte(D2OutputState[portToWrite]) << 2);
            outputState |= pin2Out;
            bytesToWrite.Add(outputState);

            lock (MainViewModel.lockObj)
            {
                // Two bytes make one register, written to the same +50 address as the output
                // process data.
                resp = _iolDevice.WriteModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, ((portToWrite + 1) * 1000) + 50, (byte)(bytesToWrite.Count / 2), bytesToWrite, Transport);
                if (resp.Contains("Success"))
                {
                    w2 = true;
                }
            }

            string statusLabel;
            // Both writes have already run, so using & instead of && changes nothing here.
            if (w1 & w2)
            {
                // The converter-mode flag is updated only after both writes succeed, and the
                // change is raised by hand because an element is set in place.
                PortModeIsInIOLConvMode[portToWrite] = IsPortModeIOLConv(PortModeDisp[portToWrite]) ? true : false;
                RaisePropertiesChanged("PortModeIsInIOLConvMode");
                statusLabel = string.Format("Write successful on port {0}", (portToWrite + 1));
                rtrnVal = true;
            }
            else
            {
                string msg;
                if (!w1 && !w2)
                {
                    msg = string.Format("{0}:{1}:{2}:{3} - Write of IOL Master Port Data and pin 4/pin 2 output state FAILED. Port: {4}", DateTime.Now.Hour.ToString(), DateTime.Now.Minute.ToString(), DateTime.Now.Second.ToString(), DateTime.Now.Millisecond.ToString(), (portToWrite + 1));
                    // Health is 3 whenever the config write failed, and 2 when only the
                    // output-state write failed.
                    MainViewModel._connHealth.SetHealth(3);
                }
                else if (!w2)
                {
                    msg = string.Format("{0}:{1}:{2}:{3} - Write of pin 4/pin 2 output state FAILED. Port: {4}", DateTime.Now.Hour.ToString(), DateTime.Now.Minute.ToString(), DateTime.Now.Second.ToString(), DateTime.Now.Millisecond.ToString(), (portToWrite + 1));
                    MainViewModel._connHealth.SetHealth(2);
                }
                else
                {
                    msg = string.Format("{0}:{1}:{2}:{3} - Write of IOL Master Port Data FAILED. Port: {4}", DateTime.Now.Hour.ToString(), DateTime.Now.Minute.ToString(), DateTime.Now.Second.ToString(), DateTime.Now.Millisecond.ToString(), (portToWrite + 1));
                    MainViewModel._connHealth.SetHealth(3);
                }
                statusLabel = string.Format("Write failed on port {0}", (portToWrite + 1));
                MainViewModel._notes.AddLine(msg);
                rtrnVal = false;
            }
            // The parent's status label gets the outcome in both branches.
            _parentVM.StatusLabelStr = statusLabel;
            return rtrnVal;
        }

        /// <summary>
        /// Writes 18 bytes of 0xFF into the config block of each supported port. Responses are not
        /// checked, no lock is taken, and the method returns the false it starts with.
        /// </summary>
        private bool WriteClearAllDataToIOLMaster()
        {
            bool rtrnVal = false;
            //run through all existing ports
            List<byte> bytesToWrite = new List<byte>() { 0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff,0xff};
            for (int i = 0; i < NumPortsSupported; i++)
            {
                _iolDevice.WriteModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, ((i + 1) * 1000) + 850, 9, bytesToWrite, Transport);
            }

            return rtrnVal;
        }

        /// <summary>
        /// Turns the raw values in PortConfigs into display lists, using each stored number as an
        /// index into the matching option list. An out-of-range number throws. processAll builds
        /// new lists and assigns them whole, while the single-port path changes elements in place.
        /// </summary>
        private void ProcessPortConfigData(int numPorts, bool processAll, int thisPort)
        {
            if (processAll)
            {
                List<string> tmpPortModeList = new List<string>();
                List<bool> tmpPortModeIsInIOLConvMode = new List<bool>();
                List<int> tmpPortCycleTimeList = new List<int>();
                List<string> tmpPortCycleTimeListMs = new List<string>();
                List<int> tmpVendorIDList = new List<int>();
                List<uint> tmpDeviceIDList = new List<uint>();
                List<string> tmpValidBackupList = new List<string>();
                List<string> tmpIOBehaviorList = new List<string>();
                List<string> tmpPin4InputTypeList = new List<string>();
                List<string> tmpPin4OutputTypeList = new List<string>();
                List<string> tmpPin2InputTypeList = new List<string>();
                List<bool?> tmpPin4InvertList = new List<bool?>();
                List<bool?> tmpPin4DiagList = new List<bool?>();
                // PortConfigs needs at least numPorts entries, which holds after a successful
                // readAll in ReadIOLMasterPortConfigData.
                for (int i = 0; i < numPorts; i++)
                {
                    //port mode
                    tmpPortModeList.Add(PortModeList[PortConfigs[i].PortMode]);
                    tmpPortModeIsInIOLConvMode.Add(IsPortModeIOLConv(tmpPortModeList[i]));
                    //cycle time
                    tmpPortCycleTimeList.Add(PortConfigs[i].CycleTime);
                    tmpPortCycleTimeListMs.Add(ConvertCycleTimeToMs(PortConfigs[i].CycleTime)); //have to use this to update the cycle time field in the grid control
                    //vendor and dev id
                    if ((PortConfigs[i].VendorID == 0) && (PortConfigs[i].DeviceID == 0) && TabsVisible[i])
                    {
                        //from IODD if there is one
                        tmpVendorIDList.Add(int.Parse(TheModel.IOLDevInfos[i].DevData.VendorID));
                        tmpDeviceIDList.Add(uint.Parse(TheModel.IOLDevInfos[i].DevData.DevID));
                    }
                    else
                    {
                        //from modbus data
                        tmpVendorIDList.Add(PortConfigs[i].VendorID);
                        // When the master reports both IDs as zero on a port whose tab is visible,
                        // the branch above takes them from the device's IODD data, and int.Parse
                        // or uint.Parse throws on text that is not numeric. Otherwise the register
                        // values are used.
                        tmpDeviceIDList.Add(PortConfigs[i].DeviceID);
                    }
                    tmpValidBackupList.Add(ValidBackupList[PortConfigs[i].ValidBackup]);
                    tmpIOBehaviorList.Add(IOBehaviorList[PortConfigs[i].IOBehavior]);
                    tmpPin4InputTypeList.Add(Pin4InputTypeList[PortConfigs[i].Pin4InputType]);
                    tmpPin4OutputTypeList.Add(Pin4OutputTypeList[PortConfigs[i].Pin4OutputType]);
                    tmpPin2InputTypeList.Add(Pin2InputTypeList[PortConfigs[i].Pin2InputType]);
                    tmpPin4InvertList.Add(PortConfigs[i].Pin4InvertInput == 1);
                    tmpPin4DiagList.Add(PortConfigs[i].Pin4DiagMode == 1);
                }
                //update each disp prop last
                PortModeDisp = tmpPortModeList;
                // Each display list is replaced with a new instance, so its property setter runs.
                PortModeIsInIOLConvMode = tmpPortModeIsInIOLConvMode;
                PortCycleTimesDisp = tmpPortCycleTimeList;
                PortCycleTimesDispMs = tmpPortCycleTimeListMs;
                VendorIDDisp = tmpVendorIDList;
                DeviceIDDisp = tmpDeviceIDList;
                ValidBackupDisp = tmpValidBackupList;
                IOBehaviorDisp = tmpIOBehaviorList;
                Pin4InputTypeDisp = tmpPin4InputTypeList;
                Pin4OutputTypeDisp = tmpPin4OutputTypeList;
                Pin2InputTypeDisp = tmpPin2InputTypeList;
                Pin4InvertDisp = tmpPin4InvertList;
                Pin4DiagDisp = tmpPin4DiagList;
            }
            else
            {
                // The single-port path always takes the vendor and device IDs from the registers,
                // with no IODD fallback.
                PortModeDisp[thisPort] = PortModeList[PortConfigs[thisPort].PortMode];
                PortModeIsInIOLConvMode[thisPort] = IsPortModeIOLConv(PortModeList[PortConfigs[thisPort].PortMode]);
                PortCycleTimesDisp[thisPort] = PortConfigs[thisPort].CycleTime;
                PortCycleTimesDispMs[thisPort] = ConvertCycleTimeToMs(PortConfigs[thisPort].CycleTime);
                VendorIDDisp[thisPort] = PortConfigs[thisPort].VendorID;
                DeviceIDDisp[thisPort] = PortConfigs[thisPort].DeviceID;
                ValidBackupDisp[thisPort] = ValidBackupList[PortConfigs[thisPort].ValidBackup];
                IOBehaviorDisp[thisPort] = IOBehaviorList[PortConfigs[thisPort].IOBehavior];
                Pin4InputTypeDisp[thisPort] = Pin4InputTypeList[PortConfigs[thisPort].Pin4InputType];
                Pin4OutputTypeDisp[thisPort] = Pin4OutputTypeList[PortConfigs[thisPort].Pin4OutputType];
                Pin2InputTypeDisp[thisPort] = Pin2InputTypeList[PortConfigs[thisPort].Pin2InputType];
                Pin4InvertDisp[thisPort] = PortConfigs[thisPort].Pin4InvertInput == 1;
                Pin4DiagDisp[thisPort] = PortConfigs[thisPort].Pin4DiagMode == 1;

                // Setting an element does not go through the property setter, so each list's
                // change is raised by name so that bindings reread it.
                RaisePropertiesChanged("PortModeDisp");
                RaisePropertiesChanged("PortModeIsInIOLConvMode");
                RaisePropertiesChanged("PortCycleTimesDisp");
                RaisePropertiesChanged("PortCycleTimesDispMs");
                RaisePropertiesChanged("VendorIDDisp");
                RaisePropertiesChanged("DeviceIDDisp");
                RaisePropertiesChanged("ValidBackupDisp");
                RaisePropertiesChanged("IOBehaviorDisp");
                RaisePropertiesChanged("Pin4InputTypeDisp");
                RaisePropertiesChanged("Pin4OutputTypeDisp");
                RaisePropertiesChanged("Pin4InvertDisp");
                RaisePropertiesChanged("Pin4DiagDisp");
                RaisePropertiesChanged("Pin2InputTypeDisp");
            }
        }

        #endregion

    }
}
