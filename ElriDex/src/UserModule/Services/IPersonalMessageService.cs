using ElriDex.UserModule.Models;

namespace ElriDex.UserModule.Services
{
    /// <summary>
    /// IPersonalMessageService
    /// </summary>
    public interface IPersonalMessageService
    {
        /// <summary>
        /// Creates the specified personal message.
        /// </summary>
        /// <param name="personalMessage">The personal message.</param>
        void Create(IPersonalMessage personalMessage);
    }
}
