// Stand-in for the IDE integration's base layer that writes the Visual Studio package at build time (not rebuilt): the
// entry class, derived from the package base class, and the package's registration (loaded synchronously, when no
// solution is open).
using System;
using System.CodeDom;
using System.Collections.Generic;
using JetBrains.Application.Install.InstallationData;
using JetBrains.Util;
using JetBrains.VsIntegration.Env.Package;
using JetBrains.VsIntegration.Shell.Install.VsPackageAssembly.VsPackageClassEmitters;

namespace JetBrains.VsIntegration.Shell.Install.VsPackageAssembly
{
  public class VsPackageInstallHelper
  {
    protected readonly PackageInfo myPackage;
    protected readonly ILogger myLogger;

    public VsPackageInstallHelper(PackageInfo package, ILogger logger)
    {
      myPackage = package;
      myLogger = logger;
    }

    /// <summary>Visual Studio's UI context of no solution open.</summary>
    private static readonly Guid NoSolutionContext = new Guid("adfc4e64-0397-11d1-9f4e-00a0c911004f");

    protected virtual Type GetVsPackageBaseClass => typeof(VsPackage);

    public virtual ICollection<VsPackageSourceFile> EmitVsPackageSourceFile(PackageInfo package, ILogger logger)
    {
      var references = new CodeDomAssemblyReferences();
      var type = new CodeTypeDeclaration {Name = package.PackageClass_LocalName, Attributes = MemberAttributes.Public | MemberAttributes.Final};
      type.BaseTypes.Add(new CodeTypeReference(GetVsPackageBaseClass, CodeTypeReferenceOptions.GlobalReference));
      references.Assemblies.Add(GetVsPackageBaseClass.Assembly);
      type.CustomAttributes.Add(new CodeAttributeDeclaration(CodeDomEx.MakeTypeReference<System.Runtime.InteropServices.GuidAttribute>(references),
        new CodeAttributeArgument(new CodePrimitiveExpression(package.PackageGuid.ToString("D")))));
      return new[] {new VsPackageSourceFile(type, references, package.PackageClass_Namespace)};
    }

    protected virtual void EmitPkgDef_PackageLoadOptions(PackageInfo package, InstalledRegistryKey keyPackage,
      ICollection<InstalledRegistryValue> values)
    {
    }

    /// <summary>The package is loaded when Visual Studio runs with no solution (its NoSolution UI context).</summary>
    protected virtual void EmitPkgDef_AutoLoadPackages(PackageInfo package, InstalledRegistryKey keyAutoLoadPackages,
      ICollection<InstalledRegistryValue> values) =>
      values.Add(keyAutoLoadPackages.CreateKey((BackSlashSeparatedRelativePath) $"{NoSolutionContext:B}")
        .CreateValue(package.PackageGuid.ToString("B"), 0));

    /// <summary>The registration of the package: its load options and the UI contexts it is loaded in.</summary>
    public ICollection<InstalledRegistryValue> EmitPkgDef(InstalledRegistryKey keyPackage, InstalledRegistryKey keyAutoLoadPackages)
    {
      var values = new List<InstalledRegistryValue>();
      EmitPkgDef_PackageLoadOptions(myPackage, keyPackage, values);
      EmitPkgDef_AutoLoadPackages(myPackage, keyAutoLoadPackages, values);
      return values;
    }
  }
}
