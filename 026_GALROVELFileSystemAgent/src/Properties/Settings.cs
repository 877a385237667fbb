using System.Configuration;
using GALROVEL.FileSystem;

namespace GALROVEL.FileSystemAgent.Properties
{
    /// <summary>The agent's settings, read from its App.config.</summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>The server's agent endpoint (its agentManagerService).</summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:8731/AgentManager")]
        public string ServerAddress => (string)this["ServerAddress"];

        [ApplicationScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public FileSystemSetting[] FileSystems => (FileSystemSetting[])this["FileSystems"] ?? new FileSystemSetting[0];
    }

    /// <summary>
    /// An agent: Name is the agent name the server knows, Password that agent's service password,
    /// ServiceAddress where it is served; Resources are its own resources (its tape slots), each named
    /// as the server's AgentResource, of a FileSystemType at BaseAddress, opened with UserName/UserPassword.
    /// </summary>
    public class FileSystemSetting
    {
        public string Name { get; set; }
        public string Password { get; set; }
        public FileSystemType FileSystemType { get; set; }
        public string BaseAddress { get; set; }
        public string UserName { get; set; }
        public string UserPassword { get; set; }
        public int? Encoding { get; set; }
        public string ServiceAddress { get; set; }
        public bool WriteByMinOrMax { get; set; }
        public ulong LtfsIndexWritesPeriods { get; set; }
        public FileSystemSetting[] Resources { get; set; }
    }
}
