/*
 * Holds panorama data: PanoramaAssignInfo lists box cameras by UUID and parent UUID, and
 * PanoramaMapInfo gives a validity flag with a map file path.
 */
using System;
using System.Collections.Generic;

namespace CommonLib.Control
{
    [Serializable]
    public class PanoramaAssignInfo : BaseCommand
    {
        [Serializable]
        public class PanoramaAssignCamInfo
        {
            public Guid m_BoxCamUuid;
            public Guid m_BoxCamParentUuid;
        }

        public List<PanoramaAssignCamInfo> m_lstPanoramaAssignCamInfo = new List<PanoramaAssignCamInfo>();

        /// <summary>
        /// This is a shallow copy, so the camera list is shared with the original.
        /// </summary>
        public PanoramaAssignInfo Copy()
        {
            return (PanoramaAssignInfo)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class PanoramaMapInfo : BaseCommand
    {
        public bool m_bIsValid;
        /// <summary>
        /// Starts as string.Empty, so the path is not null on a new object.
        /// </summary>
        public string m_strMapFilePath = string.Empty; 
        
        public PanoramaMapInfo Copy()
        {
            return (PanoramaMapInfo)this.MemberwiseClone();
        }
    }
}
