using System.Threading;
using System.Threading.Tasks;

namespace ElriDex.LicensingModule
{
    /// <summary>
    /// Interface for a License Connector
    /// </summary>
    public interface ILicenseAction
    {
        /// <summary>
        /// Initialize
        /// </summary>
        void Init();

        /// <summary>
        /// Validation correct?
        /// </summary>
        /// <param name="valid">Valid</param>
        void SetValidation(bool valid);

        /// <summary>
        /// Is valid
        /// </summary>
        /// <returns>True/False</returns>
        bool IsValid();

        /// <summary>
        /// Request license activation
        /// </summary>
        /// <param name="p">IPacket License Packet to activate</param>
        /// <param name="ct">Cancellation Token for cancelling</param>
        /// <returns>Async Task</returns>
        Task<string> ActivateLicense(IPacket p, CancellationToken ct);

        /// <summary>
        /// Request license check
        /// </summary>
        /// <param name="p">IPacket License Packet to check</param>
        /// <param name="ct">Cancellation Token for cancelling</param>
        /// <returns>Async Task</returns>
        Task<string> CheckLicense(IPacket p, CancellationToken ct);
    }
}
