using System;

namespace ElriDex.LicensingModule
{
    /// <summary>
    /// Interface for the License Packet Object
    /// </summary>
    public interface IPacket
    {
        /// <summary>
        /// Contract start date
        /// </summary>
        DateTime StartDate { get; set; }
        /// <summary>
        /// Contract end date
        /// </summary>
        DateTime EndDate { get; set; }
        /// <summary>
        /// Max check days, after wich a license check must be executed
        /// </summary>
        int MaxCheckDays { get; set; }
        /// <summary>
        /// Registration name
        /// </summary>
        string RegistrationName { get; set; }

        /// <summary>
        /// Product license code
        /// </summary>
        string ProductCode { get; set; }
        /// <summary>
        /// Product license code for check (different when comparing generation license to check)
        /// </summary>
        string CheckProductCode { get; set; }
        /// <summary>
        /// Product name
        /// </summary>
        string ProductName { get; set; }
        /// <summary>
        /// Product name for check (different users can have different name in license check)
        /// </summary>
        string CheckProductName { get; set; }
        /// <summary>
        /// Product version
        /// </summary>
        string ProductVersion { get; set; }
        /// <summary>
        /// Product version for check (users can have different versions in license check)
        /// </summary>
        string CheckProductVersion { get; set; }

        /// <summary>
        /// Response type, when license check/add
        /// </summary>
        Response Response { get; set; }
        /// <summary>
        /// License code. This is the real "license" string to be distributed
        /// </summary>
        string LicenseCode { get; set; }

        /// <summary>
        /// Limit by IP
        /// </summary>
        bool LimitByIp { get; set; }
        /// <summary>
        /// Limit by Hardware Code
        /// </summary>
        bool LimitByHardware { get; set; }

        /// <summary>
        /// Hardware code
        /// </summary>
        string HardwareCode { get; set; }

        /// <summary>
        /// Hardware code for check (users can have different harware code in check)
        /// </summary>
        string CheckHardwareCode { get; set; }
        /// <summary>
        /// License registration date
        /// </summary>
        DateTime RegistrationDate { get; set; }
        /// <summary>
        /// License last check date
        /// </summary>
        DateTime LastCheckDate { get; set; }
        /// <summary>
        /// Customer code
        /// </summary>
        string CustomerCode { get; set; }
        /// <summary>
        /// Customer password
        /// </summary>
        string CustomerPassword { get; set; }
        /// <summary>
        /// Location code
        /// </summary>
        string LocationCode { get; set; }
        /// <summary>
        /// Location Ip
        /// </summary>
        string LocationIp { get; set; }
        /// <summary>
        /// Ip of the location where license check is being performed
        /// </summary>
        string CheckLocationIp { get; set; }

        /// <summary>
        /// Machine name
        /// </summary>
        string ComputerName { get; set; }
        /// <summary>
        /// Local date of the check being done
        /// </summary>
        DateTime CheckLocalDateTime { get; set; }

        /// <summary>
        /// Activation is from file?
        /// </summary>
        bool ActivateFromFile { get; set; }
        /// <summary>
        /// Checking from file?
        /// </summary>
        bool CheckFromFile { get; set; }
        /// <summary>
        /// Automatic periodical check?
        /// </summary>
        bool PeriodicalCheck { get; set; }

        /// <summary>
        /// Checkign using proxy?
        /// </summary>
        bool UsesProxy { get; set; }

        /// <summary>
        /// Proxy IP
        /// </summary>
        string ProxyIp { get; set; }
        /// <summary>
        /// Proxy port
        /// </summary>
        int ProxyPort { get; set; }
        /// <summary>
        /// Proxy username
        /// </summary>
        string ProxyUsername { get; set; }
        /// <summary>
        /// Proxy password
        /// </summary>
        string ProxyPassword { get; set; }
    }
}
