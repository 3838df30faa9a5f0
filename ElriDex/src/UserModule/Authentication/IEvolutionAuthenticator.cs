/*
 * Encrypts or decrypts a string, with the direction chosen by EncryptionDirection.
 */
using ElriDex.UserModule.Enums;

namespace ElriDex.UserModule.Authentication
{
    public interface IEvolutionAuthenticator
    {
        string ApplyEncryption(string input, EncryptionDirection direction);
    }
}
