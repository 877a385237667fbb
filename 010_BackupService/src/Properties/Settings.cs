namespace BackupService.Properties
{
    /// <summary>
    /// The server's settings, read from the applicationSettings section "BackupService.Properties.Settings"
    /// of its App.config. connectionString is an Entity Framework connection string over the model files
    /// embedded in this assembly (Data.BackupSolution.csdl/ssdl/msl).
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGenerated]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("metadata=res://BackupService/Data.BackupSolution.csdl|res://BackupService/Data.BackupSolution.ssdl|res://BackupService/Data.BackupSolution.msl;provider=System.Data.SQLite.EF6;provider connection string=\"data source=BackupSolution.db\"")]
        public string connectionString
        {
            get { return (string)this["connectionString"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://127.0.0.1:8731/AgentManager")]
        public string agentManagerService
        {
            get { return (string)this["agentManagerService"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://127.0.0.1:8732/DataService")]
        public string hostAddressOfNotificator
        {
            get { return (string)this["hostAddressOfNotificator"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string CertificationSerialNumber
        {
            get { return (string)this["CertificationSerialNumber"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool RemoteOrLocal
        {
            get { return (bool)this["RemoteOrLocal"]; }
        }

        [global::System.Configuration.ApplicationScopedSetting]
        [global::System.Configuration.DefaultSettingValue("127.0.0.1")]
        public string LicenseServerIp
        {
            get { return (string)this["LicenseServerIp"]; }
        }
    }
}
