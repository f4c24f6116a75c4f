namespace CommonLib {
    using System.Xml.Serialization;

    /// <summary>
    /// A name and value pair carried by the XML records (Channel, Component_Device).
    /// </summary>
    [System.SerializableAttribute()]
    public class Meta {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value { get; set; }
    }

    /// <summary>
    /// A name and value pair carried by DeviceChannelMapping.
    /// </summary>
    [System.SerializableAttribute()]
    public class AdditionalInfo {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value { get; set; }
    }

    /// <summary>
    /// One LDAP attribute mapped to a user field.
    /// </summary>
    [System.SerializableAttribute()]
    public class LdapAttribute {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value { get; set; }
    }
}
