/*
 * Builds the common model services from their real dependency-injection registrations, with the
 * config directory set to a fresh temp folder and licensing replaced by a stub. Each test resolves
 * a service and checks a round trip: config bytes, encrypted credentials, data packages and a demo
 * project package. It also checks the failed results for missing, corrupt or unlicensed input.
 * xUnit creates an instance per test, so Dispose deletes that instance's folder.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Common.Fonts;
using Microsoft.Extensions.DependencyInjection;
using SimplePacking.Model.Common.Services;
using SimplePacking.Model.Common.Services.ApplicationData;
using SimplePacking.Model.Common.Services.Config;
using SimplePacking.Model.Common.Services.Credentials;
using SimplePacking.Model.Common.Services.DataPackage;
using SimplePacking.Model.Common.Services.Encryption;
using SimplePacking.Model.Services.Credentials;
using SimplePacking.Model.Services.License;
using Xunit;

namespace SimplePacking.Tests.Services
{
	/// <summary>
	/// Supplies only the config directory from outside; every other member returns a fixed value.
	/// </summary>
	internal class AppData : IApplicationData
	{
		public string ConfigDirectory { get; set; }
		public Version Version => new Version(1, 0);
		public string LicenseRtf => "";
		public string CopyRight => "";
		public string Name => "Tests";
	}

	public class ServicesTests : IDisposable
	{

		/// <summary>
		/// A GUID in the name keeps each test instance's folder separate.
		/// </summary>
		private readonly string m_dir = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid());
		private readonly ServiceProvider m_provider;
		private readonly CancellationToken m_ct = CancellationToken.None;

		public ServicesTests()
		{
			m_provider = new ServiceCollection()
				.AddLogging()
				.AddSingleton<IApplicationData>(new AppData { ConfigDirectory = m_dir })
				.AddSingleton<ILicenseService, LicenseServiceStub>()
				.AddSimplePackingModelCommonServices()
				.BuildServiceProvider();
		}

		public void Dispose()
		{
			m_provider.Dispose();
			if (Directory.Exists(m_dir)) Directory.Delete(m_dir, true);
		}

		private T Get<T>() => m_provider.GetRequiredService<T>();

		[Fact]
		public async Task ConfigIsSavedAndLoadedBackAndAMissingFileIsNotFound()
		{
			var config = Get<IConfigFileProvider>();
			await config.SaveConfigAsync("a.cfg", new byte[] { 1, 2, 3 }, m_ct);

			Assert.Equal(new byte[] { 1, 2, 3 }, (await config.LoadConfigAsync("a.cfg", m_ct)).Value);
			// A missing file comes back as a FileNotFoundError in the result, not as an exception.
			Assert.True((await config.LoadConfigAsync("b.cfg", m_ct)).HasError<FileNotFoundError>());
		}

		[Fact]
		public async Task CredentialsAreStoredEncryptedAndForeignTextDoesNotDecrypt()
		{
			var credentials = Get<ICredentialsService>();
			await credentials.PutCredentialsAsync(new OzonCreds { ClientId = "42", ApiKey = "ключ" }, m_ct);

			var got = (await credentials.GetCredentialsAsync<OzonCreds>(m_ct)).Value;
			Assert.Equal(("42", "ключ"), (got.ClientId, got.ApiKey));
			// The credentials file is named after the type and must not contain the key in plain
			// text.
			Assert.DoesNotContain("ключ", File.ReadAllText(Path.Combine(m_dir, nameof(OzonCreds))));
			// A credentials type that was never stored reports CredsNotFoundError.
			Assert.True((await credentials.GetCredentialsAsync<WildberriesCreds>(m_ct)).HasError<CredsNotFoundError>());
			File.WriteAllText(Path.Combine(m_dir, nameof(OzonCreds)), "испорчено");
			// Overwriting the file with text the service did not encrypt makes the read fail.
			Assert.True((await credentials.GetCredentialsAsync<OzonCreds>(m_ct)).IsFailed);

			var encryption = Get<IEncryptionService>();
			// Base64 JSON that was never encrypted, and text that is not Base64 at all, both fail
			// to decrypt.
			Assert.True(encryption.Decrypt(Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"Token\":\"t\"}"))).IsFailed);
			Assert.True(encryption.Decrypt("не Base64").IsFailed);
		}

		[Fact]
		public async Task DataPackageIsReadBackAndNonZipBytesAreADecodeError()
		{
			var packages = Get<IDataPackageService>();
			var package = await packages.CreateDataPackageAsync(new[]
			{
				new DataPackageFile("project.xml", "", new byte[] { 1, 2 }),
				new DataPackageFile("a.ttf", "Fonts", new byte[] { 3 }),
			}, m_ct);

			var files = (await packages.ReadDataPackageAsync(package, m_ct)).Value;
			// A file with an empty directory shows as a leading slash before its name.
			Assert.Equal(new[] { "/project.xml/1,2", "Fonts/a.ttf/3" },
				files.Select(f => $"{f.Directory}/{f.FileName}/{string.Join(",", f.Data)}"));
			// Four bytes that are not a zip give DataPackageDecodeError.
			Assert.True((await packages.ReadDataPackageAsync(new byte[] { 1, 2, 3, 4 }, m_ct)).HasError<DataPackageDecodeError>());
		}

		[Fact]
		public async Task DemoPackageHoldsTheProjectAndTheFullOneIsRefusedWithoutLicence()
		{
			var project = new Project();
			project.Load(Paths.SampleProject, new FontsService(m_dir));
			var spbCreator = Get<ISpbCreator>();

			// The demo package holds a single file, which is written out and loaded as a project
			// so its name and product rows can be compared.
			var demo = await spbCreator.CreateSbpDemoAsync(project, m_ct);
			var file = (await Get<IDataPackageService>().ReadDataPackageAsync(demo.Value, m_ct)).Value.Single();
			// Created here because no service call so far has needed the folder.
			Directory.CreateDirectory(m_dir);
			File.WriteAllBytes(Path.Combine(m_dir, file.FileName), file.Data);
			var loaded = new Project();
			loaded.Load(Path.Combine(m_dir, "project.xml"), new FontsService(m_dir));

			string Products(Project p) => string.Join(";", p.DataSet.Tables["Products"].Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray)));
			Assert.Equal(project.Name, loaded.Name);
			Assert.Equal(Products(project), Products(loaded));
			// The full package fails with the stub licence service in place.
			Assert.True((await spbCreator.CreateSbpAsync(project, m_ct)).IsFailed);
		}
	}
}
