/*
 * Builds component catalogs from the assemblies in the test folder for the Visual Studio
 * environment zone and checks what they activate. The coverage zones and the product mode
 * descriptor appear only while a dotCover folder exists beside the assemblies. The licensed
 * entity, composed in an environment container, gets a product GUID that depends on the name of
 * the package holding the integration assembly.
 */
using System.IO;
using System.Linq;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Environment;
using JetBrains.dotCover.ClientCore.Workspaces;
using JetBrains.dotCover.Ide.Core;
using JetBrains.dotCover.Shared;
using JetBrains.dotCover.Shared.License;
using JetBrains.dotCover.Vs.Presentation;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Integration;
using JetBrains.MelbeTra.Features.SolBuilderDuo;
using JetBrains.UI.Updates;
using JetBrains.Util;
using JetBrains.VsIntegration.Shell.Zones;
using NUnit.Framework;

namespace JetBrains.dotCover.Vs.Integration.Tests
{
  [TestFixture]
  public class VisualStudioStartupTests
  {
    /// <summary>
    /// Read once for the class, and every catalog below scans this folder.
    /// </summary>
    private static readonly FileSystemPath ourFolder = FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory);

    [Test]
    public void CoverageZonesAndComponentsLoadInVisualStudioOnlyWithTheCoverageToolInstalled()
    {
      var zones = new[]
      {
        typeof(IDotCoverProductZone), typeof(IDotCoverVisualStudioUIZone), typeof(IDotCoverUnitTestingZone),
        typeof(IDotCoverExternalWorkspaceZone), typeof(ISolutionBuilderFeatureZone), typeof(ICoverageSnapshotHandlerZone)
      };
      var notInstalled = ComponentCatalog.Create(ourFolder, null, typeof(IVisualStudioEnvZone));
      Assert.That(notInstalled.ActiveZones.Intersect(zones), Is.Empty);
      // Without the tool, the catalog holds no component type that implements
      // IProductModeDescriptor.
      Assert.That(notInstalled.ComponentTypes.Where(typeof(IProductModeDescriptor).IsAssignableFrom), Is.Empty);

      // An empty dotCover folder beside the assemblies makes the catalog treat the tool as
      // installed.
      var hostFolder = ourFolder.Combine("dotCover");
      Directory.CreateDirectory(hostFolder.FullPath);
      try
      {
        var installed = ComponentCatalog.Create(ourFolder, null, typeof(IVisualStudioEnvZone));
        // Exactly one product mode descriptor is expected, the Visual Studio one.
        Assert.That(installed.ActiveZones, Is.SupersetOf(zones));
        Assert.That(installed.ComponentTypes.Where(typeof(IProductModeDescriptor).IsAssignableFrom).Select(t => t.Name),
          Is.EqualTo(new[] {"DotCoverVisualStudioModeDescriptor"}));
      }
      finally
      {
        // Deleted in finally so later catalogs see the tool as not installed; the non-recursive
        // delete needs the folder to still be empty.
        Directory.Delete(hostFolder.FullPath);
      }
    }

    [Test]
    public void LicensedProductIsKnownByThePackageThatHoldsTheIntegration()
    {
      var integration = typeof(IDotCoverVisualStudioUIZone).Assembly;
      // Composes an environment container from the catalog and the given packages and returns the
      // single DotCoverLicensedEntity in it; the container's lifetime ends when the local function
      // returns.
      DotCoverLicensedEntity Entity(ApplicationPackages packages)
      {
        using var lifetime = new LifetimeDefinition();
        var catalog = ComponentCatalog.Create(ourFolder, null, typeof(IVisualStudioEnvZone));
        var environment = new ComponentContainer(lifetime.Lifetime, "Environment")
          .RegisterCatalog<EnvironmentComponentAttribute>(new ShellPartCatalogSet(catalog)).Register(packages);
        environment.Compose();
        return environment.GetComponents<DotCoverLicensedEntity>().Single();
      }

      var inVisualStudio = Entity(new ApplicationPackages(new ApplicationPackage("Coverage.VisualStudio", new[] {integration})));
      var elsewhere = Entity(new ApplicationPackages(new ApplicationPackage("Coverage.Standalone", new[] {integration})));
      // Two package names holding the same integration assembly give two different non-null GUIDs,
      // and with no package at all the GUID is null.
      Assert.That(inVisualStudio.ProductGuid, Is.Not.Null.And.Not.EqualTo(elsewhere.ProductGuid));
      Assert.That(Entity(new ApplicationPackages()).ProductGuid, Is.Null);
    }
  }
}
