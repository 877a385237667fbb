namespace Galrovel.Common.Licensing
{
    /// <summary>
    /// Outcomes of a license check: Ok, or which failure happened, such as file, dongle or
    /// tampering problems.
    /// </summary>
    public enum LicenseState
    {
        Ok,
        InvalidLicenseFile,
        ProblemInDongle,
        NoSuchLicenseFileFound,
        CouldNotCheckLicense,
        NoDongleOrUnknownProblem,
        TamperedLicenseDlls,
        InternalInitalizationFailure
    }
}
