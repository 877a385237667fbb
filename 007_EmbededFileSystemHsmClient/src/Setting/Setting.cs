using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using EntityFrameWorkSearchability.Setting;

namespace EmbededFileSystemHsmClient.Setting
{
    /// <summary>
    /// The client's settings, read once from Setting.xml next to the executable. The password is
    /// stored encrypted when IsEncrypted is set, plain otherwise.
    /// </summary>
    [Serializable]
    public class Setting
    {
        private static Setting _settings;

        [XmlElement(Order = 1)]
        public bool IsEncrypted { get; set; }

        /// <summary>The address of the server's data service.</summary>
        [XmlElement(Order = 2)]
        public string ServerAddress { get; set; }

        [XmlElement(Order = 3)]
        public string UserName { get; set; }

        [XmlElement(Order = 4)]
        public string Password { get; set; }

        /// <summary>The base address this client receives the server's notifications on; the user name is appended.</summary>
        [XmlElement(Order = 5)]
        public string ClientAddress { get; set; }

        [XmlElement(Order = 6)]
        public string CertificationSerial { get; set; }

        /// <summary>The job on the server that this client's file system jobs belong to.</summary>
        [XmlElement(Order = 7)]
        public string ClientJobName { get; set; }

        /// <summary>The agent pool that runs this client's jobs.</summary>
        [XmlElement(Order = 8)]
        public string AgentPoolName { get; set; }

        /// <summary>The agent resource that shares the watched folder (sharing://name/...).</summary>
        [XmlElement(Order = 9)]
        public string AgentResourceName { get; set; }

        /// <summary>The watched folder; its first-level folders are named after tape pools.</summary>
        [XmlElement(Order = 10)]
        public string FilteredDirectory { get; set; }

        [XmlElement(Order = 11)]
        public bool AskMetaDataForBackupOrNot { get; set; }

        [XmlElement(Order = 12)]
        public bool AskVersionForRestoreOrRestoreLast { get; set; }

        private static string Location
        {
            get { return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Setting.xml"); }
        }

        public static Setting Settings
        {
            get
            {
                if (_settings == null)
                {
                    using (var stream = File.OpenRead(Location))
                        _settings = (Setting)new XmlSerializer(typeof(Setting)).Deserialize(stream);
                }
                return _settings;
            }
        }

        public string getPAss()
        {
            return IsEncrypted ? EncryptDecrypedData.createInstance().decryptString(Password) : Password;
        }

        /// <summary>
        /// The entity connection string through the data service provider. The main window's
        /// connection (true) gives the server the address its notifications go to; the message
        /// consumer's (false) gives that address followed by "MesssageConsumer".
        /// </summary>
        public string GetEntityConnectionStr(bool firstOrsecond)
        {
            return string.Format("metadata=res://EmbededFileSystemHsmClient/BackupSolutionModel.csdl|res://EmbededFileSystemHsmClient/BackupSolutionModel.ssdl|res://EmbededFileSystemHsmClient/BackupSolutionModel.msl;provider=GALROVEL.ServiceDataProvider;provider connection string=\"Server={0};User={1};Pass={2};ClientAddress={3};CertificationSerial={4}\"",
                ServerAddress, UserName, getPAss(), GetNotificationAddress(firstOrsecond), CertificationSerial);
        }

        public string GetNotificationAddress(bool firstOrsecond)
        {
            var address = ClientAddress.TrimEnd('/') + "/" + UserName;
            return firstOrsecond ? address : address + "/MesssageConsumer";
        }
    }
}
