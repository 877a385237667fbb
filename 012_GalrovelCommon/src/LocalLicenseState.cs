namespace Galrovel.Common
{
    /// <summary>
    /// Repeats the values of Licensing.LicenseState, with OK in capitals, and adds cases for a
    /// missing expiry date and an expired license.
    /// </summary>
    public enum LocalLicenseState
    {
        OK,
        InvalidLicenseFile,
        ProblemInDongle,
        NoSuchLicenseFileFound,
        CouldNotCheckLicense,
        NoDongleOrUnknownProblem,
        TamperedLicenseDlls,
        InternalInitalizationFailure,
        NoExpireDateInLicense,
        LicenseExpired
    }
}
