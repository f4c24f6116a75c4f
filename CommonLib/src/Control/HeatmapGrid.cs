/*
 * Carries heatmap grid dimensions and a search query. The query adds a time range, a time-window
 * option, a motion source and an optional track, and holds result grids of values and colours.
 * Every field is tagged as a command field and has a JSON name. Copy on the query shares both
 * two-dimensional arrays with the original.
 */
using System;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class HeatmapGrid : BaseCommand
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("GridWidth")]
        public int m_nGridWidth;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("GridHeight")]
        public int m_nGridHeight;
        public HeatmapGrid Copy()
        {
            return (HeatmapGrid)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class HeatmapGridSearchQuery : BaseCommand
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("StartTime")]
        public SYSTEM_TIME m_tStart; // 시간대별 이벤트 탐색 시간
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("EndTime")]
        public SYSTEM_TIME m_tEnd; // 시간대별 이벤트 탐색 시간
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("TimeOption")]
        public uint m_nTimeOption; // 시간대별 옵션 0:1시간, 1:8시간, 2:24시간
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("MotionType")]
        public RECORD_TYPE m_nMotionType; //히트맵 생성에 사용할 모션 종류 MOTION:Motion매치율, PRE_ALARM:전후알람(전), POST_ALARM:전후알람(후), EVENT:가상경계 이벤트
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("GridWidth")]
        public int m_nGridWidth;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("GridHeight")]
        public int m_nGridHeight;
        /// <summary>
        /// Defaults to -1 rather than 0, so a query with no track set can be told apart from track
        /// 0.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("TrackID")]
        public int m_nTrackID = -1;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Grid")]
        public int[,] m_arrGrid;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Color")]
        public int[,] m_arrGridColor;
        public HeatmapGridSearchQuery Copy()
        {
            return (HeatmapGridSearchQuery)this.MemberwiseClone();
        }
        /// <summary>
        /// Replaces m_arrGridColor with a new zero-filled array indexed [Width, Height], dropping
        /// any earlier colours. m_arrGrid is left unchanged. For example, SetColorArray(16, 9)
        /// gives 144 cells, with the first index running from 0 to 15.
        /// </summary>
        public void SetColorArray(int Width, int Height)
        {
            m_arrGridColor = new int[Width, Height];
        }
    }
}
