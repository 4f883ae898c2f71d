/*
 * Error returned by CredentialsService when stored credentials are missing or deserialize to null.
 */
using FluentResults;

namespace SimplePacking.Model.Common.Services.Credentials
{
    public class CredsNotFoundError : Error
    {
        public static CredsNotFoundError Instance { get; } = new();

        public CredsNotFoundError()
        {
        }
    }
}
