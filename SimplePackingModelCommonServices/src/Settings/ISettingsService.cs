/*
 * Generic put and get of settings objects; the get returns a Result that can report failure.
 */
using FluentResults;

using System.Threading;
using System.Threading.Tasks;

namespace SimplePacking.Model.Common.Services.Settings
{
    public interface ISettingsService
    {
        Task PutSettingsAsync<T>(T settings, CancellationToken ct);
        Task<Result<T>> GetSettingsAsync<T>(CancellationToken ct);
    }
}
