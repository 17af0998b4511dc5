// Stand-in for the platform's folders that the company's products share per user: each host's own folder.
using System;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Util;

namespace JetBrains.Platform.Util
{
  public static class CompanyGlobalHostFolderLocations
  {
    /// <summary>The host's folder in the company's folder of the user's local application data.</summary>
    public static FileSystemPath GetHostFolder(HostInfo hostInfo) =>
      FileSystemPath.Parse(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)).Combine("JetBrains").Combine(hostInfo.Name);
  }
}
