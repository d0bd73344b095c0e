namespace ProtocolServer.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool idColumn {
            get {
                return ((bool)(this["idColumn"]));
            }
            set {
                this["idColumn"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool nameColumn {
            get {
                return ((bool)(this["nameColumn"]));
            }
            set {
                this["nameColumn"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool birthColumn {
            get {
                return ((bool)(this["birthColumn"]));
            }
            set {
                this["birthColumn"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool categorColumn {
            get {
                return ((bool)(this["categorColumn"]));
            }
            set {
                this["categorColumn"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool schoolColumn {
            get {
                return ((bool)(this["schoolColumn"]));
            }
            set {
                this["schoolColumn"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool count_pddColumn {
            get {
                return ((bool)(this["count_pddColumn"]));
            }
            set {
                this["count_pddColumn"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool result_pddColumn {
            get {
                return ((bool)(this["result_pddColumn"]));
            }
            set {
                this["result_pddColumn"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool count1_drvColumn {
            get {
                return ((bool)(this["count1_drvColumn"]));
            }
            set {
                this["count1_drvColumn"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool result1_drvColumn {
            get {
                return ((bool)(this["result1_drvColumn"]));
            }
            set {
                this["result1_drvColumn"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool count2_drvColumn {
            get {
                return ((bool)(this["count2_drvColumn"]));
            }
            set {
                this["count2_drvColumn"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool result2_drvColumn {
            get {
                return ((bool)(this["result2_drvColumn"]));
            }
            set {
                this["result2_drvColumn"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool decisionColumn {
            get {
                return ((bool)(this["decisionColumn"]));
            }
            set {
                this["decisionColumn"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool dateColumn {
            get {
                return ((bool)(this["dateColumn"]));
            }
            set {
                this["dateColumn"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string currentFile {
            get {
                return ((string)(this["currentFile"]));
            }
            set {
                this["currentFile"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string reportNumber {
            get {
                return ((string)(this["reportNumber"]));
            }
            set {
                this["reportNumber"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("г. Красноярск")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string reportLocation {
            get {
                return ((string)(this["reportLocation"]));
            }
            set {
                this["reportLocation"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Петров Пётр Петрович")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string reportExaminer {
            get {
                return ((string)(this["reportExaminer"]));
            }
            set {
                this["reportExaminer"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("radioReportButton5")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string reportRadioButton {
            get {
                return ((string)(this["reportRadioButton"]));
            }
            set {
                this["reportRadioButton"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string currentAddress {
            get {
                return ((string)(this["currentAddress"]));
            }
            set {
                this["currentAddress"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("755")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public int formResultWidth {
            get {
                return ((int)(this["formResultWidth"]));
            }
            set {
                this["formResultWidth"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("132")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public int formResultHeight {
            get {
                return ((int)(this["formResultHeight"]));
            }
            set {
                this["formResultHeight"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public int formOtherWidth {
            get {
                return ((int)(this["formOtherWidth"]));
            }
            set {
                this["formOtherWidth"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public int formOtherHeight {
            get {
                return ((int)(this["formOtherHeight"]));
            }
            set {
                this["formOtherHeight"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool soundFlag {
            get {
                return ((bool)(this["soundFlag"]));
            }
            set {
                this["soundFlag"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public float fontSizeDataGridView {
            get {
                return ((float)(this["fontSizeDataGridView"]));
            }
            set {
                this["fontSizeDataGridView"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Microsoft Sans Serif")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string fontNameDataGridView {
            get {
                return ((string)(this["fontNameDataGridView"]));
            }
            set {
                this["fontNameDataGridView"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("24")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public int heightCellDGV {
            get {
                return ((int)(this["heightCellDGV"]));
            }
            set {
                this["heightCellDGV"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public int timeoutEsc {
            get {
                return ((int)(this["timeoutEsc"]));
            }
            set {
                this["timeoutEsc"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool timeoutEscFlag {
            get {
                return ((bool)(this["timeoutEscFlag"]));
            }
            set {
                this["timeoutEscFlag"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1104777")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string correspondentCode {
            get {
                return ((string)(this["correspondentCode"]));
            }
            set {
                this["correspondentCode"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string countPerPack {
            get {
                return ((string)(this["countPerPack"]));
            }
            set {
                this["countPerPack"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string beginNumber {
            get {
                return ((string)(this["beginNumber"]));
            }
            set {
                this["beginNumber"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public int numericUpDownWeek {
            get {
                return ((int)(this["numericUpDownWeek"]));
            }
            set {
                this["numericUpDownWeek"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool checkBoxAutoComplete {
            get {
                return ((bool)(this["checkBoxAutoComplete"]));
            }
            set {
                this["checkBoxAutoComplete"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public int numericUpDownWeek1 {
            get {
                return ((int)(this["numericUpDownWeek1"]));
            }
            set {
                this["numericUpDownWeek1"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool radioBtnSetDepth {
            get {
                return ((bool)(this["radioBtnSetDepth"]));
            }
            set {
                this["radioBtnSetDepth"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Старший инспектор")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string reportPost {
            get {
                return ((string)(this["reportPost"]));
            }
            set {
                this["reportPost"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Районное отделение регистрации\r\n")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string reportOwner {
            get {
                return ((string)(this["reportOwner"]));
            }
            set {
                this["reportOwner"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("майор")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string reportRank {
            get {
                return ((string)(this["reportRank"]));
            }
            set {
                this["reportRank"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("11.03.2011")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string reportDate {
            get {
                return ((string)(this["reportDate"]));
            }
            set {
                this["reportDate"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool currentCheckErrorFlag {
            get {
                return ((bool)(this["currentCheckErrorFlag"]));
            }
            set {
                this["currentCheckErrorFlag"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool cartypeColumn {
            get {
                return ((bool)(this["cartypeColumn"]));
            }
            set {
                this["cartypeColumn"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12000")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string currentPort {
            get {
                return ((string)(this["currentPort"]));
            }
            set {
                this["currentPort"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool certificateColumn {
            get {
                return ((bool)(this["certificateColumn"]));
            }
            set {
                this["certificateColumn"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("EvtaRel")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string reportSchool {
            get {
                return ((string)(this["reportSchool"]));
            }
            set {
                this["reportSchool"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool radioExamMSKFlag {
            get {
                return ((bool)(this["radioExamMSKFlag"]));
            }
            set {
                this["radioExamMSKFlag"] = value;
            }
        }
    }
}
