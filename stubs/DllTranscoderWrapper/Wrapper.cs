// Stand-in for DllTranscoderWrapper, the product's wrapper around its native video transcoder.
// This machine has no transcoder: it is never available, transcoding is always skipped, and media
// given to InputMedia comes back unchanged through the output delegate, in every profile slot.
using CommonLib;
using CommonLib.IManager;

namespace DllTranscoderWrapper
{
    /// <summary>
    /// Receives the transcoder's output: one media object per profile (high, middle, low).
    /// </summary>
    public delegate int DeleOnTranscodedMedia(MediaObj MedObjHigh, MediaObj MedObjMid, MediaObj MedObjLow);

    public class Wrapper
    {
        private DeleOnTranscodedMedia m_OnMedia;

        public Wrapper(bool bUseHardware, int nThreadCount)
        {
        }

        /// <summary>
        /// Whether the transcoder can take one more stream within the CPU and memory caps (percent).
        /// </summary>
        public bool IsAvailable(int nMaxCpuUsage, int nMaxMemoryUsage)
        {
            return false;
        }

        public bool IsSkipTranscoding()
        {
            return true;
        }

        /// <summary>
        /// Whether the profile would be larger than the source; media passed through never is.
        /// </summary>
        public bool IsUpscaleTranscoding(TRANSCODER_PROFILE_TYPE nProfileType, MediaObj MedObj)
        {
            return false;
        }

        public void SetDeleOnMedia(DeleOnTranscodedMedia OnMedia)
        {
            m_OnMedia = OnMedia;
        }

        public int InputMedia(MediaObj MedObj, TRANSCODER_PROFILE_TYPE nProfileType)
        {
            DeleOnTranscodedMedia onMedia = m_OnMedia;
            return onMedia != null ? onMedia(MedObj, MedObj, MedObj) : -1;
        }

        public void Destroy()
        {
            m_OnMedia = null;
        }
    }
}
