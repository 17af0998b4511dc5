using System;
using System.IO;
using System.Linq;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Settings;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Execution.TestRunner.RunSettings;
using JetBrains.MelbeTra.UnitTestFramework.Settings;
using JetBrains.MelbeTra.UnitTestProvider.MSTest;
using JetBrains.Platform.VisualStudio.SinceVs16.Zones;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;
using JetBrains.VsIntegration.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.UnitTestProvider.MSTest16.Tests
{
  /// <summary>Unit testing in Visual Studio 2019 and later.</summary>
  public interface IUnitTestingInVs16Zone : IUnitTestingZone, ISinceVs16FrontEnvZone
  {
  }

  [TestFixture]
  public class RunSettingsFileTests
  {
    /// <summary>A Visual Studio whose test window isn't loaded: it has none of the services asked for.</summary>
    private sealed class VisualStudioWithoutTestWindow : IServiceProvider
    {
      public object GetService(Type serviceType) => null;
    }

    [Test]
    public void RunSettingsFileIsFoundInSolutionOrSetOrAskedOfTestWindow()
    {
      var folder = Path.Combine(Path.GetTempPath(), "rs-" + Guid.NewGuid().ToString("N"));
      var found = Path.Combine(folder, "tests", "ci", "local.runsettings");
      Directory.CreateDirectory(Path.GetDirectoryName(found));
      File.WriteAllText(found, "<RunSettings />");
      try
      {
        using var lifetime = new LifetimeDefinition();
        var settings = new SettingsStore();
        // The open solution's components, as the IDE makes them.
        var catalog = ComponentCatalog.Create(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), null, typeof(IUnitTestingInVs16Zone));
        var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(folder, "app.sln")), null, null, null, null);
        var container = new ComponentContainer(lifetime.Lifetime, "Solution").RegisterCatalog<SolutionComponentAttribute>(new ShellPartCatalogSet(catalog))
          .Register(solution).Register(settings).Register(new RawVsServiceProvider(new VisualStudioWithoutTestWindow()));
        SolutionModelEx.AttachComponentContainer(solution, container);
        container.Compose();

        // The test window's provider takes the default's place.
        var provider = container.GetComponents<RunSettingsFileProviderBase>().Single();
        Assert.That(provider, Is.InstanceOf<TestWindowRunSettingsFileProvider>());
        var framework = TargetFrameworkId.Create("net48");

        Assert.That(provider.GetRunSettingsFilePath(null, framework), Is.Null);
        settings.SetValue((UnitTestRunnerSettings s) => s.RunConfigurationFilename, "/etc/ci.runsettings");
        Assert.That(provider.GetRunSettingsFilePath(null, framework), Is.EqualTo("/etc/ci.runsettings"));

        // Found in the solution's folders before the one set.
        settings.SetValue((UnitTestRunnerSettings s) => s.AutoDetectRunConfigurationFile, true);
        Assert.That(provider.GetRunSettingsFilePath(null, framework), Is.EqualTo(found));

        // The test window's choice instead of the one set: without the test window there is none, and no error.
        settings.SetValue((UnitTestRunnerSettings s) => s.AutoDetectRunConfigurationFile, false);
        settings.SetValue((MsTestProviderSettings s) => s.UseTestRunConfigFromMetadataFile, true);
        Assert.That(provider.GetRunSettingsFilePath(null, framework), Is.Null);
      }
      finally
      {
        Directory.Delete(folder, true);
      }
    }
  }
}
