// Stand-in for the platform's discovery of the Visual Studio instances of this machine (the host, not rebuilt): the
// folders of their data, the instances that the installer registered (its folders of instances), and the private
// registry hive of an instance, which only Windows loads from its file (none is opened here).
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Lifetimes;
using JetBrains.Util.Interop.RegistryEx;

namespace JetBrains.Util.DevEnv
{
  public static class DevenvHostDiscovery
  {
    /// <summary>The file of an instance's private registry in its folder of local data.</summary>
    public const string PrivateRegistryDetourFileInLocalAppData_Vs15lt_Build_2016_03_17 = "privateregistry.bin";

    /// <summary>The folder that holds a folder of data per Visual Studio hive.</summary>
    public static FileSystemPath GetVsAppDataRootPath(Environment.SpecialFolder folder) =>
      FileSystemPath.Parse(Environment.GetFolderPath(folder)) / "Microsoft" / "VisualStudio";

    public static FileSystemPath GetVsAppDataPath(Environment.SpecialFolder folder, VsHive hive) =>
      GetVsAppDataRootPath(folder) / hive.ToString();

    /// <summary>The ids of the instances that the installer registered, each a folder of its instances.</summary>
    public static IList<string> EnumInstalledVs() =>
      (FileSystemPath.Parse(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)) / "Microsoft" / "VisualStudio" /
       "Packages" / "_Instances").GetChildDirectories("*").Select(folder => folder.Name).ToList();

    /// <summary>The hive with whether its instance is installed.</summary>
    public static string PresentVsLong(VsHive hive, IList<string> installed) =>
      hive.InstanceId != null && installed.Contains(hive.InstanceId) ? $"Visual Studio {hive.Version}, installed" : $"Visual Studio {hive.Version}, not installed";

    /// <summary>The hive's private registry, loaded for the lifetime; null when it can't be opened (only Windows loads a
    /// hive from its file).</summary>
    public static RegistryHiveAccess? OpenRegistryHiveDetourForVs15lt(Lifetime lifetime, VsHive hive) => null;
  }
}
