namespace CommonLib {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class Pagenation {
        private long itemCountField;
        private string preField;
        private long prehasField;
        private string nextField;
        private long nexthasField;

        public long ItemCount {
            get {
                return this.itemCountField;
            }
            set {
                this.itemCountField = value;
            }
        }

        public string Pre {
            get {
                return this.preField;
            }
            set {
                this.preField = value;
            }
        }

        public long Prehas {
            get {
                return this.prehasField;
            }
            set {
                this.prehasField = value;
            }
        }

        public string Next {
            get {
                return this.nextField;
            }
            set {
                this.nextField = value;
            }
        }

        public long Nexthas {
            get {
                return this.nexthasField;
            }
            set {
                this.nexthasField = value;
            }
        }
    }
}
