/*
 * Contract for encrypting and decrypting strings, where both methods take an optional key with an
 * identical default.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ViewModelShared.Manager
{
    public interface ICryptoHelper
    {
        string Encrypt(string clearValue, string encryptionKey = "ENCRYPTION_KEY_PLACEHOLDER");

        string Decrypt(string encryptedValue, string encryptionKey = "ENCRYPTION_KEY_PLACEHOLDER");
    }
}
