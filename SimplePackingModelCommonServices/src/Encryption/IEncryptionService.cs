/*
 * CredentialsService passes Encrypt output to Decrypt; only decryption reports failure, through a
 * Result.
 */
using FluentResults;

namespace SimplePacking.Model.Common.Services.Encryption
{
    public interface IEncryptionService
    {
        string Encrypt(string data);
        Result<string> Decrypt(string base64data);
    }
}
