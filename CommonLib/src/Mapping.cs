namespace CommonLib {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class Mapping {
        private string mappingIDField;
        private string mappingPIDField;
        private long mappingTypeField;
        private long systemIDField;
        private System.Collections.Generic.List<AdditionalInfo> additionalInfoField;

        public string MappingID {
            get {
                return this.mappingIDField;
            }
            set {
                this.mappingIDField = value;
            }
        }

        public string MappingPID {
            get {
                return this.mappingPIDField;
            }
            set {
                this.mappingPIDField = value;
            }
        }

        public long MappingType {
            get {
                return this.mappingTypeField;
            }
            set {
                this.mappingTypeField = value;
            }
        }

        public long SystemID {
            get {
                return this.systemIDField;
            }
            set {
                this.systemIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("AdditionalInfo")]
        public System.Collections.Generic.List<AdditionalInfo> AdditionalInfo {
            get {
                return this.additionalInfoField;
            }
            set {
                this.additionalInfoField = value;
            }
        }
    }
}
