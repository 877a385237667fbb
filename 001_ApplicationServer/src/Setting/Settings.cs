/*
 * Keeps the application's configuration in one shared instance, loaded lazily from Settings.xml
 * next to the executing assembly, and builds two Entity Framework connection strings from it.
 * Reading Setting triggers LoadSettings on first use. If the file is missing, a default instance
 * with empty strings is saved and an exception is thrown. Passwords are held in plain form in
 * private fields, their serialized properties emit encrypted text, and the setters decrypt only
 * when IsEncrypted is already true.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;

namespace ApplicationServer.Setting
{
    [Serializable]
    public class Settings
    {
        /// <summary>
        /// Cached instance, null until the first read of Setting.
        /// </summary>
        private static Settings _settings = null;
        /// <summary>
        /// Holds the plain archive password; the PasswordArchive property encrypts it on output.
        /// </summary>
        private string _passwordArchive;
        private string _passwordBackup;
        private Settings() { }

        [XmlElement(Order=1)]
        public bool IsEncrypted { get; set; }

        [XmlElement(Order=2)]
        public string ServerBackup{ get; set; }

        [XmlElement(Order=3)]
        public string ClientAddress { get; set; }
        
        [XmlElement(Order=4)]
        public string UserBackup { get; set; }

        [XmlElement(Order=5)]
        public string PasswordBackup
        {
            get
            {
                // Every read encrypts, so serializing writes ciphertext to the file.
                return EncryptDecrypedData.createInstance().EncryptString(_passwordBackup);
            }
            set
            {
                // IsEncrypted has Order=1, so in a file written by Save it is read before this
                // element and decides whether the stored value is decrypted.
                if (IsEncrypted)
                    _passwordBackup = EncryptDecrypedData.createInstance().decryptString(value);
                else
                    _passwordBackup = value;
            }
        }

        [XmlElement(Order=6)]
        public string BackupJobName { get; set; }

        [XmlElement(Order=7)]
        public string RestoreJobName { get; set; }

        [XmlElement(Order=8)]
        public string RestoreAgentPoolName { get; set; }

        [XmlElement(Order=9)]
        public string ServerArchive { get; set; }

        [XmlElement(Order=10)]
        public string UserArchive { get; set; }

        [XmlElement(Order=11)]
        public string PasswordArchive 
        {  
            get
            {
                return EncryptDecrypedData.createInstance().EncryptString(_passwordArchive);
            }
            set
            {
                if (IsEncrypted)
                    _passwordArchive = EncryptDecrypedData.createInstance().decryptString(value);
                else
                    _passwordArchive = value;
            }
        }

        [XmlElement(Order=12)]
        public string ApplicationServerName { get; set; }
        
        [XmlElement(Order=13)]
        public string BackupConnectionString
        {
            get 
            {
                // Uses the plain password field. ClientAddress is joined directly to UserBackup,
                // so "a" and "b" give "ab".
                return string.Format("metadata=res://*/Data.Model2.csdl|res://*/Data.Model2.ssdl|res://*/Data.Model2.msl;provider=GALROVEL.ServiceDataProvider;provider connection string=\"Server={0};User={1};Pass={2};ClientAddress={3};CertificationSerial={4}\"", ServerBackup, UserBackup, _passwordBackup, ClientAddress + UserBackup,CertificationSerial);
            }
        }

        public string ArchiveString
        {
            get 
            {
                // The archive database is a SQLite file: ServerArchive names it (a path, relative to
                // the working directory or absolute).
                return string.Format("metadata=res://*/Data.Archive.Model1.csdl|res://*/Data.Archive.Model1.ssdl|res://*/Data.Archive.Model1.msl;provider=System.Data.SQLite.EF6;provider connection string=\"data source={0}\"",ServerArchive);
            }
        }

        [XmlElement(Order=14)]
        public string TapeInboxInitialCatalog { get; set; }

        [XmlElement(Order=15)]
        public string CertificationSerial { get; set; }

        [XmlElement(Order=16)]
        public bool RedundantBackup { get; set; }

        public static Settings Setting
        { 
            get
            {
                // LoadSettings assigns _settings before it throws, so after a missing-file failure
                // a later read returns the default instance without throwing.
                if (_settings == null)
                    LoadSettings();
                return _settings;
            }
        }

        public void Save()
        {
            // Getters write ciphertext, so the flag must be true for the next load to decrypt it.
            IsEncrypted = true;
            string location = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Settings.xml");
            XmlSerializer xs = new XmlSerializer(typeof(Settings));
            // File.Create replaces any existing Settings.xml.
            FileStream fs = File.Create(location);
            xs.Serialize(fs, this);
            fs.Close();
        }

        /// <summary>
        /// XmlIgnore keeps the plain password out of the XML file.
        /// </summary>
        [XmlIgnore]
        public string PlainPasswordBackup
        {
            get { return _passwordBackup; }
        }

        private static void LoadSettings()
        {
            string location = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Settings.xml");
            XmlSerializer xs = new XmlSerializer(typeof(Settings));
            if (File.Exists(location))
            {
                FileStream fs = File.OpenRead(location);
                _settings = (Settings)xs.Deserialize(fs);
                fs.Close();
            }
            else
            {
                _settings = new Settings();
                // Set before the password setters run, so the empty passwords are stored as given
                // rather than decrypted.
                _settings.IsEncrypted = false;
                _settings.ClientAddress = "";
                _settings.CertificationSerial = "";
                _settings.ServerArchive = "";
                _settings.UserArchive = "";
                _settings.ApplicationServerName = "";
                _settings.PasswordArchive = "";
                _settings.TapeInboxInitialCatalog = "";
                _settings.UserBackup = "";
                _settings.RestoreJobName = "";
                _settings.BackupJobName = "";
                _settings.RestoreAgentPoolName = "";
                _settings.ServerBackup = "";
                _settings.PasswordBackup = "";
                // Writes a template file with empty fields, and Save switches IsEncrypted to true
                // on this instance.
                _settings.Save();
                throw new Exception("No valid setting");
            }
        }
    }
}
