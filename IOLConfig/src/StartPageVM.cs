/*
 * Backs the start page: holds the shared Model and device, loads the splash and banner images when
 * the window has loaded, and turns the connect button into a ModbusDeviceConnect event carrying
 * "Connect". What happens on connect is left to whoever subscribes to that event.
 */
using EvdaRa;
using System;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IOLConfig
{
    public class StartPageVM : ViewModelCommon
    {
        #region PrivateVariables
        private ImageSource _IOLStartupJPEG;
        /// <summary>
        /// Folder name inserted between "C:\" and "\IOLConfig\" when the image paths are built; set
        /// it before the window's loaded command runs.
        /// </summary>
        public string ProgFilesFolder = string.Empty;
        private Model _theModel;
        private IDeviceEx _mainDevice;
        private CancellationTokenSource _source;
        private CancellationToken _token;
        private ImageSource _bannerLogoSrcLoc;
        private bool _showSpinner;
        #endregion

        #region PublicProperties
        #region Port Class Properties?
        public ImageSource IOLStartupJPEG
        {
            get { return _IOLStartupJPEG; }
            set { _IOLStartupJPEG = value; RaisePropertyChanged("IOLStartupJPEG"); }
        }
        public ImageSource BannerLogoSrcLoc
        {
            get { return _bannerLogoSrcLoc; }
            set { _bannerLogoSrcLoc = value; RaisePropertyChanged("BannerLogoSrcLoc"); }
        }
        public bool ShowSpinner
        {
            get { return _showSpinner; }
            set { _showSpinner = value; RaisePropertiesChanged("ShowSpinner"); }
        }
        public Model TheModel
        {
            get => _theModel;
            set { _theModel = value; base.RaisePropertiesChanged("TheModel"); }
        }
        public IDeviceEx MainDevice
        {
            get { return _mainDevice; }
            set { _mainDevice = value; base.RaisePropertiesChanged("MainDevice"); }
        }
        #endregion

        #region Command Objects
        public DevExpress.Mvvm.DelegateCommand LoadedWindowCommand { get; private set; }
        public DevExpress.Mvvm.DelegateCommand<object> StartPageConnectCmd { get; private set; }
        #endregion

        #region EventHandlers
        /// <summary>
        /// Raised by the connect command; subscribers receive "Connect" in the StringEventArgs.
        /// </summary>
        public event EventHandler<StringEventArgs> ModbusDeviceConnect;
        #endregion
        #endregion

        #region EventHandlers
        public void OnModbusDeviceConnect(StringEventArgs e)
        {
            // Copies the delegate to a local first, so a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            EventHandler<StringEventArgs> handler = ModbusDeviceConnect;
            handler?.Invoke(this, e);
        }
        #endregion

        public StartPageVM(Model mod, IDeviceEx dev)
        {
            TheModel = mod;
            // Assigns the backing field directly, so no MainDevice change notification is raised
            // during construction.
            _mainDevice = dev;
            LoadedWindowCommand = new DevExpress.Mvvm.DelegateCommand(LoadedMainWindowImpl);
            StartPageConnectCmd = new DevExpress.Mvvm.DelegateCommand<object>(StartPageConnectCmdImpl);

        }
        #region Main Function Implementation
        #region Commands
        public async void LoadedMainWindowImpl()
        {
            // The images are read from fixed paths on drive C; a missing file makes BitmapImage
            // throw, and the page is then shown without the pictures not yet loaded.
            try
            {
                IOLStartupJPEG = new BitmapImage(new Uri("C:\\" + ProgFilesFolder + "\\IOLConfig\\IOLStartupJPEG.jpg"));

                BannerLogoSrcLoc = new BitmapImage(new Uri("C:\\" + ProgFilesFolder + "\\IOLConfig\\BannerLogo.jpg"));
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Ignores its parameter and only raises ModbusDeviceConnect.
        /// </summary>
        public void StartPageConnectCmdImpl(object param)
        {

            StringEventArgs modbusData = new StringEventArgs("Connect");
            OnModbusDeviceConnect(modbusData);

        }
        #endregion
        #endregion
    }
}
