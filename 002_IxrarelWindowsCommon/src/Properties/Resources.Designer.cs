namespace Ixrarel.Windows.Common.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ixrarel.Windows.Common.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        public static string AddAttribute_Attribute_Watermark {
            get {
                return ResourceManager.GetString("AddAttribute_Attribute_Watermark", resourceCulture);
            }
        }
        
        public static string AddRow_NewWord_Watermark {
            get {
                return ResourceManager.GetString("AddRow_NewWord_Watermark", resourceCulture);
            }
        }
        
        public static string AddValue_Value_Watermark {
            get {
                return ResourceManager.GetString("AddValue_Value_Watermark", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_ApacheOpenOfficeVersionLabel {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_ApacheOpenOfficeVersionLabel", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_Connected_Label {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_Connected_Label", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_CopyToClipboardButton {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_CopyToClipboardButton", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_CoursesCalendarLink {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_CoursesCalendarLink", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_ExportToolTip {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_ExportToolTip", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_ExportUserDataButton {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_ExportUserDataButton", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_FactorySettingsButton {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_FactorySettingsButton", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_FactorySettingsGroupBox {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_FactorySettingsGroupBox", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_FactorySettingsLabel {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_FactorySettingsLabel", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_ImportUserDataButton {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_ImportUserDataButton", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_InfoSubGridLabelSystem {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_InfoSubGridLabelSystem", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_LanguageLabel {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_LanguageLabel", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_LibreOfficeVersionLabel {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_LibreOfficeVersionLabel", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_LinksSubGridLabel {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_LinksSubGridLabel", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_LoggingLabel {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_LoggingLabel", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_MenuLabel {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_MenuLabel", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_MicrosoftOfficeVersionLabel {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_MicrosoftOfficeVersionLabel", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_Not_Connected_Label {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_Not_Connected_Label", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_OpenLogButton {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_OpenLogButton", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_ReportLink {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_ReportLink", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_ServerStatusLabel {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_ServerStatusLabel", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_SETTINGS {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_SETTINGS", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_UserDataLabel {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_UserDataLabel", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_UserInterfaceMode {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_UserInterfaceMode", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_UserNameLabel {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_UserNameLabel", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_UserSupportLink {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_UserSupportLink", resourceCulture);
            }
        }
        
        public static string AdministrationPanelUC_WindowsVersionLabel {
            get {
                return ResourceManager.GetString("AdministrationPanelUC_WindowsVersionLabel", resourceCulture);
            }
        }
        
        public static string AdministrationUC_Englesh_Culture_Label {
            get {
                return ResourceManager.GetString("AdministrationUC_Englesh_Culture_Label", resourceCulture);
            }
        }
        
        public static string AdministrationUC_Norway_Culture_Label {
            get {
                return ResourceManager.GetString("AdministrationUC_Norway_Culture_Label", resourceCulture);
            }
        }
        
        public static string AdministrationUC_Norway_Culture_Label1 {
            get {
                return ResourceManager.GetString("AdministrationUC_Norway_Culture_Label1", resourceCulture);
            }
        }
        
        public static string AppearancePanelUC_ToolbarAppearance_grouplabel {
            get {
                return ResourceManager.GetString("AppearancePanelUC_ToolbarAppearance_grouplabel", resourceCulture);
            }
        }
        
        public static string AppearanceUC_ChangeColorButton {
            get {
                return ResourceManager.GetString("AppearanceUC_ChangeColorButton", resourceCulture);
            }
        }
        
        public static string AppearanceUC_ChangeFontButton {
            get {
                return ResourceManager.GetString("AppearanceUC_ChangeFontButton", resourceCulture);
            }
        }
        
        public static string AppearanceUC_CorrectionButtonLebel {
            get {
                return ResourceManager.GetString("AppearanceUC_CorrectionButtonLebel", resourceCulture);
            }
        }
        
        public static string AppearanceUC_FontsColorsGroupBox {
            get {
                return ResourceManager.GetString("AppearanceUC_FontsColorsGroupBox", resourceCulture);
            }
        }
        
        public static string AppearanceUC_ShowSuggKeysCheckBox {
            get {
                return ResourceManager.GetString("AppearanceUC_ShowSuggKeysCheckBox", resourceCulture);
            }
        }
        
        public static string AppearanceUC_VisibilityGroupBox {
            get {
                return ResourceManager.GetString("AppearanceUC_VisibilityGroupBox", resourceCulture);
            }
        }
        
        public static string ApperarancePanel_SpellcheckerLabel {
            get {
                return ResourceManager.GetString("ApperarancePanel_SpellcheckerLabel", resourceCulture);
            }
        }
        
        public static string AppViewMode_Classic {
            get {
                return ResourceManager.GetString("AppViewMode_Classic", resourceCulture);
            }
        }
        
        public static string AppViewMode_Modern {
            get {
                return ResourceManager.GetString("AppViewMode_Modern", resourceCulture);
            }
        }
        
        public static string Button_Cancel {
            get {
                return ResourceManager.GetString("Button_Cancel", resourceCulture);
            }
        }
        
        public static string Button_No {
            get {
                return ResourceManager.GetString("Button_No", resourceCulture);
            }
        }
        
        public static string Button_Ok {
            get {
                return ResourceManager.GetString("Button_Ok", resourceCulture);
            }
        }
        
        public static string Button_Yes {
            get {
                return ResourceManager.GetString("Button_Yes", resourceCulture);
            }
        }
        
        public static string ColorPicker_Reset_Label {
            get {
                return ResourceManager.GetString("ColorPicker_Reset_Label", resourceCulture);
            }
        }
        
        public static string CompoundsComboBox_Tooltip {
            get {
                return ResourceManager.GetString("CompoundsComboBox_Tooltip", resourceCulture);
            }
        }
        
        public static string CompoundsToolTip {
            get {
                return ResourceManager.GetString("CompoundsToolTip", resourceCulture);
            }
        }
        
        public static string CompressWaitDialog_Title {
            get {
                return ResourceManager.GetString("CompressWaitDialog_Title", resourceCulture);
            }
        }
        
        public static string CorrectDialectErrorsToolTip {
            get {
                return ResourceManager.GetString("CorrectDialectErrorsToolTip", resourceCulture);
            }
        }
        
        public static string CorrectVisualFailsToolTip {
            get {
                return ResourceManager.GetString("CorrectVisualFailsToolTip", resourceCulture);
            }
        }
        
        public static string DemoExpForm_ShopLinkText {
            get {
                return ResourceManager.GetString("DemoExpForm_ShopLinkText", resourceCulture);
            }
        }
        
        public static string DemoExpForm_TopTextFirstPart {
            get {
                return ResourceManager.GetString("DemoExpForm_TopTextFirstPart", resourceCulture);
            }
        }
        
        public static string DemoExpForm_TopTextSecondPart {
            get {
                return ResourceManager.GetString("DemoExpForm_TopTextSecondPart", resourceCulture);
            }
        }
        
        public static string DialogDoNotShowMessageAgain {
            get {
                return ResourceManager.GetString("DialogDoNotShowMessageAgain", resourceCulture);
            }
        }
        
        public static string Dictionary_Searching {
            get {
                return ResourceManager.GetString("Dictionary_Searching", resourceCulture);
            }
        }
        
        public static string Dictionary_wikipediaLink {
            get {
                return ResourceManager.GetString("Dictionary_wikipediaLink", resourceCulture);
            }
        }
        
        public static string Dictionary_WordNotFounMessage {
            get {
                return ResourceManager.GetString("Dictionary_WordNotFounMessage", resourceCulture);
            }
        }
        
        public static string DocumentSpellCheckerService_InitializingSpellChecking {
            get {
                return ResourceManager.GetString("DocumentSpellCheckerService_InitializingSpellChecking", resourceCulture);
            }
        }
        
        public static string FindWordMessage {
            get {
                return ResourceManager.GetString("FindWordMessage", resourceCulture);
            }
        }
        
        public static string FontsSelector_Font {
            get {
                return ResourceManager.GetString("FontsSelector_Font", resourceCulture);
            }
        }
        
        public static string GeneralPanelUC_ShowToolbarCheckBox {
            get {
                return ResourceManager.GetString("GeneralPanelUC_ShowToolbarCheckBox", resourceCulture);
            }
        }
        
        public static string GeneralPanelUC_ToolbarGroupBox {
            get {
                return ResourceManager.GetString("GeneralPanelUC_ToolbarGroupBox", resourceCulture);
            }
        }
        
        public static string GeneralPanelUC_ToolbarSizeLabel {
            get {
                return ResourceManager.GetString("GeneralPanelUC_ToolbarSizeLabel", resourceCulture);
            }
        }
        
        public static string HK_Name_ALT {
            get {
                return ResourceManager.GetString("HK_Name_ALT", resourceCulture);
            }
        }
        
        public static string HK_Name_CONTROL {
            get {
                return ResourceManager.GetString("HK_Name_CONTROL", resourceCulture);
            }
        }
        
        public static string HK_Name_DELETE {
            get {
                return ResourceManager.GetString("HK_Name_DELETE", resourceCulture);
            }
        }
        
        public static string HK_Name_DOWN {
            get {
                return ResourceManager.GetString("HK_Name_DOWN", resourceCulture);
            }
        }
        
        public static string HK_Name_END {
            get {
                return ResourceManager.GetString("HK_Name_END", resourceCulture);
            }
        }
        
        public static string HK_Name_HOME {
            get {
                return ResourceManager.GetString("HK_Name_HOME", resourceCulture);
            }
        }
        
        public static string HK_Name_INSERT {
            get {
                return ResourceManager.GetString("HK_Name_INSERT", resourceCulture);
            }
        }
        
        public static string HK_Name_LEFT {
            get {
                return ResourceManager.GetString("HK_Name_LEFT", resourceCulture);
            }
        }
        
        public static string HK_Name_NEXT {
            get {
                return ResourceManager.GetString("HK_Name_NEXT", resourceCulture);
            }
        }
        
        public static string HK_Name_PAGEOPP {
            get {
                return ResourceManager.GetString("HK_Name_PAGEOPP", resourceCulture);
            }
        }
        
        public static string HK_Name_RETURN {
            get {
                return ResourceManager.GetString("HK_Name_RETURN", resourceCulture);
            }
        }
        
        public static string HK_Name_RIGHT {
            get {
                return ResourceManager.GetString("HK_Name_RIGHT", resourceCulture);
            }
        }
        
        public static string HK_Name_SHIFT {
            get {
                return ResourceManager.GetString("HK_Name_SHIFT", resourceCulture);
            }
        }
        
        public static string HK_Name_SPACE {
            get {
                return ResourceManager.GetString("HK_Name_SPACE", resourceCulture);
            }
        }
        
        public static string HK_Name_UP {
            get {
                return ResourceManager.GetString("HK_Name_UP", resourceCulture);
            }
        }
        
        public static string HotKeyUC_Alt {
            get {
                return ResourceManager.GetString("HotKeyUC_Alt", resourceCulture);
            }
        }
        
        public static string HotKeyUC_ChangeProfile {
            get {
                return ResourceManager.GetString("HotKeyUC_ChangeProfile", resourceCulture);
            }
        }
        
        public static string HotKeyUC_ChooseSuggestion {
            get {
                return ResourceManager.GetString("HotKeyUC_ChooseSuggestion", resourceCulture);
            }
        }
        
        public static string HotKeyUC_ChoseSuggestion {
            get {
                return ResourceManager.GetString("HotKeyUC_ChoseSuggestion", resourceCulture);
            }
        }
        
        public static string HotKeyUC_CompoundCheck {
            get {
                return ResourceManager.GetString("HotKeyUC_CompoundCheck", resourceCulture);
            }
        }
        
        public static string HotKeyUC_Ctrl {
            get {
                return ResourceManager.GetString("HotKeyUC_Ctrl", resourceCulture);
            }
        }
        
        public static string HotKeyUC_Dictionary {
            get {
                return ResourceManager.GetString("HotKeyUC_Dictionary", resourceCulture);
            }
        }
        
        public static string HotKeyUC_Exit {
            get {
                return ResourceManager.GetString("HotKeyUC_Exit", resourceCulture);
            }
        }
        
        public static string HotKeyUC_GlobalHotkeys {
            get {
                return ResourceManager.GetString("HotKeyUC_GlobalHotkeys", resourceCulture);
            }
        }
        
        public static string HotKeyUC_GrammarCheck {
            get {
                return ResourceManager.GetString("HotKeyUC_GrammarCheck", resourceCulture);
            }
        }
        
        public static string HotKeyUC_Help {
            get {
                return ResourceManager.GetString("HotKeyUC_Help", resourceCulture);
            }
        }
        
        public static string HotKeyUC_LookUpSuggestions {
            get {
                return ResourceManager.GetString("HotKeyUC_LookUpSuggestions", resourceCulture);
            }
        }
        
        public static string HotKeyUC_NextSuggestion {
            get {
                return ResourceManager.GetString("HotKeyUC_NextSuggestion", resourceCulture);
            }
        }
        
        public static string HotKeyUC_None {
            get {
                return ResourceManager.GetString("HotKeyUC_None", resourceCulture);
            }
        }
        
        public static string HotKeyUC_OpenEditor {
            get {
                return ResourceManager.GetString("HotKeyUC_OpenEditor", resourceCulture);
            }
        }
        
        public static string HotKeyUC_PlayStop {
            get {
                return ResourceManager.GetString("HotKeyUC_PlayStop", resourceCulture);
            }
        }
        
        public static string HotKeyUC_PredictionOnOff {
            get {
                return ResourceManager.GetString("HotKeyUC_PredictionOnOff", resourceCulture);
            }
        }
        
        public static string HotKeyUC_PreviousSuggestion {
            get {
                return ResourceManager.GetString("HotKeyUC_PreviousSuggestion", resourceCulture);
            }
        }
        
        public static string HotKeyUC_SaveToMp3 {
            get {
                return ResourceManager.GetString("HotKeyUC_SaveToMp3", resourceCulture);
            }
        }
        
        public static string HotKeyUC_SelSuggestionNo1 {
            get {
                return ResourceManager.GetString("HotKeyUC_SelSuggestionNo1", resourceCulture);
            }
        }
        
        public static string HotKeyUC_SelSuggestionNo10 {
            get {
                return ResourceManager.GetString("HotKeyUC_SelSuggestionNo10", resourceCulture);
            }
        }
        
        public static string HotKeyUC_SelSuggestionNo2 {
            get {
                return ResourceManager.GetString("HotKeyUC_SelSuggestionNo2", resourceCulture);
            }
        }
        
        public static string HotKeyUC_SelSuggestionNo3 {
            get {
                return ResourceManager.GetString("HotKeyUC_SelSuggestionNo3", resourceCulture);
            }
        }
        
        public static string HotKeyUC_SelSuggestionNo4 {
            get {
                return ResourceManager.GetString("HotKeyUC_SelSuggestionNo4", resourceCulture);
            }
        }
        
        public static string HotKeyUC_SelSuggestionNo5 {
            get {
                return ResourceManager.GetString("HotKeyUC_SelSuggestionNo5", resourceCulture);
            }
        }
        
        public static string HotKeyUC_SelSuggestionNo6 {
            get {
                return ResourceManager.GetString("HotKeyUC_SelSuggestionNo6", resourceCulture);
            }
        }
        
        public static string HotKeyUC_SelSuggestionNo7 {
            get {
                return ResourceManager.GetString("HotKeyUC_SelSuggestionNo7", resourceCulture);
            }
        }
        
        public static string HotKeyUC_SelSuggestionNo8 {
            get {
                return ResourceManager.GetString("HotKeyUC_SelSuggestionNo8", resourceCulture);
            }
        }
        
        public static string HotKeyUC_SelSuggestionNo9 {
            get {
                return ResourceManager.GetString("HotKeyUC_SelSuggestionNo9", resourceCulture);
            }
        }
        
        public static string HotKeyUC_Settings {
            get {
                return ResourceManager.GetString("HotKeyUC_Settings", resourceCulture);
            }
        }
        
        public static string HotKeyUC_Shift {
            get {
                return ResourceManager.GetString("HotKeyUC_Shift", resourceCulture);
            }
        }
        
        public static string HotKeyUC_SpeedDown {
            get {
                return ResourceManager.GetString("HotKeyUC_SpeedDown", resourceCulture);
            }
        }
        
        public static string HotKeyUC_SpeedUp {
            get {
                return ResourceManager.GetString("HotKeyUC_SpeedUp", resourceCulture);
            }
        }
        
        public static string HotKeyUC_SpellCheckDoc {
            get {
                return ResourceManager.GetString("HotKeyUC_SpellCheckDoc", resourceCulture);
            }
        }
        
        public static string HotKeyUC_SuggestionHotkeys {
            get {
                return ResourceManager.GetString("HotKeyUC_SuggestionHotkeys", resourceCulture);
            }
        }
        
        public static string HotKeyUC_SuggestionHotkeysD {
            get {
                return ResourceManager.GetString("HotKeyUC_SuggestionHotkeysD", resourceCulture);
            }
        }
        
        public static string HotKeyUC_SuggestionHotkeysDisable {
            get {
                return ResourceManager.GetString("HotKeyUC_SuggestionHotkeysDisable", resourceCulture);
            }
        }
        
        public static string HotKeyUC_SuggestionHotkeysF {
            get {
                return ResourceManager.GetString("HotKeyUC_SuggestionHotkeysF", resourceCulture);
            }
        }
        
        public static string HotKeyUC_UseHotkeyForSuggestions {
            get {
                return ResourceManager.GetString("HotKeyUC_UseHotkeyForSuggestions", resourceCulture);
            }
        }
        
        public static string HotKeyUC_UseKeyModifier {
            get {
                return ResourceManager.GetString("HotKeyUC_UseKeyModifier", resourceCulture);
            }
        }
        
        public static string HotKeyUC_ValidationMessageLable {
            get {
                return ResourceManager.GetString("HotKeyUC_ValidationMessageLable", resourceCulture);
            }
        }
        
        public static string HotKeyUCEnterHotkey {
            get {
                return ResourceManager.GetString("HotKeyUCEnterHotkey", resourceCulture);
            }
        }
        
        public static string HotKeyUCHotkey_Label {
            get {
                return ResourceManager.GetString("HotKeyUCHotkey_Label", resourceCulture);
            }
        }
        
        public static string HotKeyUCHotkeyInUse {
            get {
                return ResourceManager.GetString("HotKeyUCHotkeyInUse", resourceCulture);
            }
        }
        
        public static string LanguagePackProductVariantUpdateLabel {
            get {
                return ResourceManager.GetString("LanguagePackProductVariantUpdateLabel", resourceCulture);
            }
        }
        
        public static string LanguageProfilePanelUC_AddDialect {
            get {
                return ResourceManager.GetString("LanguageProfilePanelUC_AddDialect", resourceCulture);
            }
        }
        
        public static string LanguageProfilePanelUC_CorrectDialectFails {
            get {
                return ResourceManager.GetString("LanguageProfilePanelUC_CorrectDialectFails", resourceCulture);
            }
        }
        
        public static string LanguageProfilePanelUC_CorrectVisualFails {
            get {
                return ResourceManager.GetString("LanguageProfilePanelUC_CorrectVisualFails", resourceCulture);
            }
        }
        
        public static string LanguageProfilePanelUC_CountyHeader {
            get {
                return ResourceManager.GetString("LanguageProfilePanelUC_CountyHeader", resourceCulture);
            }
        }
        
        public static string LanguageProfilePanelUC_Dictionary {
            get {
                return ResourceManager.GetString("LanguageProfilePanelUC_Dictionary", resourceCulture);
            }
        }
        
        public static string LanguageProfilePanelUC_LyderingWith {
            get {
                return ResourceManager.GetString("LanguageProfilePanelUC_LyderingWith", resourceCulture);
            }
        }
        
        public static string LanguageProfilePanelUC_MunicipalityHeader {
            get {
                return ResourceManager.GetString("LanguageProfilePanelUC_MunicipalityHeader", resourceCulture);
            }
        }
        
        public static string LanguageProfilePanelUC_PhoneVoice {
            get {
                return ResourceManager.GetString("LanguageProfilePanelUC_PhoneVoice", resourceCulture);
            }
        }
        
        public static string LanguageProfilePanelUC_Play {
            get {
                return ResourceManager.GetString("LanguageProfilePanelUC_Play", resourceCulture);
            }
        }
        
        public static string LanguageProfilePanelUC_SpeakWith {
            get {
                return ResourceManager.GetString("LanguageProfilePanelUC_SpeakWith", resourceCulture);
            }
        }
        
        public static string LanguageProfilePanelUC_Spellcheck {
            get {
                return ResourceManager.GetString("LanguageProfilePanelUC_Spellcheck", resourceCulture);
            }
        }
        
        public static string LanguageProfilePanelUC_SuggestionsWith {
            get {
                return ResourceManager.GetString("LanguageProfilePanelUC_SuggestionsWith", resourceCulture);
            }
        }
        
        public static string LanguageProfilePanelUC_Voice {
            get {
                return ResourceManager.GetString("LanguageProfilePanelUC_Voice", resourceCulture);
            }
        }
        
        public static string LanguageProfilePanelUC_VoiceSelection {
            get {
                return ResourceManager.GetString("LanguageProfilePanelUC_VoiceSelection", resourceCulture);
            }
        }
        
        public static string LanguageProfilePanelUC_Wordlists {
            get {
                return ResourceManager.GetString("LanguageProfilePanelUC_Wordlists", resourceCulture);
            }
        }
        
        public static string LanguagesAreMissingMsg {
            get {
                return ResourceManager.GetString("LanguagesAreMissingMsg", resourceCulture);
            }
        }
        
        public static string LicensePanelUpdateLabelDownloadedPackage {
            get {
                return ResourceManager.GetString("LicensePanelUpdateLabelDownloadedPackage", resourceCulture);
            }
        }
        
        public static string LicenseUC_Account_Lable {
            get {
                return ResourceManager.GetString("LicenseUC_Account_Lable", resourceCulture);
            }
        }
        
        public static string LicenseUC_Activation_button {
            get {
                return ResourceManager.GetString("LicenseUC_Activation_button", resourceCulture);
            }
        }
        
        public static string LicenseUC_Activation_Hiperlynk_Label {
            get {
                return ResourceManager.GetString("LicenseUC_Activation_Hiperlynk_Label", resourceCulture);
            }
        }
        
        public static string LicenseUC_Activation_Key_Lable {
            get {
                return ResourceManager.GetString("LicenseUC_Activation_Key_Lable", resourceCulture);
            }
        }
        
        public static string LicenseUC_Activation_Tooltip {
            get {
                return ResourceManager.GetString("LicenseUC_Activation_Tooltip", resourceCulture);
            }
        }
        
        public static string LicenseUC_Activator_Lable {
            get {
                return ResourceManager.GetString("LicenseUC_Activator_Lable", resourceCulture);
            }
        }
        
        public static string LicenseUC_Change_Email_Label {
            get {
                return ResourceManager.GetString("LicenseUC_Change_Email_Label", resourceCulture);
            }
        }
        
        public static string LicenseUC_Deactivate_label {
            get {
                return ResourceManager.GetString("LicenseUC_Deactivate_label", resourceCulture);
            }
        }
        
        public static string LicenseUC_Dictionary_SubcomponentLabel {
            get {
                return ResourceManager.GetString("LicenseUC_Dictionary_SubcomponentLabel", resourceCulture);
            }
        }
        
        public static string LicenseUC_EmailLink_Explanation {
            get {
                return ResourceManager.GetString("LicenseUC_EmailLink_Explanation", resourceCulture);
            }
        }
        
        public static string LicenseUC_Logout_Button {
            get {
                return ResourceManager.GetString("LicenseUC_Logout_Button", resourceCulture);
            }
        }
        
        public static string LicenseUC_NoAccOverlay_Header {
            get {
                return ResourceManager.GetString("LicenseUC_NoAccOverlay_Header", resourceCulture);
            }
        }
        
        public static string LicenseUC_NoAccOverlay_Link {
            get {
                return ResourceManager.GetString("LicenseUC_NoAccOverlay_Link", resourceCulture);
            }
        }
        
        public static string LicenseUC_NoAccOverlay_Text1 {
            get {
                return ResourceManager.GetString("LicenseUC_NoAccOverlay_Text1", resourceCulture);
            }
        }
        
        public static string LicenseUC_NoAccOverlay_Text2 {
            get {
                return ResourceManager.GetString("LicenseUC_NoAccOverlay_Text2", resourceCulture);
            }
        }
        
        public static string LicenseUC_Products_Lable {
            get {
                return ResourceManager.GetString("LicenseUC_Products_Lable", resourceCulture);
            }
        }
        
        public static string LicenseUC_ReadWrite_SubcomponentLabel {
            get {
                return ResourceManager.GetString("LicenseUC_ReadWrite_SubcomponentLabel", resourceCulture);
            }
        }
        
        public static string LicenseUC_Resend_Email_Label {
            get {
                return ResourceManager.GetString("LicenseUC_Resend_Email_Label", resourceCulture);
            }
        }
        
        public static string LicenseUC_See_All_Products_Link {
            get {
                return ResourceManager.GetString("LicenseUC_See_All_Products_Link", resourceCulture);
            }
        }
        
        public static string LicenseUC_User_Is_Not_Verified_label {
            get {
                return ResourceManager.GetString("LicenseUC_User_Is_Not_Verified_label", resourceCulture);
            }
        }
        
        public static string LicenseUC_User_Not_Registred_Label {
            get {
                return ResourceManager.GetString("LicenseUC_User_Not_Registred_Label", resourceCulture);
            }
        }
        
        public static string LicenseUC_Version_TextBox {
            get {
                return ResourceManager.GetString("LicenseUC_Version_TextBox", resourceCulture);
            }
        }
        
        public static string LicensingTabUpdatesDownloadedTooltip {
            get {
                return ResourceManager.GetString("LicensingTabUpdatesDownloadedTooltip", resourceCulture);
            }
        }
        
        public static string MsgBox_DictionariesTurnedOff {
            get {
                return ResourceManager.GetString("MsgBox_DictionariesTurnedOff", resourceCulture);
            }
        }
        
        public static string MsgBox_OcrDisabledForCulture {
            get {
                return ResourceManager.GetString("MsgBox_OcrDisabledForCulture", resourceCulture);
            }
        }
        
        public static string MsgBox_PackageInstallationFinished {
            get {
                return ResourceManager.GetString("MsgBox_PackageInstallationFinished", resourceCulture);
            }
        }
        
        public static string MsgBoxNewContentBeingDownloaded {
            get {
                return ResourceManager.GetString("MsgBoxNewContentBeingDownloaded", resourceCulture);
            }
        }
        
        public static string MsgBoxNoContentAddPersonalLicQuestion {
            get {
                return ResourceManager.GetString("MsgBoxNoContentAddPersonalLicQuestion", resourceCulture);
            }
        }
        
        public static string MsgConnectToUseProduct {
            get {
                return ResourceManager.GetString("MsgConnectToUseProduct", resourceCulture);
            }
        }
        
        public static string NoResults {
            get {
                return ResourceManager.GetString("NoResults", resourceCulture);
            }
        }
        
        public static string OCR_Processing_Text_Label {
            get {
                return ResourceManager.GetString("OCR_Processing_Text_Label", resourceCulture);
            }
        }
        
        public static string PlayOptionsToolTip {
            get {
                return ResourceManager.GetString("PlayOptionsToolTip", resourceCulture);
            }
        }
        
        public static string PredictionCorrectionHotkeys_Correction {
            get {
                return ResourceManager.GetString("PredictionCorrectionHotkeys_Correction", resourceCulture);
            }
        }
        
        public static string PredictionCorrectionHotkeys_None {
            get {
                return ResourceManager.GetString("PredictionCorrectionHotkeys_None", resourceCulture);
            }
        }
        
        public static string PredictionCorrectionHotkeys_Prediction {
            get {
                return ResourceManager.GetString("PredictionCorrectionHotkeys_Prediction", resourceCulture);
            }
        }
        
        public static string PredictionCorrectionHotkeys_PredictionAndCorrection {
            get {
                return ResourceManager.GetString("PredictionCorrectionHotkeys_PredictionAndCorrection", resourceCulture);
            }
        }
        
        public static string PredictionMode_Nothing {
            get {
                return ResourceManager.GetString("PredictionMode_Nothing", resourceCulture);
            }
        }
        
        public static string PredictionMode_PredictNextWord {
            get {
                return ResourceManager.GetString("PredictionMode_PredictNextWord", resourceCulture);
            }
        }
        
        public static string PredictionMode_PredictThisWordOnly {
            get {
                return ResourceManager.GetString("PredictionMode_PredictThisWordOnly", resourceCulture);
            }
        }
        
        public static string PredictionPanelUC_FontInLists {
            get {
                return ResourceManager.GetString("PredictionPanelUC_FontInLists", resourceCulture);
            }
        }
        
        public static string PredictionPanelUC_NextWordPredictionCheckBox {
            get {
                return ResourceManager.GetString("PredictionPanelUC_NextWordPredictionCheckBox", resourceCulture);
            }
        }
        
        public static string PredictionPanelUC_NextWordPredictionLabel {
            get {
                return ResourceManager.GetString("PredictionPanelUC_NextWordPredictionLabel", resourceCulture);
            }
        }
        
        public static string PredictionPanelUC_PredictionActivatedCheckBox {
            get {
                return ResourceManager.GetString("PredictionPanelUC_PredictionActivatedCheckBox", resourceCulture);
            }
        }
        
        public static string PredictionPanelUC_PredictionFollowsCaretCheckBox {
            get {
                return ResourceManager.GetString("PredictionPanelUC_PredictionFollowsCaretCheckBox", resourceCulture);
            }
        }
        
        public static string PredictionPanelUC_PredictionFollowsCaretLabel {
            get {
                return ResourceManager.GetString("PredictionPanelUC_PredictionFollowsCaretLabel", resourceCulture);
            }
        }
        
        public static string PredictionPanelUC_PredictionsLengthLabel {
            get {
                return ResourceManager.GetString("PredictionPanelUC_PredictionsLengthLabel", resourceCulture);
            }
        }
        
        public static string PredictionPanelUC_PredictionsNumberLabel {
            get {
                return ResourceManager.GetString("PredictionPanelUC_PredictionsNumberLabel", resourceCulture);
            }
        }
        
        public static string ProgressIndicator_ContentText {
            get {
                return ResourceManager.GetString("ProgressIndicator_ContentText", resourceCulture);
            }
        }
        
        public static string ReadingService_Compress_Message {
            get {
                return ResourceManager.GetString("ReadingService_Compress_Message", resourceCulture);
            }
        }
        
        public static string ReadingService_Recording_Message {
            get {
                return ResourceManager.GetString("ReadingService_Recording_Message", resourceCulture);
            }
        }
        
        public static string ReadingService_SaveToFile_FileExists {
            get {
                return ResourceManager.GetString("ReadingService_SaveToFile_FileExists", resourceCulture);
            }
        }
        
        public static string ReadingService_SaveToFile_mp3 {
            get {
                return ResourceManager.GetString("ReadingService_SaveToFile_mp3", resourceCulture);
            }
        }
        
        public static string ReadingService_SaveToFile_Override {
            get {
                return ResourceManager.GetString("ReadingService_SaveToFile_Override", resourceCulture);
            }
        }
        
        public static string RegistrationControlEmailAlreadyExists {
            get {
                return ResourceManager.GetString("RegistrationControlEmailAlreadyExists", resourceCulture);
            }
        }
        
        public static string RegistrationControlProblemWithRegistration {
            get {
                return ResourceManager.GetString("RegistrationControlProblemWithRegistration", resourceCulture);
            }
        }
        
        public static string RegistrationReminderText {
            get {
                return ResourceManager.GetString("RegistrationReminderText", resourceCulture);
            }
        }
        
        public static string ReplacementDialog_Replacement {
            get {
                return ResourceManager.GetString("ReplacementDialog_Replacement", resourceCulture);
            }
        }
        
        public static string ReplacementDialog_Title {
            get {
                return ResourceManager.GetString("ReplacementDialog_Title", resourceCulture);
            }
        }
        
        public static string ReplacementDialog_Word {
            get {
                return ResourceManager.GetString("ReplacementDialog_Word", resourceCulture);
            }
        }
        
        public static string ReplacementFlyout_Header {
            get {
                return ResourceManager.GetString("ReplacementFlyout_Header", resourceCulture);
            }
        }
        
        public static string ReplacementFlyout_Replace {
            get {
                return ResourceManager.GetString("ReplacementFlyout_Replace", resourceCulture);
            }
        }
        
        public static string ReplacementFlyout_With {
            get {
                return ResourceManager.GetString("ReplacementFlyout_With", resourceCulture);
            }
        }
        
        public static string ReplacementTab_AddReplacementLabel {
            get {
                return ResourceManager.GetString("ReplacementTab_AddReplacementLabel", resourceCulture);
            }
        }
        
        public static string ReplacementTab_AllDictionariesLabel {
            get {
                return ResourceManager.GetString("ReplacementTab_AllDictionariesLabel", resourceCulture);
            }
        }
        
        public static string ReplacementTab_AllReplacementsLabel {
            get {
                return ResourceManager.GetString("ReplacementTab_AllReplacementsLabel", resourceCulture);
            }
        }
        
        public static string ReplacementTab_AllWordsLabel {
            get {
                return ResourceManager.GetString("ReplacementTab_AllWordsLabel", resourceCulture);
            }
        }
        
        public static string ReplacementTab_CancelButton {
            get {
                return ResourceManager.GetString("ReplacementTab_CancelButton", resourceCulture);
            }
        }
        
        public static string ReplacementTab_ReplacementLabel {
            get {
                return ResourceManager.GetString("ReplacementTab_ReplacementLabel", resourceCulture);
            }
        }
        
        public static string ReplacementTab_ReplacementsLabel {
            get {
                return ResourceManager.GetString("ReplacementTab_ReplacementsLabel", resourceCulture);
            }
        }
        
        public static string ReplacementTab_ReplacwmentDescriptonText {
            get {
                return ResourceManager.GetString("ReplacementTab_ReplacwmentDescriptonText", resourceCulture);
            }
        }
        
        public static string RuleAddMSG_Label {
            get {
                return ResourceManager.GetString("RuleAddMSG_Label", resourceCulture);
            }
        }
        
        public static string SchoolServerLoginForm_Cancel {
            get {
                return ResourceManager.GetString("SchoolServerLoginForm_Cancel", resourceCulture);
            }
        }
        
        public static string SchoolServerLoginForm_Description {
            get {
                return ResourceManager.GetString("SchoolServerLoginForm_Description", resourceCulture);
            }
        }
        
        public static string SchoolServerLoginForm_FailedLoginText {
            get {
                return ResourceManager.GetString("SchoolServerLoginForm_FailedLoginText", resourceCulture);
            }
        }
        
        public static string SchoolServerLoginForm_LoggingInStatus {
            get {
                return ResourceManager.GetString("SchoolServerLoginForm_LoggingInStatus", resourceCulture);
            }
        }
        
        public static string SchoolServerLoginForm_Login {
            get {
                return ResourceManager.GetString("SchoolServerLoginForm_Login", resourceCulture);
            }
        }
        
        public static string SchoolServerLoginForm_Password {
            get {
                return ResourceManager.GetString("SchoolServerLoginForm_Password", resourceCulture);
            }
        }
        
        public static string SchoolServerLoginForm_Title {
            get {
                return ResourceManager.GetString("SchoolServerLoginForm_Title", resourceCulture);
            }
        }
        
        public static string SchoolServerLoginForm_UserName {
            get {
                return ResourceManager.GetString("SchoolServerLoginForm_UserName", resourceCulture);
            }
        }
        
        public static string Set_HK_Dialog_Lable {
            get {
                return ResourceManager.GetString("Set_HK_Dialog_Lable", resourceCulture);
            }
        }
        
        public static string Settings_Downloading_Text {
            get {
                return ResourceManager.GetString("Settings_Downloading_Text", resourceCulture);
            }
        }
        
        public static string Settings_Tab_Administration_Administration {
            get {
                return ResourceManager.GetString("Settings_Tab_Administration_Administration", resourceCulture);
            }
        }
        
        public static string Settings_Tab_Administration_Licensemanager {
            get {
                return ResourceManager.GetString("Settings_Tab_Administration_Licensemanager", resourceCulture);
            }
        }
        
        public static string Settings_Tab_Administration_Support {
            get {
                return ResourceManager.GetString("Settings_Tab_Administration_Support", resourceCulture);
            }
        }
        
        public static string Settings_Tab_General {
            get {
                return ResourceManager.GetString("Settings_Tab_General", resourceCulture);
            }
        }
        
        public static string Settings_Tab_Group_Administration {
            get {
                return ResourceManager.GetString("Settings_Tab_Group_Administration", resourceCulture);
            }
        }
        
        public static string Settings_Tab_Group_Language {
            get {
                return ResourceManager.GetString("Settings_Tab_Group_Language", resourceCulture);
            }
        }
        
        public static string Settings_Tab_Group_Settings {
            get {
                return ResourceManager.GetString("Settings_Tab_Group_Settings", resourceCulture);
            }
        }
        
        public static string Settings_Tab_Profile {
            get {
                return ResourceManager.GetString("Settings_Tab_Profile", resourceCulture);
            }
        }
        
        public static string Settings_Tab_Settings_Appearance {
            get {
                return ResourceManager.GetString("Settings_Tab_Settings_Appearance", resourceCulture);
            }
        }
        
        public static string Settings_Tab_Settings_Hotkeys {
            get {
                return ResourceManager.GetString("Settings_Tab_Settings_Hotkeys", resourceCulture);
            }
        }
        
        public static string Settings_Tab_Settings_Tools {
            get {
                return ResourceManager.GetString("Settings_Tab_Settings_Tools", resourceCulture);
            }
        }
        
        public static string Settings_Tab_Wordlist {
            get {
                return ResourceManager.GetString("Settings_Tab_Wordlist", resourceCulture);
            }
        }
        
        public static string Settings_Title {
            get {
                return ResourceManager.GetString("Settings_Title", resourceCulture);
            }
        }
        
        public static string SettingsButtonTooltip {
            get {
                return ResourceManager.GetString("SettingsButtonTooltip", resourceCulture);
            }
        }
        
        public static string SortOption_Ascending {
            get {
                return ResourceManager.GetString("SortOption_Ascending", resourceCulture);
            }
        }
        
        public static string SortOption_Descending {
            get {
                return ResourceManager.GetString("SortOption_Descending", resourceCulture);
            }
        }
        
        public static string SortOrderList_Label {
            get {
                return ResourceManager.GetString("SortOrderList_Label", resourceCulture);
            }
        }
        
        public static string SortOrderList_Prefix {
            get {
                return ResourceManager.GetString("SortOrderList_Prefix", resourceCulture);
            }
        }
        
        public static string SpeechSlowDownButtonTooltip {
            get {
                return ResourceManager.GetString("SpeechSlowDownButtonTooltip", resourceCulture);
            }
        }
        
        public static string SpeechSpeedupButtonTooltip {
            get {
                return ResourceManager.GetString("SpeechSpeedupButtonTooltip", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_ChangeColorButton {
            get {
                return ResourceManager.GetString("SpeechTypingUC_ChangeColorButton", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_ChangeFontColorButton {
            get {
                return ResourceManager.GetString("SpeechTypingUC_ChangeFontColorButton", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_CharReading_Label {
            get {
                return ResourceManager.GetString("SpeechTypingUC_CharReading_Label", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_CorrectWordsReadingCheckBox {
            get {
                return ResourceManager.GetString("SpeechTypingUC_CorrectWordsReadingCheckBox", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_FontLabel {
            get {
                return ResourceManager.GetString("SpeechTypingUC_FontLabel", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_FontSettings_Label {
            get {
                return ResourceManager.GetString("SpeechTypingUC_FontSettings_Label", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_LetterNameReadgCheckBox {
            get {
                return ResourceManager.GetString("SpeechTypingUC_LetterNameReadgCheckBox", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_LetterSoundReadgCheckBox {
            get {
                return ResourceManager.GetString("SpeechTypingUC_LetterSoundReadgCheckBox", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_MisspelledWordsReadingCheckBox {
            get {
                return ResourceManager.GetString("SpeechTypingUC_MisspelledWordsReadingCheckBox", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_NoneReadCheckBox {
            get {
                return ResourceManager.GetString("SpeechTypingUC_NoneReadCheckBox", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_Read {
            get {
                return ResourceManager.GetString("SpeechTypingUC_Read", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_ReadInOverlayWindowCheckBox {
            get {
                return ResourceManager.GetString("SpeechTypingUC_ReadInOverlayWindowCheckBox", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_ReadOptionsOnHoverCheckBox {
            get {
                return ResourceManager.GetString("SpeechTypingUC_ReadOptionsOnHoverCheckBox", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_ReadSuggestions_Label {
            get {
                return ResourceManager.GetString("SpeechTypingUC_ReadSuggestions_Label", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_ReadWhileTyping_Label {
            get {
                return ResourceManager.GetString("SpeechTypingUC_ReadWhileTyping_Label", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_ScreenReadingOptionsLabel {
            get {
                return ResourceManager.GetString("SpeechTypingUC_ScreenReadingOptionsLabel", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_ScreenReadingTooltip {
            get {
                return ResourceManager.GetString("SpeechTypingUC_ScreenReadingTooltip", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_Sentence_Label {
            get {
                return ResourceManager.GetString("SpeechTypingUC_Sentence_Label", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_SentenceReadingCheckBox {
            get {
                return ResourceManager.GetString("SpeechTypingUC_SentenceReadingCheckBox", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_SpeechSpeedLabel {
            get {
                return ResourceManager.GetString("SpeechTypingUC_SpeechSpeedLabel", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_UseSAPISoundCheckBox {
            get {
                return ResourceManager.GetString("SpeechTypingUC_UseSAPISoundCheckBox", resourceCulture);
            }
        }
        
        public static string SpeechTypingUC_Word_Label {
            get {
                return ResourceManager.GetString("SpeechTypingUC_Word_Label", resourceCulture);
            }
        }
        
        public static string SpellCheckFinishedMessage {
            get {
                return ResourceManager.GetString("SpellCheckFinishedMessage", resourceCulture);
            }
        }
        
        public static string SpellCheckInterruptedMessage {
            get {
                return ResourceManager.GetString("SpellCheckInterruptedMessage", resourceCulture);
            }
        }
        
        public static string SpellcheckMedeDialog_Grammar_label {
            get {
                return ResourceManager.GetString("SpellcheckMedeDialog_Grammar_label", resourceCulture);
            }
        }
        
        public static string SpellcheckMedeDialog_label {
            get {
                return ResourceManager.GetString("SpellcheckMedeDialog_label", resourceCulture);
            }
        }
        
        public static string SpellcheckMedeDialog_Spellchek_label {
            get {
                return ResourceManager.GetString("SpellcheckMedeDialog_Spellchek_label", resourceCulture);
            }
        }
        
        public static string SpellCheckStartMessage {
            get {
                return ResourceManager.GetString("SpellCheckStartMessage", resourceCulture);
            }
        }
        
        public static string SpellerCompoundsMode_Acknowledge {
            get {
                return ResourceManager.GetString("SpellerCompoundsMode_Acknowledge", resourceCulture);
            }
        }
        
        public static string SpellerCompoundsMode_Compounds_Label {
            get {
                return ResourceManager.GetString("SpellerCompoundsMode_Compounds_Label", resourceCulture);
            }
        }
        
        public static string SpellerCompoundsMode_Ignore {
            get {
                return ResourceManager.GetString("SpellerCompoundsMode_Ignore", resourceCulture);
            }
        }
        
        public static string SpellerCompoundsMode_SuggestNew {
            get {
                return ResourceManager.GetString("SpellerCompoundsMode_SuggestNew", resourceCulture);
            }
        }
        
        public static string SpellerCompoundsMode_SuggestNewWithSeparator {
            get {
                return ResourceManager.GetString("SpellerCompoundsMode_SuggestNewWithSeparator", resourceCulture);
            }
        }
        
        public static string SpellerSchoolMode_High {
            get {
                return ResourceManager.GetString("SpellerSchoolMode_High", resourceCulture);
            }
        }
        
        public static string SpellerSchoolMode_Primary {
            get {
                return ResourceManager.GetString("SpellerSchoolMode_Primary", resourceCulture);
            }
        }
        
        public static string SpellerSchoolMode_Secondary {
            get {
                return ResourceManager.GetString("SpellerSchoolMode_Secondary", resourceCulture);
            }
        }
        
        public static string SpellerSuggestionMode_Advanced {
            get {
                return ResourceManager.GetString("SpellerSuggestionMode_Advanced", resourceCulture);
            }
        }
        
        public static string SpellerSuggestionMode_Normal {
            get {
                return ResourceManager.GetString("SpellerSuggestionMode_Normal", resourceCulture);
            }
        }
        
        public static string SpellerVocabularySize_Large {
            get {
                return ResourceManager.GetString("SpellerVocabularySize_Large", resourceCulture);
            }
        }
        
        public static string SpellerVocabularySize_Medium {
            get {
                return ResourceManager.GetString("SpellerVocabularySize_Medium", resourceCulture);
            }
        }
        
        public static string SpellerVocabularySize_Small {
            get {
                return ResourceManager.GetString("SpellerVocabularySize_Small", resourceCulture);
            }
        }
        
        public static string StartupWizard_ActivateTab {
            get {
                return ResourceManager.GetString("StartupWizard_ActivateTab", resourceCulture);
            }
        }
        
        public static string StartupWizard_Activation_DemoButtonLabel {
            get {
                return ResourceManager.GetString("StartupWizard_Activation_DemoButtonLabel", resourceCulture);
            }
        }
        
        public static string StartupWizard_Activation_ForgottenKeyLabel {
            get {
                return ResourceManager.GetString("StartupWizard_Activation_ForgottenKeyLabel", resourceCulture);
            }
        }
        
        public static string StartupWizard_Activation_KeyFieldLabel {
            get {
                return ResourceManager.GetString("StartupWizard_Activation_KeyFieldLabel", resourceCulture);
            }
        }
        
        public static string StartupWizard_BackButtonText {
            get {
                return ResourceManager.GetString("StartupWizard_BackButtonText", resourceCulture);
            }
        }
        
        public static string StartupWizard_DialectTab {
            get {
                return ResourceManager.GetString("StartupWizard_DialectTab", resourceCulture);
            }
        }
        
        public static string StartupWizard_Email_DoNot_Match_Error {
            get {
                return ResourceManager.GetString("StartupWizard_Email_DoNot_Match_Error", resourceCulture);
            }
        }
        
        public static string StartupWizard_Email_DoNot_Match_Error1 {
            get {
                return ResourceManager.GetString("StartupWizard_Email_DoNot_Match_Error1", resourceCulture);
            }
        }
        
        public static string StartupWizard_Email_IsNotValid_Error {
            get {
                return ResourceManager.GetString("StartupWizard_Email_IsNotValid_Error", resourceCulture);
            }
        }
        
        public static string StartupWizard_Email_IsNotValid_Error1 {
            get {
                return ResourceManager.GetString("StartupWizard_Email_IsNotValid_Error1", resourceCulture);
            }
        }
        
        public static string StartupWizard_Fill_Obligatory_Fields_Message {
            get {
                return ResourceManager.GetString("StartupWizard_Fill_Obligatory_Fields_Message", resourceCulture);
            }
        }
        
        public static string StartupWizard_LogIn_Button {
            get {
                return ResourceManager.GetString("StartupWizard_LogIn_Button", resourceCulture);
            }
        }
        
        public static string StartupWizard_Not_Valid_PhoneN {
            get {
                return ResourceManager.GetString("StartupWizard_Not_Valid_PhoneN", resourceCulture);
            }
        }
        
        public static string StartupWizard_Not_Valid_PhoneN1 {
            get {
                return ResourceManager.GetString("StartupWizard_Not_Valid_PhoneN1", resourceCulture);
            }
        }
        
        public static string StartupWizard_Problem_With_Demo_Reg_Message {
            get {
                return ResourceManager.GetString("StartupWizard_Problem_With_Demo_Reg_Message", resourceCulture);
            }
        }
        
        public static string StartupWizard_Problem_With_Demo_Reg_Message1 {
            get {
                return ResourceManager.GetString("StartupWizard_Problem_With_Demo_Reg_Message1", resourceCulture);
            }
        }
        
        public static string StartupWizard_RegisterTab {
            get {
                return ResourceManager.GetString("StartupWizard_RegisterTab", resourceCulture);
            }
        }
        
        public static string StartupWizard_SkipRegistration_Button {
            get {
                return ResourceManager.GetString("StartupWizard_SkipRegistration_Button", resourceCulture);
            }
        }
        
        public static string StartupWizard_Welcome_TabHeader {
            get {
                return ResourceManager.GetString("StartupWizard_Welcome_TabHeader", resourceCulture);
            }
        }
        
        public static string StartupWizard_WelcomeTab {
            get {
                return ResourceManager.GetString("StartupWizard_WelcomeTab", resourceCulture);
            }
        }
        
        public static string StartupWizardActivateAfterRegTabHeader {
            get {
                return ResourceManager.GetString("StartupWizardActivateAfterRegTabHeader", resourceCulture);
            }
        }
        
        public static string StartupWizardActivateWithRegistrationMessage {
            get {
                return ResourceManager.GetString("StartupWizardActivateWithRegistrationMessage", resourceCulture);
            }
        }
        
        public static string StartupWizardActivationExceptionMessage {
            get {
                return ResourceManager.GetString("StartupWizardActivationExceptionMessage", resourceCulture);
            }
        }
        
        public static string StartupWizardActivationExpiredTokenMsg {
            get {
                return ResourceManager.GetString("StartupWizardActivationExpiredTokenMsg", resourceCulture);
            }
        }
        
        public static string StartupWizardActivationKeyError {
            get {
                return ResourceManager.GetString("StartupWizardActivationKeyError", resourceCulture);
            }
        }
        
        public static string StartupWizardActivationKeyTooManyActivations {
            get {
                return ResourceManager.GetString("StartupWizardActivationKeyTooManyActivations", resourceCulture);
            }
        }
        
        public static string StartupWizardActivationLoginGeneralErrorMsg {
            get {
                return ResourceManager.GetString("StartupWizardActivationLoginGeneralErrorMsg", resourceCulture);
            }
        }
        
        public static string StartupWizardActivationWrongAppIdActivation {
            get {
                return ResourceManager.GetString("StartupWizardActivationWrongAppIdActivation", resourceCulture);
            }
        }
        
        public static string StartupWizardActivationWrongAppIdSite {
            get {
                return ResourceManager.GetString("StartupWizardActivationWrongAppIdSite", resourceCulture);
            }
        }
        
        public static string StartupWizardActivationWrongDateOnComputer {
            get {
                return ResourceManager.GetString("StartupWizardActivationWrongDateOnComputer", resourceCulture);
            }
        }
        
        public static string StartupWizardDemo_Email {
            get {
                return ResourceManager.GetString("StartupWizardDemo_Email", resourceCulture);
            }
        }
        
        public static string StartupWizardDemo_Email1 {
            get {
                return ResourceManager.GetString("StartupWizardDemo_Email1", resourceCulture);
            }
        }
        
        public static string StartupWizardDemo_FirstName {
            get {
                return ResourceManager.GetString("StartupWizardDemo_FirstName", resourceCulture);
            }
        }
        
        public static string StartupWizardDemo_LanguagesList {
            get {
                return ResourceManager.GetString("StartupWizardDemo_LanguagesList", resourceCulture);
            }
        }
        
        public static string StartupWizardDemo_LastName {
            get {
                return ResourceManager.GetString("StartupWizardDemo_LastName", resourceCulture);
            }
        }
        
        public static string StartupWizardDemo_NameSchoolBusiness {
            get {
                return ResourceManager.GetString("StartupWizardDemo_NameSchoolBusiness", resourceCulture);
            }
        }
        
        public static string StartupWizardDemo_Phone {
            get {
                return ResourceManager.GetString("StartupWizardDemo_Phone", resourceCulture);
            }
        }
        
        public static string StartupWizardDemo_Phone1 {
            get {
                return ResourceManager.GetString("StartupWizardDemo_Phone1", resourceCulture);
            }
        }
        
        public static string StartupWizardDemo_Postcode {
            get {
                return ResourceManager.GetString("StartupWizardDemo_Postcode", resourceCulture);
            }
        }
        
        public static string StartupWizardDemo_RepeatEmail {
            get {
                return ResourceManager.GetString("StartupWizardDemo_RepeatEmail", resourceCulture);
            }
        }
        
        public static string StartupWizardDemo_RepeatEmail1 {
            get {
                return ResourceManager.GetString("StartupWizardDemo_RepeatEmail1", resourceCulture);
            }
        }
        
        public static string StartupWizardDemo_WhoAreYou {
            get {
                return ResourceManager.GetString("StartupWizardDemo_WhoAreYou", resourceCulture);
            }
        }
        
        public static string StartupWizardNextButtonFinishText {
            get {
                return ResourceManager.GetString("StartupWizardNextButtonFinishText", resourceCulture);
            }
        }
        
        public static string StartupWizardNextButtonText {
            get {
                return ResourceManager.GetString("StartupWizardNextButtonText", resourceCulture);
            }
        }
        
        public static string SuggestionWindow_AddReplacementButton {
            get {
                return ResourceManager.GetString("SuggestionWindow_AddReplacementButton", resourceCulture);
            }
        }
        
        public static string SuggestionWindow_IgnoreBotton {
            get {
                return ResourceManager.GetString("SuggestionWindow_IgnoreBotton", resourceCulture);
            }
        }
        
        public static string SuggestionWindow_LearnWordButton {
            get {
                return ResourceManager.GetString("SuggestionWindow_LearnWordButton", resourceCulture);
            }
        }
        
        public static string SuggestionWindow_QuitButton {
            get {
                return ResourceManager.GetString("SuggestionWindow_QuitButton", resourceCulture);
            }
        }
        
        public static string ToolbarScanButtonLabel {
            get {
                return ResourceManager.GetString("ToolbarScanButtonLabel", resourceCulture);
            }
        }
        
        public static string ToolbarSizes_Large {
            get {
                return ResourceManager.GetString("ToolbarSizes_Large", resourceCulture);
            }
        }
        
        public static string ToolbarSizes_Med {
            get {
                return ResourceManager.GetString("ToolbarSizes_Med", resourceCulture);
            }
        }
        
        public static string ToolbarSizes_Small {
            get {
                return ResourceManager.GetString("ToolbarSizes_Small", resourceCulture);
            }
        }
        
        public static string ToolsPanel_ReadingFrame_ToolTip {
            get {
                return ResourceManager.GetString("ToolsPanel_ReadingFrame_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolsPanel_ScreenReader_ToolTip {
            get {
                return ResourceManager.GetString("ToolsPanel_ScreenReader_ToolTip", resourceCulture);
            }
        }
        
        public static string ToolsUC_CurrentAdvancedSpellCheckMode_Label {
            get {
                return ResourceManager.GetString("ToolsUC_CurrentAdvancedSpellCheckMode_Label", resourceCulture);
            }
        }
        
        public static string ToolsUC_CurrentSpellCheckMode_Label {
            get {
                return ResourceManager.GetString("ToolsUC_CurrentSpellCheckMode_Label", resourceCulture);
            }
        }
        
        public static string ToolsUC_CurrentSpellCheckMode_Tooltip {
            get {
                return ResourceManager.GetString("ToolsUC_CurrentSpellCheckMode_Tooltip", resourceCulture);
            }
        }
        
        public static string ToolsUC_CurrentSpellCheckMode_TooltipAdvanced {
            get {
                return ResourceManager.GetString("ToolsUC_CurrentSpellCheckMode_TooltipAdvanced", resourceCulture);
            }
        }
        
        public static string ToolsUC_Header_Label {
            get {
                return ResourceManager.GetString("ToolsUC_Header_Label", resourceCulture);
            }
        }
        
        public static string ToolsUC_ReadWhenWriting_Label {
            get {
                return ResourceManager.GetString("ToolsUC_ReadWhenWriting_Label", resourceCulture);
            }
        }
        
        public static string ToolsViewModel_GrammarChek_message {
            get {
                return ResourceManager.GetString("ToolsViewModel_GrammarChek_message", resourceCulture);
            }
        }
        
        public static string TPEditor_Exit_Confirm {
            get {
                return ResourceManager.GetString("TPEditor_Exit_Confirm", resourceCulture);
            }
        }
        
        public static string UserRegControlTooManyHeaderText {
            get {
                return ResourceManager.GetString("UserRegControlTooManyHeaderText", resourceCulture);
            }
        }
        
        public static string UserRegistrationForm_Header {
            get {
                return ResourceManager.GetString("UserRegistrationForm_Header", resourceCulture);
            }
        }
        
        public static string UserWord_ShowRule {
            get {
                return ResourceManager.GetString("UserWord_ShowRule", resourceCulture);
            }
        }
        
        public static string UserWordsTab_UserWordsFilterLabel {
            get {
                return ResourceManager.GetString("UserWordsTab_UserWordsFilterLabel", resourceCulture);
            }
        }
        
        public static string UserWordsTab_UserWordsLabel {
            get {
                return ResourceManager.GetString("UserWordsTab_UserWordsLabel", resourceCulture);
            }
        }
        
        public static string UserWordsUC_AddWord_Message {
            get {
                return ResourceManager.GetString("UserWordsUC_AddWord_Message", resourceCulture);
            }
        }
        
        public static string UserWordsUC_AddWord_Title {
            get {
                return ResourceManager.GetString("UserWordsUC_AddWord_Title", resourceCulture);
            }
        }
        
        public static string UserWordTab_DeleteWordButton {
            get {
                return ResourceManager.GetString("UserWordTab_DeleteWordButton", resourceCulture);
            }
        }
        
        public static string UserWordTab_EditWordButton {
            get {
                return ResourceManager.GetString("UserWordTab_EditWordButton", resourceCulture);
            }
        }
        
        public static string VerificationReminderText {
            get {
                return ResourceManager.GetString("VerificationReminderText", resourceCulture);
            }
        }
        
        public static string VerificationSetttingsLink_FirstPart {
            get {
                return ResourceManager.GetString("VerificationSetttingsLink_FirstPart", resourceCulture);
            }
        }
        
        public static string VerificationSetttingsLink_LastPart {
            get {
                return ResourceManager.GetString("VerificationSetttingsLink_LastPart", resourceCulture);
            }
        }
        
        public static string VerificationSetttingsLink_LinkPart {
            get {
                return ResourceManager.GetString("VerificationSetttingsLink_LinkPart", resourceCulture);
            }
        }
        
        public static string WordEditorPanel_ReplacementTabLabel {
            get {
                return ResourceManager.GetString("WordEditorPanel_ReplacementTabLabel", resourceCulture);
            }
        }
        
        public static string WordEditorPanel_UserWordTabLabel {
            get {
                return ResourceManager.GetString("WordEditorPanel_UserWordTabLabel", resourceCulture);
            }
        }
        
        public static string WordLettersValidationRule_Message {
            get {
                return ResourceManager.GetString("WordLettersValidationRule_Message", resourceCulture);
            }
        }
        
        public static string Wordlist_Name_Format {
            get {
                return ResourceManager.GetString("Wordlist_Name_Format", resourceCulture);
            }
        }
        
        public static string WordlistControl_WordlistComboBox_Label {
            get {
                return ResourceManager.GetString("WordlistControl_WordlistComboBox_Label", resourceCulture);
            }
        }
        
        public static string WordlistEditorPartialRulesUC_ReplacementsTab {
            get {
                return ResourceManager.GetString("WordlistEditorPartialRulesUC_ReplacementsTab", resourceCulture);
            }
        }
        
        public static string WordlistEditorPartialRulesUC_WordsTab {
            get {
                return ResourceManager.GetString("WordlistEditorPartialRulesUC_WordsTab", resourceCulture);
            }
        }
        
        public static string WordlistEditorUC_AddEmptyWordList {
            get {
                return ResourceManager.GetString("WordlistEditorUC_AddEmptyWordList", resourceCulture);
            }
        }
        
        public static string WordlistEditorUC_AddWord_Alert {
            get {
                return ResourceManager.GetString("WordlistEditorUC_AddWord_Alert", resourceCulture);
            }
        }
        
        public static string WordlistEditorUC_AddWordList_Message {
            get {
                return ResourceManager.GetString("WordlistEditorUC_AddWordList_Message", resourceCulture);
            }
        }
        
        public static string WordlistEditorUC_AddWordList_Title {
            get {
                return ResourceManager.GetString("WordlistEditorUC_AddWordList_Title", resourceCulture);
            }
        }
        
        public static string WordlistEditorUC_AddWordListFromDocument {
            get {
                return ResourceManager.GetString("WordlistEditorUC_AddWordListFromDocument", resourceCulture);
            }
        }
        
        public static string WordlistEditorUC_CopyMove_Alert1 {
            get {
                return ResourceManager.GetString("WordlistEditorUC_CopyMove_Alert1", resourceCulture);
            }
        }
        
        public static string WordlistEditorUC_CopyMove_Alert2 {
            get {
                return ResourceManager.GetString("WordlistEditorUC_CopyMove_Alert2", resourceCulture);
            }
        }
        
        public static string WordlistEditorUC_CreateWordlist {
            get {
                return ResourceManager.GetString("WordlistEditorUC_CreateWordlist", resourceCulture);
            }
        }
        
        public static string WordlistEditorUC_ImportWordList {
            get {
                return ResourceManager.GetString("WordlistEditorUC_ImportWordList", resourceCulture);
            }
        }
        
        public static string WordlistEditorUC_NewWord {
            get {
                return ResourceManager.GetString("WordlistEditorUC_NewWord", resourceCulture);
            }
        }
        
        public static string WordlistEditorUC_ResultsInOther {
            get {
                return ResourceManager.GetString("WordlistEditorUC_ResultsInOther", resourceCulture);
            }
        }
        
        public static string WordlistEditorUC_ShowReplacements {
            get {
                return ResourceManager.GetString("WordlistEditorUC_ShowReplacements", resourceCulture);
            }
        }
        
        public static string WordlistEditorUC_WordAndRulesGrid_MoveCopy {
            get {
                return ResourceManager.GetString("WordlistEditorUC_WordAndRulesGrid_MoveCopy", resourceCulture);
            }
        }
        
        public static string WordlistEditorUC_WordAndRulesGrid_RuleWotermark {
            get {
                return ResourceManager.GetString("WordlistEditorUC_WordAndRulesGrid_RuleWotermark", resourceCulture);
            }
        }
        
        public static string WordlistEditorUC_WordlistName_Format {
            get {
                return ResourceManager.GetString("WordlistEditorUC_WordlistName_Format", resourceCulture);
            }
        }
        
        public static string WordlistEditorUC_WordWxistsInAllWordlists {
            get {
                return ResourceManager.GetString("WordlistEditorUC_WordWxistsInAllWordlists", resourceCulture);
            }
        }
        
        public static string WordsEditorViewModel_RemoveRule_Caption {
            get {
                return ResourceManager.GetString("WordsEditorViewModel_RemoveRule_Caption", resourceCulture);
            }
        }
        
        public static string WordsEditorViewModel_RemoveRule_Confirm {
            get {
                return ResourceManager.GetString("WordsEditorViewModel_RemoveRule_Confirm", resourceCulture);
            }
        }
        
        public static string WordsEditorViewModel_RemoveWord_Caption {
            get {
                return ResourceManager.GetString("WordsEditorViewModel_RemoveWord_Caption", resourceCulture);
            }
        }
        
        public static string WordsEditorViewModel_RemoveWordList_Caption {
            get {
                return ResourceManager.GetString("WordsEditorViewModel_RemoveWordList_Caption", resourceCulture);
            }
        }
        
        public static string WordsEditorViewModel_SelectedCulture_Format {
            get {
                return ResourceManager.GetString("WordsEditorViewModel_SelectedCulture_Format", resourceCulture);
            }
        }
        
        public static string WritingPanel_Spellcheck_Mode_Label {
            get {
                return ResourceManager.GetString("WritingPanel_Spellcheck_Mode_Label", resourceCulture);
            }
        }
        
        public static string WritingPanelUC_Appearance_label {
            get {
                return ResourceManager.GetString("WritingPanelUC_Appearance_label", resourceCulture);
            }
        }
        
        public static string WritingPanelUC_ColorTextBackground {
            get {
                return ResourceManager.GetString("WritingPanelUC_ColorTextBackground", resourceCulture);
            }
        }
        
        public static string WritingPanelUC_CorrectionLebel {
            get {
                return ResourceManager.GetString("WritingPanelUC_CorrectionLebel", resourceCulture);
            }
        }
        
        public static string WritingPanelUC_Header {
            get {
                return ResourceManager.GetString("WritingPanelUC_Header", resourceCulture);
            }
        }
        
        public static string WritingPanelUC_PredictionLebel {
            get {
                return ResourceManager.GetString("WritingPanelUC_PredictionLebel", resourceCulture);
            }
        }
        
        public static string WritingPanelUC_PredictNextWord_label {
            get {
                return ResourceManager.GetString("WritingPanelUC_PredictNextWord_label", resourceCulture);
            }
        }
        
        public static string WritingPanelUC_PredictOrCorrect_label {
            get {
                return ResourceManager.GetString("WritingPanelUC_PredictOrCorrect_label", resourceCulture);
            }
        }
        
        public static string WritingPanelUC_PredictOrCorrect_Tooltip {
            get {
                return ResourceManager.GetString("WritingPanelUC_PredictOrCorrect_Tooltip", resourceCulture);
            }
        }
        
        public static string WritingPanelUC_ReadSuggestions {
            get {
                return ResourceManager.GetString("WritingPanelUC_ReadSuggestions", resourceCulture);
            }
        }
        
        public static string WritingPanelUC_ShowHotkeysCheckbox {
            get {
                return ResourceManager.GetString("WritingPanelUC_ShowHotkeysCheckbox", resourceCulture);
            }
        }
        
        public static string WritingPanelUC_ShowLines {
            get {
                return ResourceManager.GetString("WritingPanelUC_ShowLines", resourceCulture);
            }
        }
        
        public static string WritingPanelUC_SuggestCorection_label {
            get {
                return ResourceManager.GetString("WritingPanelUC_SuggestCorection_label", resourceCulture);
            }
        }
    }
}
