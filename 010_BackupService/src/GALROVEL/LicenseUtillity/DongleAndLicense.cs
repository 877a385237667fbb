/*
 * Implements ILicenseManager. It reads a licence file for the named application, refuses any state
 * except LicenseState.Ok, then binds to the first dongle token found and watches for its removal.
 * Start must run first, because until it succeeds _token is null and CheckDongle reports false.
 * Removing the token raises ProblemObserved, and Dispose drops that subscription.
 * RemoteDongleAndLicense throws from Start and GetValue and reports no dongle.
 */
using System;
using Galrovel.Common.Licensing;

namespace GALROVEL.LicenseUtillity
{
    /// <summary>
    /// The licence of this machine: a licence file read through 012's LicenseReader, bound to the
    /// dongle (Token) plugged in here. Start refuses unless the file checks out against the dongle.
    /// </summary>
    public class DongleAndLicense : ILicenseManager
    {
        private string _token;

        public event EventHandler<DongleAndLicenseProblemEventArgs> ProblemObserved;

        public void Start(string nameOfApp)
        {
            LicenseState state;
            try
            {
                state = LicenseReader.SetLicenseFile(nameOfApp);
            }
            catch (Exception ex)
            {
                // Reader failures are rewrapped with the same prefix, and the original is kept as
                // InnerException.
                throw new Exception("License check failed: " + ex.Message, ex);
            }
            if (state != LicenseState.Ok)
                throw new Exception("License check failed: " + state);
            var tokens = Token.Instance.GetTokens();
            if (tokens == null)
                throw new Exception("Token Not Exists");
            // Only the first token is used. Any others stay unbound.
            _token = tokens[0];
            Token.Instance.SetActiveToken(_token);
            Token.Instance.TokenRemoved += TokenRemoved;
        }

        public string GetValue(string entryname)
        {
            var value = LicenseReader.GetString(entryname);
            // An entry that cannot be read as a string gives null instead of throwing.
            return value.IsConverted ? value.Result : null;
        }

        public bool CheckDongle()
        {
            return _token != null && Token.Instance.TokenIsConnected(_token);
        }

        private void TokenRemoved(object sender, TokenEventArgs e)
        {
            // Copying the delegate first means a handler removed on another thread cannot turn the
            // field null between the check and the call.
            var handler = ProblemObserved;
            if (handler != null)
                handler(this, new DongleAndLicenseProblemEventArgs { Exception = new Exception("Token Not Exists") });
        }

        public void Dispose()
        {
            // Unsubscribes only when Start set a token, because the subscription happens only
            // after that point.
            if (_token != null)
                Token.Instance.TokenRemoved -= TokenRemoved;
            _token = null;
        }
    }

    /// <summary>
    /// Stand-in for the licence held by a licence server (Settings.RemoteOrLocal): the protocol of
    /// that server exists nowhere, so this always refuses.
    /// </summary>
    public class RemoteDongleAndLicense : ILicenseManager
    {
        private readonly string _ip;
        private readonly int _timeout;

        public RemoteDongleAndLicense(string ip, int timeout)
        {
            _ip = ip;
            _timeout = timeout;
        }

        public event EventHandler<DongleAndLicenseProblemEventArgs> ProblemObserved;

        public void Start(string nameOfApp)
        {
            // Fails with the same message prefix as a failed local check, so callers see one form
            // of error.
            throw new Exception("License check failed: no licence server at " + _ip);
        }

        public string GetValue(string entryname)
        {
            throw new Exception("License check failed: no licence server at " + _ip);
        }

        public bool CheckDongle()
        {
            return false;
        }

        public void Dispose()
        {
        }
    }

    public class DongleAndLicenseProblemEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
    }
}
