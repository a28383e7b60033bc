/*
 * Builds the pieces of a CSV recording: a default file name stamped with the current time, a
 * "Device Information" block, and a "Process Data IN" heading line. The device block is taken from
 * the master data and from one port's device data. Both append methods write into a StringBuilder
 * the caller owns, so the caller sets the order of sections. The device block ends with a blank
 * line, so a header appended after it starts a new section.
 */
using System;
using System.Reflection;
using System.Text;

namespace IOLConfig
{
    public class DataRecording
    {
        /// <summary>
        /// These are the filter and extension for file dialogs; the default file name carries no
        /// extension of its own.
        /// </summary>
        public string DlgFilter = "CSV files (*.csv)|*.csv";
        public string DlgExtension = ".csv";
        public string SelectedFilePath;

        // Portal port to log
        public int DataRecordPortPDI;
        /// <summary>
        /// Formats the current local time, then swaps the separators, so the result looks like
        /// Recording-MM_dd_yyyy HH-mm-ss filled with real digits, which a Windows file name
        /// accepts.
        /// </summary>
        public string GetDefaultFilename()
        {
            // Windows file naming convention doesn't allow the use of
            // the : or / characters. Change them to - and _
            DateTime now = DateTime.Now;
            string strTimestamp = now.ToString("MM/dd/yyyy HH:mm:ss");
            strTimestamp = strTimestamp.Replace('/', '_');
            strTimestamp = strTimestamp.Replace(':', '-');

            return string.Format("Recording-{0}", strTimestamp);

        }

        /// <summary>
        /// portIdx indexes Model.IOLDevInfos, which the Model constructor sizes to 8, so it must be
        /// 0 to 7. Vendor name and vendor ID come from the master, not from the port device, and
        /// the Product Name row holds the device's ProductID.
        /// </summary>
        public void AppendDeviceInfoToFile(Model currentModel, StringBuilder csv, int portIdx)
        {
            // SW version <w.x.y.z>
            // sw version
            var assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            string strSwVersion = assemblyVersion.Substring(0, assemblyVersion.Length - 2);
            string line1 = string.Format("{0},{1}", "SW Version", strSwVersion);

            // Date/time
            // Note this will be stored as a 'string' and not as any kind of 'Excel date'
            string line2 = string.Format("{0},{1}", "Date/Time", DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"));

            // Master 
            string line3 = string.Format("{0},{1}", "Master", currentModel.IOLMasterData.ProductName);
            string line4 = string.Format("{0},{1}", "Master Description", currentModel.IOLMasterData.IOLMstrDesc);
            string line5 = string.Format("{0},{1}", "Master Revision", currentModel.IOLMasterData.IOLMstrRevision);
            string line6 = string.Format("{0},{1}", "Master ID", currentModel.IOLMasterData.MasterIDTxt);
            string line7 = string.Format("{0},{1}", "Firmware ID", currentModel.IOLMasterData.FWVersion);

            // port identification

            string line8 = string.Format("{0},{1}", "Product Name", currentModel.IOLDevInfos[portIdx].DevData.ProductID);
            string line9 = string.Format("{0},{1}", "Vendor Name", currentModel.IOLMasterData.VendorName);
            string line10 = string.Format("{0},{1}", "Vendor ID", currentModel.IOLMasterData.VendorIDTxt);
            // Append the data
            csv.AppendLine("Device Information");
            csv.AppendLine(line1);
            csv.AppendLine(line2);
            csv.AppendLine(line3);
            csv.AppendLine(line4);
            csv.AppendLine(line5);
            csv.AppendLine(line6);
            csv.AppendLine(line7);
            csv.AppendLine(line8);
            csv.AppendLine(line9);
            csv.AppendLine(line10);
            csv.AppendLine();
        }

        public void AppendPDIHeader(StringBuilder csv)
        {
            csv.AppendLine("Process Data IN");
        }


    }
}
