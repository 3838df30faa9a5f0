/*
 * Password encryption scheme versions, with explicit values 1 and 2.
 */
using Lordenix.Helpers;
using System.Data.SqlClient;
using System.Web.Security;

namespace Lordenix.Application.Configuration
{
    public enum PasswordEncryptionVersion
    {
        V1 = 1, V2 = 2
    }
}
