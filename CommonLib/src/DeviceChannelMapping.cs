namespace CommonLib {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class DeviceChannelMapping {
        private long deviceUIDField;
        private long channelUIDField;
        private long channelTypeField;
        private System.Collections.Generic.List<AdditionalInfo> metaField;

        public long DeviceUID {
            get {
                return this.deviceUIDField;
            }
            set {
                this.deviceUIDField = value;
            }
        }

        public long ChannelUID {
            get {
                return this.channelUIDField;
            }
            set {
                this.channelUIDField = value;
            }
        }

        public long ChannelType {
            get {
                return this.channelTypeField;
            }
            set {
                this.channelTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("AdditionalInfo")]
        public System.Collections.Generic.List<AdditionalInfo> AdditionalInfo {
            get {
                return this.metaField;
            }
            set {
                this.metaField = value;
            }
        }
    }
}
