// Stand-in for the SDK helper that finds the products installed for the user: each folder in the installations folder is
// one installed product, named by the folder (its full identifier).
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.BuildScript.Install;
using JetBrains.Application.Install.Installable;
using JetBrains.Util;

namespace JetBrains.Platform.SDK.Helper
{
  public class InstalledHostsDiscovery
  {
    private readonly LocalPaths myLocalPaths;

    public InstalledHostsDiscovery(LocalPaths localPaths)
    {
      myLocalPaths = localPaths;
    }

    public IEnumerable<InstalledHost> AllInstalledHosts() =>
      myLocalPaths.InstallationsDir.GetChildDirectories("*").OrderBy(folder => folder.Name, StringComparer.OrdinalIgnoreCase)
        .Select(folder => new InstalledHost(folder, new InstalledHostDescription(folder.Name, null)));

    /// <summary>The installation folders of the product with this full identifier.</summary>
    public IEnumerable<FileSystemPath> FindHostFolders(string hostFullIdentifier) =>
      AllInstalledHosts().Where(host => string.Equals(host.Host.HostInfo?.FullIdentifierName ?? host.Host.PresentableName, hostFullIdentifier,
        StringComparison.OrdinalIgnoreCase)).Select(host => host.Folder);
  }
}
