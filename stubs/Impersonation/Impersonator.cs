// STAND-IN: not a Windows logon impersonation. The original logs on as another Windows user for the
// span of a call; Linux and Mono have no such logon. DataService asks for it only when a query
// manager's RunWithImpersonation is set, which the server never sets. This stand-in runs the call
// as the current user and undoes nothing on Dispose.
namespace GALROVEL.Utility.Impersonation
{
    using System;

    public class Impersonator : IDisposable
    {
        public static Impersonator Imper(string user, string pass, string domain)
        {
            return new Impersonator();
        }

        public void Dispose()
        {
        }
    }
}
