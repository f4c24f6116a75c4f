/*
 * Attribute that tags a field or property with message-type flags. JsonContractResolver keeps only
 * members whose flags overlap its own.
 */
using System;


namespace CommonLib.Json
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class MessageDistributor : Attribute
    {
        public MessageDistributor(MessageType type)
        {
            messageType = type;
        }

        public MessageType messageType { get; private set;}
    }
}
