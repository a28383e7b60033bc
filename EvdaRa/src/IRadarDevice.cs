/*
 * Only the spectrum and targets calls take a CancellationToken; the other queries take no token
 * and return strings, raw bytes or peak values.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace EvdaRa
{
    public interface IRadarDevice
    {
        Task<List<RadarPoint>> GetSpectrumAsync(CancellationToken token);
        Task<List<float>> GetTargetsAsync(CancellationToken token);
        Task<string> GetThresholds();
        Task<string> GetParameters();
        Task<string> GetOutputStates();
        Task<string> GetDeviceInfo();
        Task<List<Byte>> GetDeviceInfoRaw();
        Task<List<float>> GetPeaks();
    }
}
