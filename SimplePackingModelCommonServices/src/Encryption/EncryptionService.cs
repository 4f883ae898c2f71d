/*
 * Turns a string into base64 text protected by Windows DPAPI under the current user's key, and
 * turns such text back. Encrypt protects the UTF-8 bytes with no extra entropy. Decrypt undoes
 * both steps and gives a failed Result, not an exception, for input it cannot decode or unprotect.
 */
using FluentResults;

using System;
using System.Security.Cryptography;
using System.Text;

namespace SimplePacking.Model.Common.Services.Encryption
{
    /// <summary>
    /// Encrypts with the current user's data protection key, so only this user can decrypt.
    /// </summary>
    internal class EncryptionService : IEncryptionService
    {
        public string Encrypt(string data)
        {
            byte[] bytes = ProtectedData.Protect(
                Encoding.UTF8.GetBytes(data), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(bytes);
        }

        public Result<string> Decrypt(string base64data)
        {
            try
            {
                // Text that is not valid base64, or that was protected by another user or on
                // another machine, ends in the catch below.
                byte[] bytes = ProtectedData.Unprotect(
                    Convert.FromBase64String(base64data), null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(bytes);
            }
            catch (Exception ex) when (ex is CryptographicException or FormatException)
            {
                return Result.Fail("Не удалось расшифровать данные");
            }
        }
    }
}
