namespace CommonLib {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class TimeZone {
        private long useDSTField;
        private long biasField;
        private string startDSTField;
        private string endDSTField;
        private long gMTField;

        public long UseDST {
            get {
                return this.useDSTField;
            }
            set {
                this.useDSTField = value;
            }
        }

        public long Bias {
            get {
                return this.biasField;
            }
            set {
                this.biasField = value;
            }
        }

        public string StartDST {
            get {
                return this.startDSTField;
            }
            set {
                this.startDSTField = value;
            }
        }

        public string EndDST {
            get {
                return this.endDSTField;
            }
            set {
                this.endDSTField = value;
            }
        }

        public long GMT {
            get {
                return this.gMTField;
            }
            set {
                this.gMTField = value;
            }
        }
    }
}
