/*
 * Contract for a disposable license manager that is started with an application name, reads named
 * entries, checks a dongle and reports problems through an event.
 */
using System;
using System.Windows.Forms;

namespace GALROVEL.LicenseUtillity
{
    public interface ILicenseManager:IDisposable
    {
        void Start(string nameOfApp);
        string GetValue(string entryname);
        bool CheckDongle();
        event EventHandler<DongleAndLicenseProblemEventArgs> ProblemObserved;
    }
}
