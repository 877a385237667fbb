using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace HSMControlApplication.Setting
{
    /// <summary>
    /// The console's settings, read lazily from Setting.xml next to the executable and written
    /// back by Save. With no file the defaults point at a data service on this machine.
    /// </summary>
    [Serializable]
    public class Setting
    {
        private static Setting _settings;

        public string UserName { get; set; } = "";

        /// <summary>Kept only when RememberMe is set.</summary>
        public string PlainPassword { get; set; } = "";

        /// <summary>The address of the server's data service.</summary>
        public string ServerIp { get; set; } = "http://127.0.0.1:8732/DataService/";

        /// <summary>The address this console receives the server's notifications on.</summary>
        public string ClientAddress { get; set; } = "http://127.0.0.1:8734/HsmCommander/";

        public string CertificationSerial { get; set; } = "";

        public bool RememberMe { get; set; }

        public bool EnableNotification { get; set; } = true;

        public bool EnableSound { get; set; }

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
                    if (File.Exists(Location))
                    {
                        using (var stream = File.OpenRead(Location))
                            _settings = (Setting)new XmlSerializer(typeof(Setting)).Deserialize(stream);
                    }
                    else
                    {
                        _settings = new Setting();
                    }
                }
                return _settings;
            }
        }

        /// <summary>The entity connection string through the data service provider (017).</summary>
        [XmlIgnore]
        public string EntityConnectionString
        {
            get
            {
                return string.Format("metadata=res://HSMControlApplication/BackupSolutionModel.csdl|res://HSMControlApplication/BackupSolutionModel.ssdl|res://HSMControlApplication/BackupSolutionModel.msl;provider=GALROVEL.ServiceDataProvider;provider connection string=\"Server={0};User={1};Pass={2};ClientAddress={3};CertificationSerial={4}\"",
                    ServerIp, UserName, PlainPassword, ClientAddress, CertificationSerial);
            }
        }

        public void Save()
        {
            string password = PlainPassword;
            if (!RememberMe)
                PlainPassword = "";
            try
            {
                using (var stream = File.Create(Location))
                    new XmlSerializer(typeof(Setting)).Serialize(stream, this);
            }
            finally
            {
                PlainPassword = password;
            }
        }
    }
}
