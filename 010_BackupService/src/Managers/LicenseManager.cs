/*
 * Gives the service one shared ILicenseManager. It is created on first access as a remote or a
 * local implementation, depending on a settings flag.
 */
#region #local# NameSpace

using BackupService;
using GALROVEL.LicenseUtillity;
using BackupService.Properties;
using System.Windows.Forms;
#endregion

namespace BackupService.Managers
{
    public class LicenseManager
    {
        #region Government
        private static ILicenseManager _instance;

        private LicenseManager()
        {
        }

        private static object syn = new object();

        public static ILicenseManager Instance
        {
            get
            {
                // The lock makes sure that threads racing on first access create only one
                // instance.
                lock (syn)
                {
                    if (Settings.Default.RemoteOrLocal)
                    {
                        // The flag is read on every call, but once an instance exists it is
                        // returned either way. Changing RemoteOrLocal later does not switch the
                        // implementation.
                        return _instance ?? (_instance = new RemoteDongleAndLicense(Settings.Default.LicenseServerIp,40));
                    }
                    else return _instance ?? (_instance = new DongleAndLicense());
                }
            }
        }
        #endregion
    }

}
