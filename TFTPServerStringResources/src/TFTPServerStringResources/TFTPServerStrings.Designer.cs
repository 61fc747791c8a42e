namespace TFTPServerStringResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class TFTPServerStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TFTPServerStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TFTPServerStringResources.TFTPServerStrings", typeof(TFTPServerStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string LanguageNameString {
            get {
                return ResourceManager.GetString("LanguageNameString", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_AboutBoxToolName {
            get {
                return ResourceManager.GetString("TFTPServerGUI_AboutBoxToolName", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_AboutBoxToolNameFree {
            get {
                return ResourceManager.GetString("TFTPServerGUI_AboutBoxToolNameFree", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_AboutForm_VersionFormatString {
            get {
                return ResourceManager.GetString("TFTPServerGUI_AboutForm_VersionFormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_AddIPAddrRangeForm_AddIpAddresses {
            get {
                return ResourceManager.GetString("TFTPServerGUI_AddIPAddrRangeForm_AddIpAddresses", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_AddIPAddrRangeForm_From {
            get {
                return ResourceManager.GetString("TFTPServerGUI_AddIPAddrRangeForm_From", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_AddIPAddrRangeForm_IPRangeStatus {
            get {
                return ResourceManager.GetString("TFTPServerGUI_AddIPAddrRangeForm_IPRangeStatus", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_AddIPAddrRangeForm_IPv4Range {
            get {
                return ResourceManager.GetString("TFTPServerGUI_AddIPAddrRangeForm_IPv4Range", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_AddIPAddrRangeForm_IPv6Range {
            get {
                return ResourceManager.GetString("TFTPServerGUI_AddIPAddrRangeForm_IPv6Range", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_AddIPAddrRangeForm_To {
            get {
                return ResourceManager.GetString("TFTPServerGUI_AddIPAddrRangeForm_To", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_Cancel {
            get {
                return ResourceManager.GetString("TFTPServerGUI_Cancel", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_ForceUseAscii {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_ForceUseAscii", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_ForceUseAsciiTooltip {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_ForceUseAsciiTooltip", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_GeneralTab_AddToTray {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_GeneralTab_AddToTray", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_GeneralTab_AllowDirectoryJunction {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_GeneralTab_AllowDirectoryJunction", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_GeneralTab_Browse {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_GeneralTab_Browse", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_GeneralTab_RenameFilesOnConflict {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_GeneralTab_RenameFilesOnConflict", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_GeneralTab_Retry {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_GeneralTab_Retry", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_GeneralTab_RetryAfter {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_GeneralTab_RetryAfter", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_GeneralTab_RootDirectory {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_GeneralTab_RootDirectory", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_GeneralTab_Seconds {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_GeneralTab_Seconds", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_GeneralTab_Start {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_GeneralTab_Start", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_GeneralTab_Status {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_GeneralTab_Status", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_GeneralTab_Stop {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_GeneralTab_Stop", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_GeneralTab_Storage {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_GeneralTab_Storage", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_GeneralTab_TabText {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_GeneralTab_TabText", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_GeneralTab_TftpConfiguration {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_GeneralTab_TftpConfiguration", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_GeneralTab_Timeout {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_GeneralTab_Timeout", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_GeneralTab_TrayIcon {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_GeneralTab_TrayIcon", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_LanguageTab_DisplayLanguage {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_LanguageTab_DisplayLanguage", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_LanguageTab_RestartNotice {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_LanguageTab_RestartNotice", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_LanguageTab_RestartNotice_Title {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_LanguageTab_RestartNotice_Title", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_LanguageTab_TabText {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_LanguageTab_TabText", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_Msg_BindingError {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_Msg_BindingError", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_Msg_CannotStartService {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_Msg_CannotStartService", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_Msg_CannotStopService {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_Msg_CannotStopService", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_Msg_CantUseMappedDrive {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_Msg_CantUseMappedDrive", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_Msg_DuplicateSubnet {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_Msg_DuplicateSubnet", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_Msg_DuplicateSubnetDesc {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_Msg_DuplicateSubnetDesc", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_Msg_Error {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_Msg_Error", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_Msg_Information {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_Msg_Information", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_Msg_InvalidBinding {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_Msg_InvalidBinding", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_Msg_InvalidDirectoryFormatString {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_Msg_InvalidDirectoryFormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_Msg_NoRWAccess {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_Msg_NoRWAccess", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_Msg_NotValidSubnet {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_Msg_NotValidSubnet", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_Msg_NotValidSubnetDesc {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_Msg_NotValidSubnetDesc", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_Msg_SelectIpRange {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_Msg_SelectIpRange", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_Msg_Warning {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_Msg_Warning", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_RenameTooltip {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_RenameTooltip", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_SecurityTab_Add {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_SecurityTab_Add", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_SecurityTab_AllowAllIp {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_SecurityTab_AllowAllIp", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_SecurityTab_AllowFollowing {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_SecurityTab_AllowFollowing", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_SecurityTab_IpRestrictions {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_SecurityTab_IpRestrictions", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_SecurityTab_PermitedTypes {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_SecurityTab_PermitedTypes", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_SecurityTab_Receive {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_SecurityTab_Receive", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_SecurityTab_Remove {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_SecurityTab_Remove", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_SecurityTab_Send {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_SecurityTab_Send", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_SecurityTab_SendAndReceive {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_SecurityTab_SendAndReceive", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_SecurityTab_TabText {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_SecurityTab_TabText", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_ServerBindingsTab_AvailableAddresses {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_ServerBindingsTab_AvailableAddresses", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_ServerBindingsTab_BindAny {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_ServerBindingsTab_BindAny", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_ServerBindingsTab_BindTo {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_ServerBindingsTab_BindTo", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_ServerBindingsTab_BindToAll {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_ServerBindingsTab_BindToAll", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_ServerBindingsTab_BindToFirstWorking {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_ServerBindingsTab_BindToFirstWorking", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_ServerBindingsTab_CustomBinding {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_ServerBindingsTab_CustomBinding", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_ServerBindingsTab_TabText {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_ServerBindingsTab_TabText", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ConfigForm_ServerBindingsTab_UsedNics {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ConfigForm_ServerBindingsTab_UsedNics", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_Constants_TFTP_IS_BUSY_BODY {
            get {
                return ResourceManager.GetString("TFTPServerGUI_Constants_TFTP_IS_BUSY_BODY", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_Constants_TFTP_IS_BUSY_TITLE {
            get {
                return ResourceManager.GetString("TFTPServerGUI_Constants_TFTP_IS_BUSY_TITLE", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_Constants_TFTP_STATUS_OFF {
            get {
                return ResourceManager.GetString("TFTPServerGUI_Constants_TFTP_STATUS_OFF", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_Constants_TFTP_STATUS_ON {
            get {
                return ResourceManager.GetString("TFTPServerGUI_Constants_TFTP_STATUS_ON", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_Errors_DefaultError {
            get {
                return ResourceManager.GetString("TFTPServerGUI_Errors_DefaultError", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_Errors_EndIpIsNotValid {
            get {
                return ResourceManager.GetString("TFTPServerGUI_Errors_EndIpIsNotValid", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_Errors_IpAddressInvalid {
            get {
                return ResourceManager.GetString("TFTPServerGUI_Errors_IpAddressInvalid", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_Errors_ReInstall {
            get {
                return ResourceManager.GetString("TFTPServerGUI_Errors_ReInstall", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_Errors_StartAddressAlreadyExists {
            get {
                return ResourceManager.GetString("TFTPServerGUI_Errors_StartAddressAlreadyExists", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_Errors_StartIpIsGreaterEndIp {
            get {
                return ResourceManager.GetString("TFTPServerGUI_Errors_StartIpIsGreaterEndIp", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_Errors_StartIpIsNotValid {
            get {
                return ResourceManager.GetString("TFTPServerGUI_Errors_StartIpIsNotValid", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_LanguageSelectionLabel {
            get {
                return ResourceManager.GetString("TFTPServerGUI_LanguageSelectionLabel", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_LanguageSelectionTitle {
            get {
                return ResourceManager.GetString("TFTPServerGUI_LanguageSelectionTitle", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_File {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_File", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_File_ClearLog {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_File_ClearLog", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_File_Configure {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_File_Configure", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_File_Exit {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_File_Exit", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Help {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Help", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Help_About {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Help_About", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Help_Contents {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Help_Contents", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Help_FAQ {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Help_FAQ", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Help_HelpOnTftp {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Help_HelpOnTftp", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Help_HelpOnTftp_Brazil {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Help_HelpOnTftp_Brazil", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Help_HelpOnTftp_English {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Help_HelpOnTftp_English", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Help_HelpOnTftp_German {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Help_HelpOnTftp_German", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Help_HelpOnTftp_Japanese {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Help_HelpOnTftp_Japanese", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Help_OnlineManual {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Help_OnlineManual", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Help_ProvideFeedback {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Help_ProvideFeedback", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Help_SLC {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Help_SLC", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Help_SoftwareUpdates {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Help_SoftwareUpdates", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Help_ValteMexWebSite {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Help_ValteMexWebSite", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Help_TipOfTheDay {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Help_TipOfTheDay", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Tools {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Tools", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Tools_BandwidthGauges {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Tools_BandwidthGauges", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Tools_CiscoConfigEditor {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Tools_CiscoConfigEditor", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Tools_CPULoad {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Tools_CPULoad", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Tools_IPNetworkBrowser {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Tools_IPNetworkBrowser", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Tools_MIBBrowser {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Tools_MIBBrowser", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Tools_NetworkSonar {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Tools_NetworkSonar", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Tools_NMP {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Tools_NMP", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Tools_PingSweep {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Tools_PingSweep", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Tools_ProxyPing {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Tools_ProxyPing", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Tools_SNMPGraph {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Tools_SNMPGraph", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Tools_SwitchPortMapper {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Tools_SwitchPortMapper", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Tools_SyslogServer {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Tools_SyslogServer", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Menu_Tools_WanKiller {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Menu_Tools_WanKiller", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Msg_CannotRestartService {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Msg_CannotRestartService", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Msg_CannotStartService {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Msg_CannotStartService", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Msg_CannotStopService {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Msg_CannotStopService", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Msg_ClearLog {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Msg_ClearLog", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_Msg_ClearLogDesc {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_Msg_ClearLogDesc", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_NotShownMessagesFormatString {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_NotShownMessagesFormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_RestartErrorFormatString {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_RestartErrorFormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_ServiceErrorFormatString {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_ServiceErrorFormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_ServiceStarted {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_ServiceStarted", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_ServiceStoped {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_ServiceStoped", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_StartErrorFormatString {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_StartErrorFormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_StatusBar_Any {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_StatusBar_Any", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_StatusBar_FirsOfFormatString {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_StatusBar_FirsOfFormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_StopErrorFormatString {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_StopErrorFormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_TrayIcon_Close {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_TrayIcon_Close", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_TrayIcon_Exit {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_TrayIcon_Exit", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_TrayIcon_Open {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_TrayIcon_Open", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_TrayIcon_StartTFTPService {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_TrayIcon_StartTFTPService", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_MainForm_TrayIcon_StopTFTPService {
            get {
                return ResourceManager.GetString("TFTPServerGUI_MainForm_TrayIcon_StopTFTPService", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_Ok {
            get {
                return ResourceManager.GetString("TFTPServerGUI_Ok", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_PermListFormatString {
            get {
                return ResourceManager.GetString("TFTPServerGUI_PermListFormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_PermListFrom {
            get {
                return ResourceManager.GetString("TFTPServerGUI_PermListFrom", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_PermListTo {
            get {
                return ResourceManager.GetString("TFTPServerGUI_PermListTo", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_ValteMexTftpServer {
            get {
                return ResourceManager.GetString("TFTPServerGUI_ValteMexTftpServer", resourceCulture);
            }
        }
        
        internal static string TFTPServerGUI_UnexpectedError {
            get {
                return ResourceManager.GetString("TFTPServerGUI_UnexpectedError", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_ConnectionPool_BindFollowing {
            get {
                return ResourceManager.GetString("TFTPServerService_ConnectionPool_BindFollowing", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_ConnectionPool_ConnectionProhibited {
            get {
                return ResourceManager.GetString("TFTPServerService_ConnectionPool_ConnectionProhibited", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_ConnectionPool_HostAsDoSAtacker {
            get {
                return ResourceManager.GetString("TFTPServerService_ConnectionPool_HostAsDoSAtacker", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_ConnectionPool_NoGet {
            get {
                return ResourceManager.GetString("TFTPServerService_ConnectionPool_NoGet", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_ConnectionPool_NoPut {
            get {
                return ResourceManager.GetString("TFTPServerService_ConnectionPool_NoPut", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_ConnectionPool_NotAllowedIp {
            get {
                return ResourceManager.GetString("TFTPServerService_ConnectionPool_NotAllowedIp", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_ConnectionPool_TooManyConnections {
            get {
                return ResourceManager.GetString("TFTPServerService_ConnectionPool_TooManyConnections", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_ConnectionPool_TransmissionRejected {
            get {
                return ResourceManager.GetString("TFTPServerService_ConnectionPool_TransmissionRejected", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_ConnectionPool_UnableToBindAny {
            get {
                return ResourceManager.GetString("TFTPServerService_ConnectionPool_UnableToBindAny", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_ConnectionPool_UnableToBindFormatString {
            get {
                return ResourceManager.GetString("TFTPServerService_ConnectionPool_UnableToBindFormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_ConnectionPool_WrongPacketType {
            get {
                return ResourceManager.GetString("TFTPServerService_ConnectionPool_WrongPacketType", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Connections_BailingOutBadChars {
            get {
                return ResourceManager.GetString("TFTPServerService_Connections_BailingOutBadChars", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Connections_BailingOutBadPath {
            get {
                return ResourceManager.GetString("TFTPServerService_Connections_BailingOutBadPath", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Connections_Completed2FormatString {
            get {
                return ResourceManager.GetString("TFTPServerService_Connections_Completed2FormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Connections_CompletedFormatString {
            get {
                return ResourceManager.GetString("TFTPServerService_Connections_CompletedFormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Connections_DeletingExistingFile {
            get {
                return ResourceManager.GetString("TFTPServerService_Connections_DeletingExistingFile", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Connections_DroppedPeerDidNotRespond {
            get {
                return ResourceManager.GetString("TFTPServerService_Connections_DroppedPeerDidNotRespond", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Connections_FileExistsFormatString {
            get {
                return ResourceManager.GetString("TFTPServerService_Connections_FileExistsFormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Connections_FileSize {
            get {
                return ResourceManager.GetString("TFTPServerService_Connections_FileSize", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Connections_IllegalCharacters {
            get {
                return ResourceManager.GetString("TFTPServerService_Connections_IllegalCharacters", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Connections_InterruptedByClientCauseFromatString {
            get {
                return ResourceManager.GetString("TFTPServerService_Connections_InterruptedByClientCauseFromatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Connections_InterruptedByClientErrorPacket2FromatString {
            get {
                return ResourceManager.GetString("TFTPServerService_Connections_InterruptedByClientErrorPacket2FromatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Connections_InterruptedByClientErrorPacketFromatString {
            get {
                return ResourceManager.GetString("TFTPServerService_Connections_InterruptedByClientErrorPacketFromatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Connections_InvalidPath {
            get {
                return ResourceManager.GetString("TFTPServerService_Connections_InvalidPath", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Connections_RenamingFileFormatString {
            get {
                return ResourceManager.GetString("TFTPServerService_Connections_RenamingFileFormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Connections_StartedFormatString {
            get {
                return ResourceManager.GetString("TFTPServerService_Connections_StartedFormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Connections_StartedTransferFormatString {
            get {
                return ResourceManager.GetString("TFTPServerService_Connections_StartedTransferFormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Connections_TransmissionFailedFormatString {
            get {
                return ResourceManager.GetString("TFTPServerService_Connections_TransmissionFailedFormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Errors_AcknowledgePackets {
            get {
                return ResourceManager.GetString("TFTPServerService_Errors_AcknowledgePackets", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Errors_IllegalTftpOperationFormatString {
            get {
                return ResourceManager.GetString("TFTPServerService_Errors_IllegalTftpOperationFormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Errors_IncorrectTftpPacketException_CantReadTransferMode {
            get {
                return ResourceManager.GetString("TFTPServerService_Errors_IncorrectTftpPacketException_CantReadTransferMode", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Errors_IncorrectTftpPacketException_IncorrectFileName {
            get {
                return ResourceManager.GetString("TFTPServerService_Errors_IncorrectTftpPacketException_IncorrectFileName", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Errors_IsOACKPacketFormatString {
            get {
                return ResourceManager.GetString("TFTPServerService_Errors_IsOACKPacketFormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Errors_NotEstablishedConnection {
            get {
                return ResourceManager.GetString("TFTPServerService_Errors_NotEstablishedConnection", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Errors_PDUProhibitedFormatString {
            get {
                return ResourceManager.GetString("TFTPServerService_Errors_PDUProhibitedFormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Errors_UnknownOperationCode {
            get {
                return ResourceManager.GetString("TFTPServerService_Errors_UnknownOperationCode", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_Errors_WrongBlockNumber {
            get {
                return ResourceManager.GetString("TFTPServerService_Errors_WrongBlockNumber", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_IncomingPacket_ZeroPacketFormatString {
            get {
                return ResourceManager.GetString("TFTPServerService_IncomingPacket_ZeroPacketFormatString", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_TFTPServer_MessageTruncated {
            get {
                return ResourceManager.GetString("TFTPServerService_TFTPServer_MessageTruncated", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_TFTPServer_NoAddresses {
            get {
                return ResourceManager.GetString("TFTPServerService_TFTPServer_NoAddresses", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_TFTPServer_TFTPErrors_AccessDenied {
            get {
                return ResourceManager.GetString("TFTPServerService_TFTPServer_TFTPErrors_AccessDenied", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_TFTPServer_TFTPErrors_DiskFull {
            get {
                return ResourceManager.GetString("TFTPServerService_TFTPServer_TFTPErrors_DiskFull", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_TFTPServer_TFTPErrors_FileExists {
            get {
                return ResourceManager.GetString("TFTPServerService_TFTPServer_TFTPErrors_FileExists", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_TFTPServer_TFTPErrors_FileNotFound {
            get {
                return ResourceManager.GetString("TFTPServerService_TFTPServer_TFTPErrors_FileNotFound", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_TFTPServer_TFTPErrors_IllegalOperation {
            get {
                return ResourceManager.GetString("TFTPServerService_TFTPServer_TFTPErrors_IllegalOperation", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_TFTPServer_TFTPErrors_InvalidOption {
            get {
                return ResourceManager.GetString("TFTPServerService_TFTPServer_TFTPErrors_InvalidOption", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_TFTPServer_TFTPErrors_NoConnection {
            get {
                return ResourceManager.GetString("TFTPServerService_TFTPServer_TFTPErrors_NoConnection", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_TFTPServer_TFTPErrors_NoSuchUser {
            get {
                return ResourceManager.GetString("TFTPServerService_TFTPServer_TFTPErrors_NoSuchUser", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_TFTPServer_TFTPErrors_Timeout {
            get {
                return ResourceManager.GetString("TFTPServerService_TFTPServer_TFTPErrors_Timeout", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_TFTPServer_TFTPErrors_Unknown {
            get {
                return ResourceManager.GetString("TFTPServerService_TFTPServer_TFTPErrors_Unknown", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_TFTPServer_TFTPErrors_UnknownTransferId {
            get {
                return ResourceManager.GetString("TFTPServerService_TFTPServer_TFTPErrors_UnknownTransferId", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_TFTPServer_TFTPErrors_WrongErrorCode {
            get {
                return ResourceManager.GetString("TFTPServerService_TFTPServer_TFTPErrors_WrongErrorCode", resourceCulture);
            }
        }
        
        internal static string TFTPServerService_TFTPServer_UnableToBindFormatString {
            get {
                return ResourceManager.GetString("TFTPServerService_TFTPServer_UnableToBindFormatString", resourceCulture);
            }
        }
    }
}
