/*
 * Asynchronously fetches arrays of certificates and product groups; each call can be cancelled.
 */
using System.Threading;
using System.Threading.Tasks;

namespace SimplePacking.Model.Common.Services.HonestSign
{
    public interface IHonestSignService
    {
        Task<HonestSignCertificate[]> GetCertificatesAsync(CancellationToken ct);
        Task<HonestSignProductGroup[]> GetProductGroupsAsync(CancellationToken ct);
    }
}
