/*
 * Declares two device contracts for connecting, reading and writing configuration as strings, and
 * exposing communication traffic as an observable string collection.
 */
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Threading.Tasks;

namespace EvdaRa
{
    public interface IDevice
    {
        string DeviceName();
        bool Connected { get; set; }
        Task<bool> ConnectAsync(byte address, Parity parity, int timeoutMsec, int baudRate, int retries, string connectionType, string commPort, string protocol);
        string ReadConfiguration();
        bool Configure(string configStr);
        ObservableCollection<string> GetCommsTraffic();
    }
    public interface IDeviceEx
    {
        string DeviceName();
        bool Connected { get; set; }
        /// <summary>
        /// Unlike IDevice.ConnectAsync, this returns a string instead of a bool and also takes an
        /// IP address, port and slave ID.
        /// </summary>
        Task<string> ConnectAsync(byte address, Parity parity, int timeoutMsec, int baudRate, int retries, string connectionType, string commPort, string ipAddr, int ipPort, int slaveID);
        string ReadConfiguration();
        bool Configure(string configStr);
        ObservableCollection<string> GetCommsTraffic();
    }
}
