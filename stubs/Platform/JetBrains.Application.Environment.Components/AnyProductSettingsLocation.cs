// Stand-in for the platform's place of the settings that the products of one family (the hive) share, created as a
// component: <user's application data>/JetBrains/<hive>/v<wave> per version, and the older layout, one folder per
// product, <user's application data>/JetBrains/<product>.
using System;
using System.Collections.Generic;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Configuration;
using JetBrains.Util;

namespace JetBrains.Application.Environment.Components
{
  [ShellComponent]
  public class AnyProductSettingsLocation : IAnyProductSettingsLocation
  {
    private readonly HostInfo myHostInfo;

    public AnyProductSettingsLocation(HostInfo hostInfo)
    {
      myHostInfo = hostInfo;
    }

    private static FileSystemPath Root => FileSystemPath.Parse(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)).Combine("JetBrains");

    public FileSystemPath GetUserSettingsDir(HostFolderLifetime lifetime, ApplicationHostDetails details)
    {
      var directory = Root.Combine(myHostInfo.Hive).Combine("v" + myHostInfo.Wave);
      directory.CreateDirectory();
      return directory;
    }

    /// <summary>The folders of the older layout for the product, each with the product's name.</summary>
    public IEnumerable<Tuple<FileSystemPath, string>> GetLegacyUserSettingsRoamingLegacyDirs(string shortName)
    {
      yield return Tuple.Create(Root.Combine(shortName), shortName);
    }
  }
}
