/*
 * Produces installer data as a build step: a desktop shortcut to the running executable, plus
 * registry entries that associate snapshot files with it. The method fills three out arrays. The
 * registry part creates a class key named after the executable file, gives it a display text, an
 * icon and an open command, and maps the .dcvr extension to that key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Application.BuildScript;
using JetBrains.Application.Install.InstallationData;
using JetBrains.Build;
using JetBrains.Util;

namespace JetBrains.dotCover.StandaloneRunner.Install
{
  public static class StandaloneRunnerInstaller
  {
    /// <summary>
    /// Both class keys, the product one and the .dcvr one, are built under this path with the /
    /// operator.
    /// </summary>
    private static readonly BackSlashSeparatedRelativePath ClassesKey = new BackSlashSeparatedRelativePath(@"Software\Classes");

    [BuildStep]
    public static void PrepareInstallerData(out InstalledFolder[] links, out InstalledRegistryKey[] registryKeys,
      out InstalledRegistryValue[] registryValues)
    {
      // The assembly running this build step supplies the file name used for the folder, the
      // shortcut target, the class key name and the open command.
      FileSystemPath productFullPath = Assembly.GetExecutingAssembly().GetPath();
      string linkName = $@"Examplesoft dotCover {GlobalDefines.FullMarketingVersionString}.lnk";
      // Creates one folder under the Products root holding one shell link in the per-user desktop
      // root; the link name embeds the marketing version and the link targets the executable's
      // file name.
      links = new[]
      {
        new InstalledFolder(productFullPath.Name, InstallationTargetDirRoot.Products).AddFile(
          new InstalledShellLink(linkName, InstallationTargetDirRoot.DesktopPerUser, RelativePath.Empty, productFullPath.Name))
      };
      var keys = new List<InstalledRegistryKey>();
      var values = new List<InstalledRegistryValue>();
      // A path made only of the installer's product-directory macro, so the icon and command paths
      // below start with that macro instead of a fixed directory.
      var productInstallationDir = FileSystemPath.Parse($@"$({InstallationMacroName.Product})");
      var prodRegistryKey = ClassesKey / productFullPath.Name;
      string snapshotIconPath = productInstallationDir.Combine(SnapshotIconAssemblyName).FullPath;
      // Quotes both the executable path and %1, the Windows placeholder for the opened file, so
      // paths containing spaces stay single arguments; the result is the quoted macro-based
      // executable path, a space, then "%1" in quotes.
      string openCommand = string.Format(@"""{0}"" ""%1""",
        productInstallationDir.Combine(productFullPath.Name).FullPath);

      keys.Add(new InstalledRegistryKey(InstalledRegistryHive.ClassesRoot, prodRegistryKey));
      values.Add(new InstalledRegistryValue(InstalledRegistryHive.ClassesRoot, prodRegistryKey, string.Empty,
        "dotCover Snapshot"));
      values.Add(new InstalledRegistryValue(InstalledRegistryHive.ClassesRoot, prodRegistryKey / DefaultIconPath,
        string.Empty, snapshotIconPath));
      values.Add(new InstalledRegistryValue(InstalledRegistryHive.ClassesRoot, prodRegistryKey / OpenCommandPath,
        string.Empty, openCommand));

      // The extension key's default value is the class key's name, which links .dcvr files to the
      // icon and open command set above.
      var keyForSnapshots = ClassesKey / ".dcvr";

      keys.Add(new InstalledRegistryKey(InstalledRegistryHive.ClassesRoot, keyForSnapshots));
      values.Add(new InstalledRegistryValue(InstalledRegistryHive.ClassesRoot, keyForSnapshots, string.Empty, productFullPath.Name));

      registryKeys = keys.ToArray();
      registryValues = values.ToArray();
    }

    /// <summary>
    /// These static fields are declared after the method, but C# runs all static initializers
    /// before the method's first use, so the method never sees them null.
    /// </summary>
    private static readonly BackSlashSeparatedRelativePath DefaultIconPath = new BackSlashSeparatedRelativePath(@"DefaultIcon");
    private static readonly BackSlashSeparatedRelativePath OpenCommandPath = new BackSlashSeparatedRelativePath(@"shell\Open\Command");
    private const string SnapshotIconAssemblyName = @"JetBrains.dotCover.SnapshotIcon.dll";
  }
}
