using System;
using System.Collections.Generic;
using Newtonsoft.Json.Serialization;

namespace CommonLib.Json
{
    /// <summary>
    /// Builds contracts that contain only members tagged for one MessageType. Untagged members are
    /// never serialized or populated.
    /// </summary>
    public class JsonContractResolver : DefaultContractResolver
    {
        readonly MessageDistributor distributor;

        public JsonContractResolver(MessageType messageType)
        {
            distributor = new MessageDistributor(messageType);
        }

        protected override IList<JsonProperty> CreateProperties(Type type, Newtonsoft.Json.MemberSerialization memberSerialization)
        {
            IList<JsonProperty> properties = base.CreateProperties(type, memberSerialization);

            // only serializer properties that are annoated with the matching
            List<JsonProperty> propertiesToConvert = new List<JsonProperty>();

            foreach(JsonProperty prop in properties)
            {
                // Properties are matched back to their members by name to read the tag.
                var memberInfo = type.GetMember(prop.UnderlyingName);

                // this check is necessary for processing Dictionary objects
                if (memberInfo.Length == 1)
                {
                    var attribute = memberInfo[0].GetCustomAttributes(typeof(MessageDistributor), true);

                    // this check is necessary for processing properties without custom attribute
                    if (attribute.Length > 0)
                    {
                        if (attribute[0] is MessageDistributor)
                        {
                            // convert to message only when message type is matched
                            if ((((MessageDistributor)attribute[0]).messageType & distributor.messageType) != MessageType.None)
                            {
                                propertiesToConvert.Add(prop);
                            }
                        }
                    }
                }
            }

            return propertiesToConvert;
        }
    }
}
