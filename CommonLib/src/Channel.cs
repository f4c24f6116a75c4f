namespace CommonLib {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class Channel {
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
        private long isNormalField;
        private long activationField;
        private string idField;
        private long statusField;
        private System.Collections.Generic.List<Meta> metaField;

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

        public long IsNormal {
            get {
                return this.isNormalField;
            }
            set {
                this.isNormalField = value;
            }
        }

        public long Activation {
            get {
                return this.activationField;
            }
            set {
                this.activationField = value;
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

        public long Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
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
    }
}
