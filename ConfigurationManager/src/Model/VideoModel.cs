/*
 * Builds the option lists for one video profile's settings from the codec capabilities the device
 * reported. Every lookup starts from CodecInfo, the first entry of m_VideoGetInfo.m_lstCodecInfo,
 * and each list comes back empty when there is none. The frame-rate limit and bitrate bounds pick
 * the resolution at the 1-based m_nResolutionValue. Each list property builds a new
 * ObservableCollection on every read, so it reflects the current profile data but raises no change
 * of its own.
 */
using System.Collections.ObjectModel;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;

namespace ConfigurationManager.Model
{
    public class VideoModel : UnitModel
    {
        public VideoProfileInfo videoProfileInfo;

        public VideoModel(VideoProfileInfo videoInfo, BaseUnit unit)
        {
            BaseUnit = unit;
            this.videoProfileInfo = videoInfo;
            unitModelType = true;
        }

        public uint ProfileID
        {
            get { return videoProfileInfo.m_nProfile; }
            // The (ushort) cast keeps the low 16 bits in an unchecked context, so 65537 would
            // store 1; no change is raised.
            set { videoProfileInfo.m_nProfile = (ushort)value; }
        }

        public string Name
        {
            get
            {
                // The profile number is used as the display name, and assignments to Name are
                // discarded.
                return videoProfileInfo.m_nProfile.ToString();
            }
            set { }
        }

        public CODEC_TYPE VideoCodec
        {
            get { return videoProfileInfo.m_nVideoCodec; }
            set { videoProfileInfo.m_nVideoCodec = value; }
        }

        public CodecInfo CodecInfo
        {
            get
            {
                // Only the first codec entry is used; the result is null when the device reported
                // none.
                if (videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo.Count > 0)
                    return videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0];
                else
                    return null;
            }
        }

        public ObservableCollection<string> LstResolution
        {
            get
            {
                ObservableCollection<string> lstResolution = new ObservableCollection<string>();
                
                if (CodecInfo != null)
                {
                    var lstCameraResolution = CodecInfo.m_lstResolutionInfo;
                    for (int i = 0; i < lstCameraResolution.Count; i++)
                    {
                        // Each entry reads as width * height, for example "1920 * 1080", in the
                        // codec's own order.
                        lstResolution.Add(lstCameraResolution[i].m_nWidth + " * " + lstCameraResolution[i].m_nHeight);
                    }
                }
                return lstResolution;
            }
        }

        public ObservableCollection<string> LstFrameRate
        {
            get
            {
                ObservableCollection<string> lstFrameRate = new ObservableCollection<string>();

                if (CodecInfo != null)
                {
                    var framerateInfo = CodecInfo.m_lstFrameRateInfo;
                    for (int i = 0; i < framerateInfo.Count; i++)
                    {
                        // Each stored rate is divided by 1000 for display, so 30000 appears as
                        // "30".
                        lstFrameRate.Add((framerateInfo[i]/1000).ToString());
                    }
                }
                return lstFrameRate;
            }
        }

        public ObservableCollection<string> LstFrameRate_MaxFR
        {
            get
            {
                ObservableCollection<string> lstFrameRate = new ObservableCollection<string>();
                if (CodecInfo != null)
                {
                    var resolutionInfo = CodecInfo.m_lstResolutionInfo;
                    if (resolutionInfo.Count > 0)
                    {
                        // m_nResolutionValue is a 1-based position in the resolution list, so 0 or
                        // a value above the count indexes outside the list and throws.
                        CameraResolution cameraResolution = resolutionInfo[CodecInfo.m_nResolutionValue - 1];

                        // Offers every whole rate from 1 up to the maximum: a maximum of 30000
                        // yields "1" through "30", and a maximum under 1000 yields an empty list.
                        uint maxFR = cameraResolution.m_nMaxFramerate / 1000;
                        for (int i = 1; i <= maxFR; i++)
                            lstFrameRate.Add(i.ToString());
                    }
                }
                return lstFrameRate;
            }
        }

        public ObservableCollection<string> LstQuality
        {
            get
            {
                ObservableCollection<string> lstQid = new ObservableCollection<string>();

                if (CodecInfo != null)
                {
                    var qualityCount = CodecInfo.m_nQualityCount;
                    // Quality levels are offered as "1" up to the count; a count of 0 gives an
                    // empty list.
                    for (int i = 1; i <= qualityCount; i++)
                    {
                        lstQid.Add(i.ToString());
                    }
                }
                return lstQid;
            }
        }

