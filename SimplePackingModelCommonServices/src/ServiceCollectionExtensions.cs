/*
 * Registers the library's configuration, encryption, credentials, data-package and
 * package-building services in a dependency-injection container, each as a singleton shared by
 * everything the provider resolves. The caller chains it onto its own registrations and then
 * builds the provider.
 */
using Microsoft.Extensions.DependencyInjection;

using SimplePacking.Model.Common.Services.Config;
using SimplePacking.Model.Common.Services.Credentials;
using SimplePacking.Model.Common.Services.DataPackage;
using SimplePacking.Model.Common.Services.Encryption;
using SimplePacking.Model.Services.Credentials;

namespace SimplePacking.Model.Common.Services
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Adds this library's services. The caller adds IApplicationData, ILicenseService and
        /// logging.
        /// </summary>
        public static IServiceCollection AddSimplePackingModelCommonServices(this IServiceCollection services)
        {
            // The order of these calls against the caller's own registrations does not matter,
            // because the container looks up dependencies only when a service is first requested.
            return services
                .AddSingleton<IConfigFileProvider, ConfigFileProvider>()
                .AddSingleton<IEncryptionService, EncryptionService>()
                .AddSingleton<ICredentialsService, CredentialsService>()
                .AddSingleton<IDataPackageService, DataPackageCreatorService>()
                .AddSingleton<ISpbCreator, SpbCreator>();
        }
    }
}
