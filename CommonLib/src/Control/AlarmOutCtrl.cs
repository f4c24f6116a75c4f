/*
 * Command message carrying one status value, tagged for command-type JSON output.
 */
using System;
using Newtonsoft.Json;
using CommonLib.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class AlarmOutCtrl : BaseCommand
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Status")]
        public Int32 m_nStatus;

        public AlarmOutCtrl()
        {
        }
    }
}
