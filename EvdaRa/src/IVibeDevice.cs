/*
 * Queries returning band, axis and RPM data as strings, plus a factory reset returning success and
 * PercentDone.
 */
using System.Threading.Tasks;

namespace EvdaRa
{
    public interface IVibeDevice
    {
        Task<string> GetRPMandFreq();
        Task<string> GetSpectralBand();
        Task<string> GetAxisData();
        Task<string> GetAllBandData();
        Task<bool> FactoryReset();
        int PercentDone();
    }
}
