/*
 * Contract for numbered command exchange and config file transfer, plus PercentDone for progress.
 */
using System.Threading.Tasks;

namespace EvdaRa
{
    public interface IGatewayDevice
    {
        Task<string> SendRcvBasicApiCmdAsync(int cmdNum, string msg);
        Task<string> SendConfigFile(string fileText);
        Task<string> GetConfigFile(int filesize);
        int PercentDone();
    }
}
