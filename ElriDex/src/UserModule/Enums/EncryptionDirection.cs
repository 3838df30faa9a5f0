/*
 * Direction for ApplyEncryption; Encrypt is 0, so it is the default value.
 */
namespace ElriDex.UserModule.Enums
{
    public enum EncryptionDirection
    {
        Encrypt = 0,
        Decrypt = 1
    }
}
