/*
 * Downloads IODD description files for the devices listed in the model's IODDFinder data and
 * reports a per-device outcome back into it. On load the view's text is filled with one device
 * name per line. The search walks DeviceNames, VendorIDs and DeviceIDs as parallel lists by index
 * and requests each device's archive from the IODDfinder web API with an API key header. Each
 * response is saved under DownloadPath, skipped as a duplicate, or marked failed. The collected
 * Filenames and Messages lists then replace the model's lists before the window passed as the
 * command parameter closes.
 */
using DevExpress.Mvvm;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Windows;

namespace IOLConfig
{
    public class IODDFinderVM : ViewModelCommon
    {
        #region Private Members

        private Model _model;   //ref to data model

        private string _devicesWithIODDNotLoaded;

        #endregion

        #region Public Properties

        /// <summary>
        /// Local model reference
        /// </summary>
        public Model TheModel
        {
            get { return _model; }
            set
            {
                _model = value;
                RaisePropertiesChanged("TheModel");
            }
        }

        public string DevicesWithIODDNotLoaded
        {
            get { return _devicesWithIODDNotLoaded; }
            set
            {
                _devicesWithIODDNotLoaded = value;
                RaisePropertiesChanged("DevicesWithIODDNotLoaded");
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// This will fill in the list of devices whose IODD is not loaded
        /// </summary>
        public DelegateCommand IODDFinderDlgLoadedCmd { get; private set; }

        /// <summary>
        /// This will ask IO-Link website to find IODD for the devices
        /// </summary>
        public DelegateCommand<object> SearchForIODDCmd { get; private set; }

        /// <summary>
        /// This will close the IODD Finder window
        /// </summary>
        public DelegateCommand<object> CloseIODDFinderWindowCmd { get; private set; }
        #endregion

        #region Constructor

        public IODDFinderVM()
        {
            IODDFinderDlgLoadedCmd = new DelegateCommand(IODDFinderDlgLoadedCmdImpl);
            SearchForIODDCmd = new DelegateCommand<object>(SearchForIODDCmdImpl);
            CloseIODDFinderWindowCmd = new DelegateCommand<object>(CloseIODDFinderWindowCmdImpl);
        }

        #endregion

        #region Command Implementation

        private void IODDFinderDlgLoadedCmdImpl()
        {
            //Initialize DevicesWithIODDNotLoaded
            string tmp = "";
            // Each name is followed by CRLF, e.g. names A and B give "A\r\nB\r\n".
            for (int i = 0; i < TheModel.IODDFinder.DeviceNames.Count; i++)
            {
                tmp += TheModel.IODDFinder.DeviceNames[i] + "\r\n";
            }
            DevicesWithIODDNotLoaded = tmp;
        }

        /// <summary>
        /// The request address is these three parts with the vendor ID and device ID inserted
        /// between them.
        /// </summary>
        private readonly string URI_PART1 = "https://ioddfinder.io-link.com/api/ioddarchive?vendorId=";
        private readonly string URI_PART2 = "&deviceId=";
        private readonly string URI_PART3 = @"&ioLinkRev=1.1&format=xml";

        /// <summary>
        /// Header name and value added to every request.
        /// </summary>
        private readonly string REQ_HEADER_NAME = "X-API-KEY";
        private readonly string REQ_HEADER_DESC = "YOUR_IODDFINDER_API_KEY";

        /// <summary>
        /// async void: devices are fetched one after another, each awaited before the next, and the
        /// model's lists are replaced only after the whole loop.
        /// </summary>
        private async void SearchForIODDCmdImpl(object param)
        {
            var ioddFinderWindow = param as Window;

            List<string> _tmpFilenames = new List<string>();
            List<string> _tmpMessages = new List<string>();
            List<string> _devIDsWithCreatedIODD = new List<string>();

            // VendorIDs and DeviceIDs need at least as many entries as DeviceNames, since all
            // three are read at index i.
            for (int i = 0; i < TheModel.IODDFinder.DeviceNames.Count; i++)
            {
                using HttpClient client = new HttpClient();
                // The client created for each device is disposed at the end of its iteration by
                // the using declaration.
                string requestUri = URI_PART1 + TheModel.IODDFinder.VendorIDs[i] + URI_PART2 + TheModel.IODDFinder.DeviceIDs[i] + URI_PART3;

                client.DefaultRequestHeaders.Add(REQ_HEADER_NAME, REQ_HEADER_DESC);

                // A site that cannot be reached counts like a refused request: the device's IODD
                // is then loaded by hand.
                HttpResponseMessage getResponse = null;
                try
                {
                    getResponse = await client.GetAsync(requestUri);
                }
                catch (HttpRequestException)
                {
                }
                catch (System.Threading.Tasks.TaskCanceledException)
                {
                }

                // Only status 200 counts as found; any other status, or no response at all, takes
                // the Fail path.
                if (getResponse != null && getResponse.StatusCode.Equals(HttpStatusCode.OK))
                {
                    var getResult = getResponse.Content;

                    string currentDeviceID = TheModel.IODDFinder.DeviceIDs[i];
                    // Characters not allowed in file names split the device name and are replaced
                    // by underscores, e.g. name "A/B" with device ID 42 gives "A_B_42_v1.1.xml".
                    string filename = String.Join("_", TheModel.IODDFinder.DeviceNames[i].Split(Path.GetInvalidFileNameChars())) + "_" + currentDeviceID + @"_v1.1.xml";
                    // DownloadPath is joined by plain concatenation, so it has to end with a
                    // directory separator.
                    string newPath = TheModel.IODDFinder.DownloadPath + filename;

                    // The filename is recorded even when the file is skipped below, keeping one
                    // entry per device.
                    _tmpFilenames.Add(filename);

                    //The website sometimes returns two IODD files for the same device ID
                    if ((!File.Exists(newPath)) && (!_devIDsWithCreatedIODD.Contains(currentDeviceID)))
                    {
                        using (FileStream fs = new FileStream(newPath, FileMode.Create))
                        {
                            // The response body is streamed straight into the file, and the stream
                            // is closed before Success is recorded.
                            await getResult.CopyToAsync(fs);
                        }

                        _tmpMessages.Add("Success");
                        _devIDsWithCreatedIODD.Add(currentDeviceID);
                    }
                    else
                    {
                        _tmpMessages.Add("Skip");
                    }
                }
                else
                {                    
                    string str = TheModel.IODDFinder.DeviceNames[i];
                    MessageBox.Show($"Unable to get IODD file for device {str}. IODD will have to be loaded manually.", "No Response", MessageBoxButton.OK, MessageBoxImage.Warning);

                    // Failed devices add an empty filename with their message, so Filenames stays in
                    // step with Messages.
                    _tmpFilenames.Add("");
                    _tmpMessages.Add("Fail");
                }
                // The response is null when the request threw, hence the null-conditional dispose.
                getResponse?.Dispose();
            }            
            // The lists are replaced as a whole and line up with DeviceNames by index; Messages
            // holds Success, Skip or Fail for each device.
            TheModel.IODDFinder.Filenames = _tmpFilenames;
            TheModel.IODDFinder.Messages = _tmpMessages;
            
            // The window closes only after every device has been tried.
            ioddFinderWindow.Close();
        }

        private void CloseIODDFinderWindowCmdImpl(object param)
        {
            // Closing here leaves the model's Filenames and Messages untouched.
            var ioddFinderWindow = param as Window;

            ioddFinderWindow.Close();
        }

        #endregion
    }
}
