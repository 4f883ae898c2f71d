/*
 * Generic storing and fetching of credentials; CredentialsService uses T's short name as the file
 * name.
 */
using System.Threading;
using System.Threading.Tasks;
using FluentResults;

namespace SimplePacking.Model.Services.Credentials
{
    public interface ICredentialsService
    {
        Task<Result<T>> GetCredentialsAsync<T>(CancellationToken ct);
        Task PutCredentialsAsync<T>(T creds, CancellationToken ct);
    }
}
