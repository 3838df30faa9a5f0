/*
 * Defines the user-module settings: the JWT secret, which password-encryption and table-name
 * versions to use, and a nested password policy.
 */
using System.Web;
using Newtonsoft.Json.Converters;


namespace Lordenix.Application.Configuration
{
    public enum PasswordEncryptionVersion
    {
        Version1 = 1,
        Version2 = 2
    }

    public enum UmTableNameAttributVersion
    {
        Version1 = 1,
        /// <summary>
        /// Version2 takes the value 2 implicitly, in line with the explicit numbers in
        /// PasswordEncryptionVersion.
        /// </summary>
        Version2
    }
    public class UserModuleConfiguration : IConfigurationSettings
    {
        [System.Obsolete("OauthSecret is deprecated, please use JwtSecret instead")]
        public string OauthSecret { get => JwtSecret; set => JwtSecret = value; }
        public string JwtSecret { get; set; }
        public PasswordEncryptionVersion PasswordEncryptionVersion { get; set; }
        public UmTableNameAttributVersion UmTableNameAttributVersion { get; set; }
        public PasswordPolicyConfiguration PasswordPolicy { get; set; }
    }

    public class PasswordPolicyConfiguration : IConfigurationSettings
    {
        /// <summary>
        /// Each policy value is a minimum length or a minimum count of a kind of character that a
        /// password must have.
        /// </summary>
        public int MinLength { get; set; }
        public int MinCapitals { get; set; }
        public int MinSpecials { get; set; }
        public int MinNumerical { get; set; }
    }
}
