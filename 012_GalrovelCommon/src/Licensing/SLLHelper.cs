/*
 * Wraps a native licensing library in SLL.dll and runs every native call only after an integrity
 * check of that DLL. The single lazily created instance hashes the DLL beside the entry assembly
 * once, when it is constructed, and stores the result in IsValid. SetLicenseFile must run first:
 * it initializes the library, records the outcome in _init, and maps the native check code to a
 * LicenseState. Until that initialization succeeds, GetTokens returns null and TokenIsConnected
 * returns false.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Reflection;

namespace Galrovel.Common.Licensing
{
    internal class SLLHelper
    {
        [DllImport("SLL.dll", CharSet = CharSet.Ansi)]
        static extern bool	InitLicense();

        [DllImport("SLL.dll", CharSet = CharSet.Ansi)]
        static extern bool	CheckTokenExist(string serial);

        [DllImport("SLL.dll", CharSet = CharSet.Ansi)]
        static extern string GetConnectedDevices();

        [DllImport("SLL.dll", CharSet = CharSet.Ansi)]
        static extern string GetActiveSerial();

        [DllImport("SLL.dll", CharSet = CharSet.Ansi)]
        static extern short CheckLicense(string licFilepath);

        [DllImport("SLL.dll", CharSet = CharSet.Ansi)]
        static extern string GetLicenseValue(string entryname);

        private const string Hash = "8774e13c67f435957608bcd2ce6c6399";

        /// <summary>
        /// Set only by SetLicenseFile; ActiveToken and GetValue check IsValid alone, not this flag.
        /// </summary>
        private bool _init;

        static SLLHelper _instance;
        SLLHelper()
        {
            // The hash is read once per instance, so changes to the DLL on disk after construction
            // are not seen.
            IsValid = CheckSLLValidation();
        }

        public static SLLHelper Instance
        {
            get { return _instance ?? (_instance = new SLLHelper()); }
        }

        public bool IsValid { get; private set; }



        public string ActiveToken
        {
            get { return IsValid ? GetActiveSerial() : null; }
        }

        public string[] GetTokens()
        {
            if (!IsValid || !_init) return null;
            var res = GetConnectedDevices();
            // Connected device serials arrive as one '|'-separated string: for example, "A1|B2"
            // yields two entries, while an empty result gives null rather than an empty array.
            return !res.IsEmpty()? res.Split('|').Select(o => o).ToArray() : null;
        }

        public bool TokenIsConnected(string serial)
        {
            return IsValid && _init && !serial.IsEmpty() && CheckTokenExist(serial);
        }

        public LicenseState SetLicenseFile(string licenseFilePath)
        {
            if (!IsValid) return LicenseState.TamperedLicenseDlls;
            
            // This runs again on every call, so a failure here also disables GetTokens and
            // TokenIsConnected until a later call succeeds.
            _init = InitLicense();
            if(!_init) return LicenseState.InternalInitalizationFailure;

            const short OK = 0, FAILED_TO_VALIDATE = 1, FAILED_TO_READ_TOKEN = 2, FILE_NOT_FOUND = 3;
            var code = CheckLicense(licenseFilePath);
            // Native codes 0 to 3 map to specific states; any other value, such as 4, becomes
            // CouldNotCheckLicense.
            switch (code)
            {
                case OK:
                    return LicenseState.Ok;
                case FAILED_TO_VALIDATE:
                    return LicenseState.InvalidLicenseFile;
                case FAILED_TO_READ_TOKEN:
                    return LicenseState.ProblemInDongle;
                case FILE_NOT_FOUND:
                    return LicenseState.NoSuchLicenseFileFound;
                default:
                    return LicenseState.CouldNotCheckLicense;
            }
        }

        public string GetValue(string entryName)
        {
            return IsValid && !entryName.IsEmpty() ? GetLicenseValue(entryName) : null;
        }

        static bool CheckSLLValidation()
        {
            // The path comes from the entry assembly's directory rather than the working
            // directory, so the copy checked is the one beside the executable.
            return Hash.Equals(GetHashFromSLL(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\SLL.DLL"));
        }

        static string GetHashFromSLL(string fileName)
        {
            var file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

            var md5 = new MD5CryptoServiceProvider();

            var md5Bytes = md5.ComputeHash(file);

            file.Close();

            var sb = new StringBuilder();

            // Each byte becomes two lowercase hex digits, giving a 32-character string that must
            // match Hash exactly, because string.Equals compares ordinally and is case-sensitive.
            for (var i = 0; i < md5Bytes.Length; i++)
                sb.Append(md5Bytes[i].ToString("x2"));

            return sb.ToString();
        }
    }
}
