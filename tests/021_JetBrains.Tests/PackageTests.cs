/*
 * Runs the install helper for Visual Studio 2019 and later on package data of a given major
 * version and checks what it emits: the C# source of the package's entry class and the pkgdef
 * registry values. For version 16 the entry class derives from the async package, a
 * background-load value sits under the Packages key and the autoload key names the
 * ShellInitialized context. For version 15 the base is the older package class, no value sits
 * under Packages and the autoload key names the NoSolution context.
 */
using System;
using System.Linq;
using JetBrains.Application.Install.InstallationData;
using JetBrains.Platform.VisualStudio.SinceVs16.Shell.Install;
using JetBrains.Platform.VisualStudio.SinceVs16.Shell.Package;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.VisualStudio;
using JetBrains.VsIntegration.Shell.Install.VsPackageAssembly;
using NUnit.Framework;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Tests
{
  [TestFixture]
  public class PackageTests
  {
    /// <summary>For Visual Studio 2019 the build writes the package's entry class on the async package, loaded in the
    /// background once the shell is up; for 2017 as before.</summary>
    [TestCase(16, typeof(VsAsyncPackage), "AllowsBackgroundLoad=1", VSConstants.UICONTEXT.ShellInitialized_string)]
    [TestCase(15, typeof(VsIntegration.Env.Package.VsPackage), null, VSConstants.UICONTEXT.NoSolution_string)]
    public void TheBuildWritesTheAsyncPackageFromVisualStudio2019(int version, Type baseClass, string loadOption, string context)
    {
      // The version is the test case's major with minor 0; the GUID is new on each run, so no
      // assertion depends on its value.
      var info = new PackageInfo(Guid.NewGuid(), "Product.Package", "ProductPackage", new Version(version, 0));
      var helper = new VsPackageInstallHelperSinceVs16(info, Logger.GetLogger("Build"));

      // Single requires exactly one emitted source file.
      var file = helper.EmitVsPackageSourceFile(info, Logger.GetLogger("Build")).Single();
      var values = helper.EmitPkgDef(new InstalledRegistryKey(InstalledRegistryHive.ClassesRoot, (BackSlashSeparatedRelativePath) "Packages"),
        new InstalledRegistryKey(InstalledRegistryHive.ClassesRoot, (BackSlashSeparatedRelativePath) "AutoLoadPackages"));

      Assert.That(file.Type.Name, Is.EqualTo("ProductPackage"));
      Assert.That(file.Type.BaseTypes[0].BaseType, Is.EqualTo(baseClass.FullName));
      // SingleOrDefault yields null when nothing is written under Packages, which is what the
      // version 15 case expects; more than one value there throws.
      Assert.That(values.Where(v => v.Key.FullPath == "Packages").Select(v => v.Name + "=" + v.Value).SingleOrDefault(), Is.EqualTo(loadOption));
      // The context constant is a GUID string; "B" formats it in braces, so the expected key is
      // the AutoLoadPackages key followed by that braced GUID.
      Assert.That(values.Single(v => v.Key.FullPath.StartsWith("AutoLoadPackages")).Key.FullPath, Is.EqualTo("AutoLoadPackages\\" + new Guid(context).ToString("B")));
    }
  }
}
