/*
 * Reads and replaces CommonProjectSettings asynchronously; the getter returns the settings
 * directly rather than a Result, so it has no failure value.
 */
using SimplePacking.Model.Common.Services.ForProject;

using System.Threading;
using System.Threading.Tasks;

namespace SimplePacking.Model.Common.Services.Settings
{
    public interface IProjectSettingsService
    {
        Task<CommonProjectSettings> GetProjectSettingsAsync(CancellationToken cancellationToken);
        Task SetProjectSettingsAsync(CommonProjectSettings commonProjectSettings, CancellationToken cancellationToken);
    }
}
