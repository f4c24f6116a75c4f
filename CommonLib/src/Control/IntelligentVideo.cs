/*
 * Models a forensic search over recorded video analytics. A search holds a time range, a
 * detection-area type, an optional track, polygon detection areas, virtual rules and the reports
 * found. Each area and rule carries an enable flag and a list of float points. A report ties a
 * detected object ID to a rule ID, an event time and event types. Copy on ForensicSearch is
 * shallow, so its three lists are shared with the original.
 */
using System;
using System.Collections.Generic;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class ForensicSearch : BaseCommand
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("StartTime")]
        public SYSTEM_TIME m_tStart;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("EndTime")]
        public SYSTEM_TIME m_tEnd;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("DetectAreaType")]
        public IV_RULE_DETECTION_AREA_TYPE m_nDetectionAreaType;
        /// <summary>
        /// Defaults to -1 so that an unset track is distinct from track 0, as in
        /// HeatmapGridSearchQuery.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("TrackID")]
        public int m_nTrackID = -1;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("DetectArea")]
        public List<DetectionArea> m_lstDetectionArea = new List<DetectionArea>();
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("RuleList")]
        public List<VirtualRule> m_lstVirtualRule = new List<VirtualRule>();
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Report")]
        public List<ForensicSearchReport> m_lstReport = new List<ForensicSearchReport>();
        public ForensicSearch Copy()
        {
            return (ForensicSearch)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Area polygons are built from POINTF float points. An area whose m_bEnable is false is still
    /// carried in the list.
    /// </summary>
    [Serializable]
    public class DetectionArea
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Enable")]
        public bool m_bEnable;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("PointList")]
        public List<POINTF> m_lstPoint = new List<POINTF>();
    }

    [Serializable]
    public class VirtualRule
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("RuleID")]
        public uint m_nRuleID;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("RuleType")]
        public IV_RULE_TYPE m_nIvRuleType;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("DetectType")]
        public IV_RULE_DETECT_TYPE m_nIvRuleDetectType;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Enable")]
        public bool m_bEnable;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("PointList")]
        public List<POINTF> m_lstPoint = new List<POINTF>();
    }

    [Serializable]
    public class ForensicSearchReport
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ID")]
        public uint m_nVaObjectID;
        /// <summary>
        /// Uses the same RuleID JSON name as VirtualRule.m_nRuleID, so a report refers to its rule
        /// by number, not by object reference.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("RuleID")]
        public uint m_nRuleID;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("EventTime")]
        public SYSTEM_TIME m_tEvent;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("EventType")]
        public EVENT_TYPE m_nEventType;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("IVEventType")]
        public IV_EVENT_TYPE m_nIvEventType;
    }
}
