using System;
using System.Collections.Generic;
using System.Reflection;
using BackupService.Managers;
using GALROVEL.LicenseUtillity;

namespace BackupService.Tests
{
    /// <summary>
    /// A licence for the tests behind the server's check: it answers the two caps read behind the check
    /// ("Agents", "Clients") with the test's numbers and throws for everything else, so it never passes
    /// the start check. The test puts it in LicenseManager's instance and takes it out again.
    /// </summary>
    sealed class TestLicence : ILicenseManager
    {
        private static readonly FieldInfo Instance = typeof(LicenseManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly Dictionary<string, string> _caps;

        private TestLicence(int agents, int clients)
        {
            _caps = new Dictionary<string, string> { { "Agents", agents.ToString() }, { "Clients", clients.ToString() } };
        }

        public static void Install(int agents, int clients) => Instance.SetValue(null, new TestLicence(agents, clients));

        public static void Remove() => Instance.SetValue(null, null);

        public void Start(string nameOfApp) => throw new InvalidOperationException("test licence");

        public string GetValue(string entryname) => _caps.TryGetValue(entryname, out var value) ? value : throw new InvalidOperationException("test licence");

        public bool CheckDongle() => throw new InvalidOperationException("test licence");

        public event EventHandler<DongleAndLicenseProblemEventArgs> ProblemObserved { add { } remove { } }

        public void Dispose()
        {
        }
    }
}
