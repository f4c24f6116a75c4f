namespace CommonLib {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class Ldap {
        private string uIDField;
        private long typeField;
        private string parentUIDField;
        private string nameField;
        private string nameExtField;
        private string descriptionField;
        private bool enableField;
        private bool useSSLField;
        private string hostField;
        private long portField;
        private string userNameField;
        private string passwordField;
        private bool enableAutoSyncField;
        private string autoSyncHourField;
        private string autoSyncMinuteField;
        private System.Collections.Generic.List<LdapAttribute> attributeField;
        private System.Collections.Generic.List<string> userInfoField;
        private long syncRequestTimeField;
        private long lastSyncTimeField;
        private string syncDescriptionField;

        public string UID {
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

        public string ParentUID {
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

        public bool Enable {
            get {
                return this.enableField;
            }
            set {
                this.enableField = value;
            }
        }

        public bool UseSSL {
            get {
                return this.useSSLField;
            }
            set {
                this.useSSLField = value;
            }
        }

        public string Host {
            get {
                return this.hostField;
            }
            set {
                this.hostField = value;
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

        public string UserName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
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

        public bool EnableAutoSync {
            get {
                return this.enableAutoSyncField;
            }
            set {
                this.enableAutoSyncField = value;
            }
        }

        public string AutoSyncHour {
            get {
                return this.autoSyncHourField;
            }
            set {
                this.autoSyncHourField = value;
            }
        }

        public string AutoSyncMinute {
            get {
                return this.autoSyncMinuteField;
            }
            set {
                this.autoSyncMinuteField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Attribute")]
        public System.Collections.Generic.List<LdapAttribute> Attribute {
            get {
                return this.attributeField;
            }
            set {
                this.attributeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("UserInfo")]
        public System.Collections.Generic.List<string> UserInfo {
            get {
                return this.userInfoField;
            }
            set {
                this.userInfoField = value;
            }
        }

        public long SyncRequestTime {
            get {
                return this.syncRequestTimeField;
            }
            set {
                this.syncRequestTimeField = value;
            }
        }

        public long LastSyncTime {
            get {
                return this.lastSyncTimeField;
            }
            set {
                this.lastSyncTimeField = value;
            }
        }

        public string SyncDescription {
            get {
                return this.syncDescriptionField;
            }
            set {
                this.syncDescriptionField = value;
            }
        }
    }
}
