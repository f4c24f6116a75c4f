namespace CommonLib {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class Component_Device {
        private long uIDField;
        private long typeField;
        private long parentUIDField;
        private string nameField;
        private string nameExtField;
        private string descriptionField;
        private string oIDField;
        private long subTypeField;
        private string addressField;
        private long portField;
        private string userIDField;
        private string passwordField;
        private string modelNameField;
        private string modelTypeField;
        private string vendorNameField;
        private string mACField;
        private long disableField;
        private string idField;
        private TimeZone timeZoneField;
        private System.Collections.Generic.List<Meta> metaField;
        private System.Collections.Generic.List<Channel> channelListField;

        public long UID {
            get {
                return this.uIDField;
            }
            set {
                this.uIDField = value;
            }
        }

        public long Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }

        public long ParentUID {
            get {
                return this.parentUIDField;
            }
            set {
                this.parentUIDField = value;
            }
        }

        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        public string NameExt {
            get {
                return this.nameExtField;
            }
            set {
                this.nameExtField = value;
            }
        }

        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }

        public string OID {
            get {
                return this.oIDField;
            }
            set {
                this.oIDField = value;
            }
        }

        public long SubType {
            get {
                return this.subTypeField;
            }
            set {
                this.subTypeField = value;
            }
        }

        public string Address {
            get {
                return this.addressField;
            }
            set {
                this.addressField = value;
            }
        }

        public long Port {
            get {
                return this.portField;
            }
            set {
                this.portField = value;
            }
        }

        public string UserID {
            get {
                return this.userIDField;
            }
            set {
                this.userIDField = value;
            }
        }

        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }

        public string ModelName {
            get {
                return this.modelNameField;
            }
            set {
                this.modelNameField = value;
            }
        }

        public string ModelType {
            get {
                return this.modelTypeField;
            }
            set {
                this.modelTypeField = value;
            }
        }

        public string VendorName {
            get {
                return this.vendorNameField;
            }
            set {
                this.vendorNameField = value;
            }
        }

        public string MAC {
            get {
                return this.mACField;
            }
            set {
                this.mACField = value;
            }
        }

        public long Disable {
            get {
                return this.disableField;
            }
            set {
                this.disableField = value;
            }
        }

        public string ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }

        public TimeZone TimeZone {
            get {
                return this.timeZoneField;
            }
            set {
                this.timeZoneField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Meta")]
        public System.Collections.Generic.List<Meta> Meta {
            get {
                return this.metaField;
            }
            set {
                this.metaField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Channel", IsNullable=false)]
        public System.Collections.Generic.List<Channel> ChannelList {
            get {
                return this.channelListField;
            }
            set {
                this.channelListField = value;
            }
        }
    }
}
