using System;

namespace LicenseV2Models.Enums
{
    /// <summary>
    /// The answer of a license activation or check. Failures are flags, so one answer can carry
    /// several reasons; None (zero) means no failure flag is set.
    /// The client-side names (Active, TooManyUsers, ...) stand for the same answers as the
    /// server-side ones, so <see cref="Helpers.EnumHelper.ResponseString"/> words both alike.
    /// </summary>
    [Flags]
    public enum Response
    {
        None = 0,
        Unknown = None,

        SuccessLicenseAdd = 1 << 0,
        Active = SuccessLicenseAdd,
        SuccessLicenseCheck = 1 << 1,
        ActiveNoStoredSettings = SuccessLicenseCheck,

        DataCorruptError = 1 << 2,
        ExpiredData = DataCorruptError,
        NoContractFound = 1 << 3,
        NoLicenseFound = 1 << 4,
        DateTimeError = 1 << 5,
        ServerError = 1 << 6,
        NewDatabaseAdded = 1 << 7,
        NewDatabases = NewDatabaseAdded,

        CustomerCodeInvalid = 1 << 8,
        LocationInvalid = 1 << 9,
        ProductInvalid = 1 << 10,

        FrontendVersionBlocked = 1 << 11,
        DatabaseVersionBlocked = 1 << 12,
        GeneralVersionBlocked = 1 << 13,

        ContractExpired = 1 << 14,
        LicenseExpired = ContractExpired,
        ContractNotStarted = 1 << 15,
        RegistrationLimitReached = 1 << 16,
        UserLimitReached = 1 << 17,
        TooManyUsers = UserLimitReached,
        ConcurrentUserLimitReached = 1 << 18,
        TooManyConcurrent = ConcurrentUserLimitReached,
        MaxDatabaseCombinationsReached = 1 << 19,
        TooManyDatabaseses = MaxDatabaseCombinationsReached,
        HardwareInvalid = 1 << 20,
        IpInvalid = 1 << 21,
        ComputerNameInvalid = 1 << 22,
        ContractBlocked = 1 << 23,
        LicenseBlocked = 1 << 24,
        DeviceBlocked = 1 << 25,
        MaxCheckDaysError = 1 << 26,
        TooLongSinceLastCheck = MaxCheckDaysError,
        LocationBlocked = 1 << 27,
        Revoked = 1 << 28,

        ServerConnectionError = 1 << 29,
        ServerNoReply = 1 << 30
    }
}
