/*
 * Declares one call that takes an encrypted cloud key string and returns its decrypted text.
 */
namespace GartaVel.Core.Helpers.Interfaces
{
    public interface ICryptographyHelper
    {
        string DecryptCloudKey(string data);
    }
}