        public ObservableCollection<string> LstCompress
        {
            get
            {
                ObservableCollection<string> lstCompress = new ObservableCollection<string>();
                
                if (CodecInfo != null)
                {
                    var compressCount = CodecInfo.m_nCompressCount;
                    // With exactly one compression level the list holds the current compression
                    // value itself; otherwise it counts "1" up to the count, and 0 gives an empty
                    // list.
                    if (compressCount == 1)
                    {
                        string compress = videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nCompressValue.ToString();
                        lstCompress.Add(compress);
                    }
                    else
                    {
                        for (int i = 1; i <= compressCount; i++)
                        {
                            lstCompress.Add(i.ToString());
                        }
                    }
                }
                return lstCompress;
            }
        }

        public ushort BitrateCount
        {
            get
            {
                // 0 when no codec entry exists.
                if (CodecInfo != null)
                    return CodecInfo.m_nBitrateControlCount;
                else
                    return 0;
            }
        }

        public ObservableCollection<string> LstBitrateCtrl
        {
            get
            {
                ObservableCollection<string> lstBitrateCtrl = new ObservableCollection<string>();
                if (CodecInfo != null)
                {
                    // Only a count of 2 produces entries, "VBR" then "CBR"; every other count, 1
                    // included, leaves the list empty.
                    if (CodecInfo.m_nBitrateControlCount == 0)
                        return lstBitrateCtrl;

                    if (CodecInfo.m_nBitrateControlCount == 2)
                    {
                        //VBR/CBR
                        lstBitrateCtrl.Add("VBR");
                        lstBitrateCtrl.Add("CBR");
                    }
                }
                return lstBitrateCtrl;
            }
        }

        public uint BitrateValue
        {
            // Goes to the first codec entry directly, so at least one codec entry must exist
            // before this is read or set.
            get { return videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue; }
            set 
            {
                this.videoProfileInfo.m_VideoGetInfo.m_lstCodecInfo[0].m_nBitrateValue = value;
                RaisePropertyChanged("BitrateValue");
            }
        }

        /// <summary>
        /// Like the VBR bounds this returns 0 when no codec is reported; it uses the same 1-based
        /// resolution index as LstFrameRate_MaxFR.
        /// </summary>
        public uint m_nMinCBRBitrate
        {
            get
            {
                if (CodecInfo == null)
                    return 0;

                var resolutionInfo = CodecInfo.m_lstResolutionInfo;
                if (resolutionInfo.Count > 0)
                {
                    CameraResolution cameraResolution = resolutionInfo[CodecInfo.m_nResolutionValue - 1];

                    return cameraResolution.m_nMinCBRBitrate;
                }
                return 0;
            }
        }

        /// <summary>
        /// Same lookup as m_nMinCBRBitrate, returning the selected resolution's upper CBR bound, or
        /// 0 without a codec or resolutions.
        /// </summary>
        public uint m_nMaxCBRBitrate
        {
            get
            {
                if (CodecInfo == null)
                    return 0;

                var resolutionInfo = CodecInfo.m_lstResolutionInfo;
                if (resolutionInfo.Count > 0)
                {
                    CameraResolution cameraResolution = resolutionInfo[CodecInfo.m_nResolutionValue - 1];

                    return cameraResolution.m_nMaxCBRBitrate;
                }
                return 0;
            }
        }

        /// <summary>
        /// Same lookup, returning the selected resolution's lower VBR bound.
        /// </summary>
        public uint m_nMinVBRBitrate
        {
            get
            {
                if (CodecInfo == null)
                    return 0;

                var resolutionInfo = CodecInfo.m_lstResolutionInfo;
                if (resolutionInfo.Count > 0)
                {
                    CameraResolution cameraResolution = resolutionInfo[CodecInfo.m_nResolutionValue - 1];

                    return cameraResolution.m_nMinVBRBitrate;
                }
                return 0;
            }
        }

        /// <summary>
        /// Upper VBR bound of the selected resolution, with the same 0 fallbacks.
        /// </summary>
        public uint m_nMaxVBRBitrate
        {
            get
            {
                if (CodecInfo == null)
                    return 0;

                var resolutionInfo = CodecInfo.m_lstResolutionInfo;
                if (resolutionInfo.Count > 0)
                {
                    CameraResolution cameraResolution = resolutionInfo[CodecInfo.m_nResolutionValue - 1];

                    return cameraResolution.m_nMaxVBRBitrate;
                }
                return 0;
            }
        }

        public ObservableCollection<string> LstGOP
        {
            get
            {
                ObservableCollection<string> gopSize = new ObservableCollection<string>();

                if (CodecInfo != null)
                {
                    int min = CodecInfo.m_nGOPSizeMin;
                    int max = CodecInfo.m_nGOPSizeMax;
                    // Both bounds are inclusive: a range of 1 to 3 gives "1", "2", "3", and a
                    // minimum above the maximum gives an empty list.
                    for (int i = min; i <= max; i++)
                        gopSize.Add(i.ToString());
                }
                return gopSize;
            }
        }
    }
}
