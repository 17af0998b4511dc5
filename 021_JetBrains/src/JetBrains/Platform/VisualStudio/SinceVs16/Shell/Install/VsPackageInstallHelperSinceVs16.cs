/*
 * Build-time helper that generates the Visual Studio package entry point and its pkgdef registry
 * entries, switching to the asynchronous form when the target Visual Studio major version is 16 or
 * higher. EmitVsPackageSourceFile then emits a CodeDom class deriving from VsAsyncPackage. The
 * pkgdef overrides add AllowsBackgroundLoad and register autoload on the ShellInitialized UI
 * context. GetVsPackageBaseClass reports VsAsyncPackage as the base type. For older versions, or
 * when DoNotEmitAsyncPackage is true, each of these defers to the VsPackageInstallHelper base.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using JetBrains.Application.Install.InstallationData;
using JetBrains.Build;
using JetBrains.Platform.VisualStudio.SinceVs16.Shell.Package;
using JetBrains.Util;
using JetBrains.Util.Reflection;
using JetBrains.VsIntegration.Shell.Install.VsPackageAssembly;
using JetBrains.VsIntegration.Shell.Install.VsPackageAssembly.VsPackageClassEmitters;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Shell.Install
{
  [BuildHelper]
  public class VsPackageInstallHelperSinceVs16 : VsPackageInstallHelper
  {
    /// <summary>
    /// The member name is turned into the registry value name with ToString, so renaming it changes
    /// the emitted pkgdef.
    /// </summary>
    private enum RegistryValueNames2
    {
      AllowsBackgroundLoad
    }

    private readonly bool DoNotEmitAsyncPackage;

    public VsPackageInstallHelperSinceVs16(
      [NotNull] PackageInfo package,
      [NotNull] ILogger logger)
      : base(package, logger)
    {
    }

    /// <summary>
    /// The flag is checked first, then the overridable version test; only when both allow it is the
    /// async class emitted.
    /// </summary>
    public override ICollection<VsPackageSourceFile> EmitVsPackageSourceFile(PackageInfo package, ILogger logger)
    {
      if (DoNotEmitAsyncPackage)
        return base.EmitVsPackageSourceFile(package, logger);

      if (ShouldEmitAsyncPackage(package, logger))
        return DoEmitVsAsyncPackageSourceFile(package, logger);

      return base.EmitVsPackageSourceFile(package, logger);
    }

    protected virtual bool ShouldEmitAsyncPackage(PackageInfo package, ILogger logger)
    {
      // For example, major 16 or 17 selects the async package; major 15 keeps the base emission.
      return package.VsVersion.Major >= 16;
    }

    protected override void EmitPkgDef_PackageLoadOptions(PackageInfo package,
      InstalledRegistryKey keyPackage, ICollection<InstalledRegistryValue> values)
    {
      // This checks the version directly rather than through ShouldEmitAsyncPackage, so overriding
      // that hook does not change the registry output.
      if (DoNotEmitAsyncPackage || package.VsVersion.Major < 16)
      {
        base.EmitPkgDef_PackageLoadOptions(package, keyPackage, values);
        return;
      }

      // The base load options are replaced entirely; only AllowsBackgroundLoad with value 1 is
      // added.
      values.Add(keyPackage.CreateValue(RegistryValueNames2.AllowsBackgroundLoad.ToString(), 1));
    }

    protected override void EmitPkgDef_AutoLoadPackages(PackageInfo package,
      InstalledRegistryKey keyAutoLoadPackages, ICollection<InstalledRegistryValue> values)
    {
      if (DoNotEmitAsyncPackage || package.VsVersion.Major < 16)
      {
        base.EmitPkgDef_AutoLoadPackages(package, keyAutoLoadPackages, values);
        return;
      }

      DoEmitPkgDef_AutoLoadAsyncPackages(package, keyAutoLoadPackages, values);
    }

    private ICollection<VsPackageSourceFile> DoEmitVsAsyncPackageSourceFile(PackageInfo package, ILogger logger)
    {
      logger.Info("Emitting Async VS16+ Package entry point class.");

      var reference = new CodeDomAssemblyReferences();

      // The generated class is public and sealed and takes the package's local class name; the
      // namespace is supplied separately to VsPackageSourceFile.
      var innerTypeDeclarationForPackage = new CodeTypeDeclaration
      {
        Name = package.PackageClass_LocalName,
        Attributes = MemberAttributes.Public | MemberAttributes.Final,
        TypeAttributes = System.Reflection.TypeAttributes.Public | System.Reflection.TypeAttributes.Sealed
      };
      innerTypeDeclarationForPackage.BaseTypes.Add(CodeDomEx.MakeTypeReference<VsAsyncPackage>(reference));
      // The package GUID is written in "D" format, hyphenated with no braces, as the Guid
      // attribute argument.
      innerTypeDeclarationForPackage.CustomAttributes.Add(
        new CodeAttributeDeclaration(
          CodeDomEx.MakeTypeReference<System.Runtime.InteropServices.GuidAttribute>(reference),
          new CodeAttributeArgument(new CodePrimitiveExpression(package.PackageGuid.ToString("D")))));
      innerTypeDeclarationForPackage.CustomAttributes.Add(
        new CodeAttributeDeclaration(
          CodeDomEx.MakeTypeReference<System.Runtime.InteropServices.ComVisibleAttribute>(reference),
          new CodeAttributeArgument(new CodePrimitiveExpression(true))));
      {
        // An explicit public parameterless constructor is added to the generated class.
        var constructor = new CodeConstructor { Attributes = MemberAttributes.Public };
        innerTypeDeclarationForPackage.Members.Add(constructor);
      }

      return new[]
      {
        new VsPackageSourceFile(innerTypeDeclarationForPackage, reference, package.PackageClass_Namespace)
      };
    }

    private void DoEmitPkgDef_AutoLoadAsyncPackages(PackageInfo package, InstalledRegistryKey keyAutoLoadPackages,
      ICollection<InstalledRegistryValue> values)
    {
      // One autoload subkey is created per UI context GUID in this array; adding entries registers
      // the package for more contexts.
      foreach (Guid uiContextGuid in new[]
        {
          Microsoft.VisualStudio.VSConstants.UICONTEXT.ShellInitialized_guid
        })
      {
        // The subkey is named by the context GUID in braced "B" format, and the value name is the
        // package GUID in the same format, with data 2.
        values.Add(
          keyAutoLoadPackages.CreateKey((BackSlashSeparatedRelativePath)
                                        string.Format(
                                          "{0:B}", uiContextGuid))
                                        .CreateValue(package.PackageGuid.ToString("B"), 2));
      }
    }

    protected override Type GetVsPackageBaseClass
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        // myPackage is the package held by the base class; versions below 16 keep the base class's
        // answer.
        if (myPackage.VsVersion.Major < 16)
          return base.GetVsPackageBaseClass;
        return GetVsAsyncPackageTypeNoInline();
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Type GetVsAsyncPackageTypeNoInline()
    {
      // This avoids the compiler preemptively loading assemblies. It's possible this code is being run in MelbeTra
      // when VS is installed, but VsAsyncPackage is not available.
      return typeof(VsAsyncPackage);
    }
  }
}
