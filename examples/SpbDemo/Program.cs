/*
 * Command-line tool that loads a project with the fonts from the folder beside it. It builds a
 * service container from demo application data, a licence stub and the common services. It writes
 * a demo package to the first argument's path, then builds a full package only to report whether
 * that worked. Exit code 1 means no output path was given. Otherwise the code is 0, even when the
 * full package fails.
 */
using Common;
using Common.Fonts;

using Microsoft.Extensions.DependencyInjection;

using SimplePacking.Model.Common.Services;
using SimplePacking.Model.Common.Services.ApplicationData;
using SimplePacking.Model.Common.Services.DataPackage;
using SimplePacking.Model.Services.License;

using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SpbDemo
{
    /// <summary>
    /// Makes a demo package that the desktop program opens: SpbDemo.exe out.spb [project.xml].
    /// The project defaults to the sample copied beside the program.
    /// </summary>
    internal static class Program
    {
        private static async Task<int> Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Использование: SpbDemo.exe <файл.spb> [project.xml]");
                return 1;
            }

            // Example: "SpbDemo.exe out.spb" reads project.xml from the program's base directory
            // and the fonts from the Fonts folder next to it.
            string projectPath = Path.GetFullPath(args.Length > 1
                ? args[1]
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "project.xml"));

            using ServiceProvider provider = new ServiceCollection()
                .AddLogging()
                .AddSingleton<IApplicationData, DemoApplicationData>()
                .AddSingleton<ILicenseService, LicenseServiceStub>()
                .AddSimplePackingModelCommonServices()
                .BuildServiceProvider();
            var spbCreator = provider.GetRequiredService<ISpbCreator>();

            var project = new Project();
            project.Load(projectPath, new FontsService(Path.Combine(Path.GetDirectoryName(projectPath), "Fonts")));

            var demo = await spbCreator.CreateSbpDemoAsync(project, CancellationToken.None);
            File.WriteAllBytes(args[0], demo.Value);
            Console.WriteLine($"Демо-пакет проекта «{project.Name}» записан в {args[0]}");

            // The full package's bytes are not saved; only its success or its error messages are
            // printed.
            var full = await spbCreator.CreateSbpAsync(project, CancellationToken.None);
            Console.WriteLine(full.IsFailed
                ? "Полный пакет не создан: " + string.Join("; ", full.Errors.Select(e => e.Message))
                : "Полный пакет создан");
            return 0;
        }
    }

    internal class DemoApplicationData : IApplicationData
    {
        /// <summary>
        /// Configuration goes to an SpbDemo folder under the user's roaming application data.
        /// </summary>
        public string ConfigDirectory { get; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SpbDemo");
        public Version Version { get; } = typeof(Program).Assembly.GetName().Version;
        public string LicenseRtf => string.Empty;
        public string CopyRight => string.Empty;
        public string Name => "SpbDemo";
    }
}
