namespace CommonLib {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class DeviceChannelMappingList {
        private long componentUIDField;
        private System.Collections.Generic.List<DeviceChannelMapping> deviceChannelMappingField;

        public long ComponentUID {
            get {
                return this.componentUIDField;
            }
            set {
                this.componentUIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("DeviceChannelMapping")]
        public System.Collections.Generic.List<DeviceChannelMapping> DeviceChannelMapping {
            get {
                return this.deviceChannelMappingField;
            }
            set {
                this.deviceChannelMappingField = value;
            }
        }
    }
}
