/*
 * Asynchronous handler that receives a settings value of type T to react to a change.
 */
using System.Threading;
using System.Threading.Tasks;

namespace SimplePacking.Model.Common.Services.Settings
{
    public interface ISettingsMonitor<T>
    {
        Task HandleSettingsChanged(T settings, CancellationToken ct);
    }
}
