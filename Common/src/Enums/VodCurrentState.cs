namespace Common.Enums
{
    /// <summary>
    /// Explicit values, so the numbers stay the same even if members are reordered.
    /// </summary>
    public enum VODValidityState
    {
        Valid = 0,
        NotInstalled = 1,
        UnableToStart = 2,
        UnableToLogin = 3
    }

    /// <summary>
    /// The last three states each mean a meeting cannot be started because that data is missing.
    /// </summary>
    public enum VodCurrentState
    {
        LoggedIn = 0,
        NotStarted,
        NotLoggedIn,
        NoVMCapability,                                //no voicemail data so not possible to initiate meeting
        NoLicenseInfo,                                 //no license data so not possible to initiate meeting
        NoCustomerInfo                                 //no customer data so not possible to initiate meeting
    };
}
