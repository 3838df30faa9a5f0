using ElriDex.Enums;

namespace ElriDex.MEF
{
    /// <summary>
    /// MefModule interface
    /// </summary>
    public interface IMefModule
    {
        /// <summary>
        /// Returns the type of the module.
        /// </summary>
        /// <returns>Type of the module.</returns>
        Module ModuleType { get; }

        /// <summary>
        /// Installs the module in the main application database.
        /// </summary>
        /// <param name="context">Current installation context.</param>
        void Install(MefInstallationContext context);

        /// <summary>
        /// Perform the next actions after installation of the module.
        /// </summary>
        /// <param name="context">Current installation context.</param>
        void Initialize(MefInstallationContext context);
    }
}
