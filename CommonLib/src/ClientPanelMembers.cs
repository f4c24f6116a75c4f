using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CommonLib
{
    /// <summary>
    /// A site's place in a federation and the order of its devices in the trees.
    /// </summary>
    public partial class Site
    {
        /// <summary>
        /// The management server (federation system) the site belongs to; Guid.Empty for this one.
        /// </summary>
        public Guid SystemGuid = Guid.Empty;
        /// <summary>
        /// The top site of a federated system.
        /// </summary>
        public bool IsTopSite;
        public List<Ordering> m_lstOrdering = new List<Ordering>();

        /// <summary>
        /// The place of one device of the site.
        /// </summary>
        [Serializable]
        public class Ordering
        {
            public Guid m_nDeviceID;
            public uint m_nOrderingNumber;

            /// <summary>
            /// The device, as the trees also name it.
            /// </summary>
            [JsonIgnore]
            public Guid m_nUID
            {
                get { return m_nDeviceID; }
                set { m_nDeviceID = value; }
            }

            [JsonIgnore]
            public Guid m_nChUid
            {
                get { return m_nDeviceID; }
                set { m_nDeviceID = value; }
            }
        }
    }

    public partial class RequestObj
    {
        /// <summary>
        /// The tree node (unit) the request was made for; the answer carries it back.
        /// </summary>
        public Guid m_nNodeUuid;
    }

    /// <summary>
    /// The AUX outputs and the day/night control of the AUX panel: how many outputs, their IDs and
    /// names, and the menu names.
    /// </summary>
    public static partial class INI_VALUE
    {
        public static int nAUXCount = 0;
        public static List<int> LIST_AUX_ID = new List<int>();
        public static List<string> LIST_AUX_NAME = new List<string>();
        public static bool bDayNightEnable = false;
        public static string AUX_ALL_ON_NAME = "AUX all on";
        public static string AUX_ALL_OFF_NAME = "AUX all off";
        public static string DAY_NIGHT_CTRL_NAME = "Day/Night";
        public static string DAY_NIGHT_ALL_CTRL_NAME = "Day/Night all";
        public static string COLOR_MODE_NAME = "Color";
        public static string BW_MODE_NAME = "B/W";
        public static string AUTO_MODE_NAME = "Auto";
    }
}

namespace CommonLib.Channels
{
    public partial class SystemInfo
    {
        /// <summary>
        /// Device nodes name their cameras by the second name.
        /// </summary>
        public bool m_bViewCamName2;
    }

    public partial class FederationSiteInfo
    {
        public SyncInfo syncObj = new SyncInfo();

        /// <summary>
        /// Whether the last synchronisation with the site's server succeeded.
        /// </summary>
        [Serializable]
        public partial class SyncInfo
        {
            public bool lastSyncStatus = true;
        }
    }

    public partial class Recorder
    {
        /// <summary>
        /// The camera a POS device records with.
        /// </summary>
        public Guid PO_Camera_Uuid = Guid.Empty;

        public Recorder(Guid uuid, Guid parent_uuid)
            : this(uuid, parent_uuid, RECORDER_TYPE.NONE)
        {
        }
    }
}
