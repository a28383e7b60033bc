/*
 * Sends IP configuration to the connected device over MainViewModel._commsInterface using
 * DXMProtocol messages. The selected option, as an index into SetIPOptions, chooses the mode.
 * Static IP sends the entered address, subnet and gateway, while DHCP and XML modes send
 * CLEAR_SETTINGS_MSG for all three. Each mode then sends an addressing-mode command. The outcome
 * is recorded in TheModel.SetIPAddressInfo and shown in a message box, and the window closes only
 * on success.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace IOLConfig
{
    public class SetIPAddressVM : ViewModelCommon
    {
        #region PrivateVariables
        private Model _model;
        private string _newIPAddress;
        private string _newSubnet;
        private string _newGateway;
        private int _setIPOptionIndex;
        private bool _staticIPVis;
        /// <summary>
        /// Command numbers placed in TXCommand; the first three carry an address string, and
        /// SET_IP_SETTING_CMD carries one of the mode messages below.
        /// </summary>
        private const int SET_IP_ADDRESS_CMD = 48;
        private const int SET_SUBNET_CMD = 49;
        private const int SET_GATEWAY_CMD = 50;
        private const int SET_IP_SETTING_CMD = 68;
        private const string FOLLOW_XML_MSG = "0";
        private const string STATIC_IP_MSG = "48";
        private const string DHCP_MSG = "49";
        /// <summary>
        /// Sent for the address, subnet and gateway in the DHCP and XML modes instead of user
        /// input.
        /// </summary>
        private const string CLEAR_SETTINGS_MSG = "255.255.255.255";
        #endregion

        #region PublicProperties
        /// <summary>
        /// Unlike the other notifying properties, this setter and the three address setters below
        /// raise no change notification.
        /// </summary>
        public Model TheModel
        {
            get { return _model; }
            set { _model = value; }
        }
        public string NewIPAddress
        {
            get { return _newIPAddress;}
            set { _newIPAddress = value;}
        }
        public string NewSubnet
        {
            get { return _newSubnet;}
            set { _newSubnet = value;}
        }
        public string NewGateway
        {
            get { return _newGateway;}
            set { _newGateway = value;}
        }
        /// <summary>
        /// Order must match SetIPOptionsEnum, because SetIPOptionIndex is compared directly against
        /// the enum's integer values.
        /// </summary>
        private string[] _setIPOptions = { "Static IP", "DHCP", "Follow DXM XML Settings" };
        public string[] SetIPOptions
        {
            get { return _setIPOptions; }
            set { _setIPOptions = value; RaisePropertiesChanged("SetIPOptions");}
        }
        public int SetIPOptionIndex
        {
            get { return _setIPOptionIndex;}
            set { _setIPOptionIndex = value; RaisePropertiesChanged("SetIPOptionIndex"); }
        }
        public bool StaticIPVis
        {
            get { return _staticIPVis;}
            set { _staticIPVis = value; RaisePropertiesChanged("StaticIPVis"); }
        }
        private enum SetIPOptionsEnum
        {
            StaticIP,
            DHCP,
            XML,
        }
        #endregion

        #region Commands
        public DevExpress.Mvvm.DelegateCommand<object> ChangeIPSettingsCmd { get; private set; }
        public DevExpress.Mvvm.DelegateCommand SetIPOptionIndexChangedCMD { get; private set; }
        #endregion

        public SetIPAddressVM()
        {
            ChangeIPSettingsCmd = new DevExpress.Mvvm.DelegateCommand<object>(ChangeIPSettingsCmdImpl);
            SetIPOptionIndexChangedCMD = new DevExpress.Mvvm.DelegateCommand(SetIPOptionIndexChangedCMDImpl);
            // Starts in Static IP mode with the address fields visible.
            SetIPOptionIndex = 0;
            StaticIPVis = true;
        }

        /// <summary>
        /// Shows the static address fields only for index 0; any other index hides them.
        /// </summary>
        private void SetIPOptionIndexChangedCMDImpl()
        {
            int selectedOption = SetIPOptionIndex;
            switch(selectedOption)
            {
                case 0 : { StaticIPVis = true;break; }
                default: { StaticIPVis = false; break; }
            }
        }

        private async void ChangeIPSettingsCmdImpl(object param)
        {
            bool ipAddressUpdated;
            bool subnetUpdated;
            bool gatewayUpdated;
            bool ipSettingUpdated;
            Window window = param as Window;

            switch (SetIPOptionIndex)
            {
                case ((int)SetIPOptionsEnum.StaticIP):
                    {
                        // The four commands are awaited in order, and each is sent even if an
                        // earlier one failed.
                        ipAddressUpdated = await ChangeIPSetting(SET_IP_ADDRESS_CMD, NewIPAddress);
                        subnetUpdated = await ChangeIPSetting(SET_SUBNET_CMD, NewSubnet);
                        gatewayUpdated = await ChangeIPSetting(SET_GATEWAY_CMD, NewGateway);
                        ipSettingUpdated = await ChangeIPSetting(SET_IP_SETTING_CMD, STATIC_IP_MSG);
                        // Records whether the address was set by hand: true only in Static IP
                        // mode, false in both other modes.
                        TheModel.SetIPAddressInfo.ManuallySetIP = true;
                        break;
                    }
                case ((int)SetIPOptionsEnum.DHCP):
                    {
                        ipAddressUpdated = await ChangeIPSetting(SET_IP_ADDRESS_CMD, CLEAR_SETTINGS_MSG);
                        subnetUpdated = await ChangeIPSetting(SET_SUBNET_CMD, CLEAR_SETTINGS_MSG);
                        gatewayUpdated = await ChangeIPSetting(SET_GATEWAY_CMD, CLEAR_SETTINGS_MSG);
                        ipSettingUpdated = await ChangeIPSetting(SET_IP_SETTING_CMD, DHCP_MSG);
                        TheModel.SetIPAddressInfo.ManuallySetIP = false;
                        break;
                    }
                default:
                    {
                        ipAddressUpdated = await ChangeIPSetting(SET_IP_ADDRESS_CMD, CLEAR_SETTINGS_MSG);
                        subnetUpdated = await ChangeIPSetting(SET_SUBNET_CMD, CLEAR_SETTINGS_MSG);
                        gatewayUpdated = await ChangeIPSetting(SET_GATEWAY_CMD, CLEAR_SETTINGS_MSG);
                        ipSettingUpdated = await ChangeIPSetting(SET_IP_SETTING_CMD, FOLLOW_XML_MSG);
                        TheModel.SetIPAddressInfo.ManuallySetIP = false;
                        break;
                    }

            }
            // Success requires all four commands to report no error; one failure marks the whole
            // change as "Fail".
            if (ipAddressUpdated == true && subnetUpdated == true && gatewayUpdated == true && ipSettingUpdated == true)
            {

                TheModel.SetIPAddressInfo.Message = "Success";
                // Only the Static IP mode copies the entered addresses into the model.
                if (SetIPOptionIndex == (int)SetIPOptionsEnum.StaticIP)
                {
                    TheModel.SetIPAddressInfo.NewIPAddress = NewIPAddress;
                    TheModel.SetIPAddressInfo.NewSubnet = NewSubnet;
                    TheModel.SetIPAddressInfo.NewGateway = NewGateway;
                }
            }
            else  
            {
                TheModel.SetIPAddressInfo.Message = "Fail";
            }

            // Branches on the message string just stored, so it follows the decision made above.
            if (TheModel.SetIPAddressInfo.Message == "Success")
            {


                MessageBox.Show("IP address successfully updated. Please power cycle your device after being disconnected.", "IP Address Updated",
                                 MessageBoxButton.OK, MessageBoxImage.Information);
                window.Close();
            }
            else
            {
                 
                MessageBox.Show("Failed to update IP address. Please check connection.", "IP Address Failed to Update",
                                     MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Sends a single command on the calling thread and wraps the result in an already
        /// completed task, so each await in ChangeIPSettingsCmdImpl continues at once.
        /// </summary>
        private Task<bool >ChangeIPSetting(int command, string message)
        {
            List<CommsLib.IMessage> messageList = new List<CommsLib.IMessage>();
            CommsLib.DXMProtocol setComms = new CommsLib.DXMProtocol(MainViewModel._commsInterface)
            {
                MessageFormat = CommsLib.Comms.PacketFormat.Binary,
            };
            try
            {
                setComms.TXCommand = command;
                setComms.TXMessage = message;
                messageList.Add(setComms);
                setComms.Send(messageList);

                // The result is true only when the reply status is noError.
                if (setComms.RXStatus == CommsLib.Comms.Errors.noError)
                    return Task.FromResult(true);
                else
                    return Task.FromResult(false);
            }
            catch (Exception ex)
            {
                // On an exception, tags the report with the OS user name and the connected product
                // name, sends it through Utils.SendSentryMessage, and returns false.
                Dictionary<string, string> tag_map = new Dictionary<string, string>
                {
                    { "Username", Environment.UserName },
                    { "Device" , TheModel.IOLMasterData.ProductName },
                };
                Utils.SendSentryMessage(tag_map, "Prod  Failed to set IP address in function ChangeIPSettingsCmdImpl. Exception: " + ex);
                return Task.FromResult(false);

            }
        }
    }
}
