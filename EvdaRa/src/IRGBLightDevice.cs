namespace EvdaRa
{
    /// <summary>
    /// Interface to control the Dual active LED lighting feature.
    /// </summary>
    public interface IRGBLightDevice
    {
        /// <summary>
        /// beginEnd marks whether a preview of the given state data starts or ends.
        /// </summary>
        bool PreviewNewState(string preViewData, bool beginEnd);
        bool PreviewState(int statenum, bool startPrev);
    }

}
