/*
 * Contract for saving, loading and restoring factory-default configuration by file name.
 */
namespace EvdaRa
{
    public interface IDeviceVM
    {
        void SaveConfig(string filename);
        void LoadConfig(string filename);
        void LoadFactoryDefault();
    }
}
