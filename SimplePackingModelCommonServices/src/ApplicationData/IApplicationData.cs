/*
 * Read-only application details, including the directory that ConfigFileProvider reads and writes
 * config files in.
 */
using System;

namespace SimplePacking.Model.Common.Services.ApplicationData
{
    public interface IApplicationData
    {
        string ConfigDirectory { get; }
        System.Version Version { get; }
        string LicenseRtf { get; }
        string CopyRight { get; }
        string Name { get; }
    }
}
