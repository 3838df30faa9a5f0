namespace ElriDex.LicensingModule
{
    /// <summary>
    /// Response from a license check/add
    /// </summary>
    public enum Response
    {
        /// <summary>
        /// No response received (initialization mode)
        /// </summary>
        None,
        /// <summary>
        /// License added correctly
        /// </summary>
        SuccessLicenseAdd,
        /// <summary>
        /// License checked correctly
        /// </summary>
        SuccessLicenseCheck,
        /// <summary>
        /// Contract expired
        /// </summary>
        ContractExpired,
        /// <summary>
        /// License has expired
        /// </summary>
        LicenseExpired,
        /// <summary>
        /// License hit its limit
        /// </summary>
        LicenseLimitReached,
        /// <summary>
        /// License hardware mismatch (activated in another machine)
        /// </summary>
        LicenseHardwareMismatch,
        /// <summary>
        /// License IP mismatch (ip locked license in different machines)
        /// </summary>
        LicenseIpMismatch,
        /// <summary>
        /// Customer code mismatch
        /// </summary>
        LicenseCustomerMismatch,
        /// <summary>
        /// Contract code mismatch
        /// </summary>
        LicenseContractMismatch,
        /// <summary>
        /// Check date error (hacking?)
        /// </summary>
        LicenseCheckdateError,
        /// <summary>
        /// License must check date error (hacking?)
        /// </summary>
        LicenseMustCheckDateError,
        /// <summary>
        /// Location mismatch
        /// </summary>
        LicenseLocationMismatch,
        /// <summary>
        /// Product mismatch
        /// </summary>
        LicenseProductMismatch,
        /// <summary>
        /// License not started yet
        /// </summary>
        LicenseNotStarted,
        /// <summary>
        /// License Computer Name mismatch
        /// </summary>
        LicenseComputerNameMismatch,
        /// <summary>
        /// Registration name mismatch for anti-hacking
        /// </summary>
        RegistrationNameMismatch,
        /// <summary>
        /// Local time before registration time error (hacking?)
        /// </summary>
        DateTimeError,
        /// <summary>
        /// Data corrupt after decryption
        /// </summary>
        DataCorruptError
    }
}
