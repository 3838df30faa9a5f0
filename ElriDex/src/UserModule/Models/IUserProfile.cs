using Lordenix.DataAwareObject;

namespace ElriDex.UserModule.Models
{
    /// <summary>
    /// IUserProfile
    /// </summary>
    public interface IUserProfile : IDataAwareObject
    {
        /// <summary>
        /// Gets or sets the firstname.
        /// </summary>
        /// <value>
        /// The firstname.
        /// </value>
        string Firstname { get; set; }
        /// <summary>
        /// Gets or sets the lastname.
        /// </summary>
        /// <value>
        /// The lastname.
        /// </value>
        string Lastname { get; set; }
    }
}
