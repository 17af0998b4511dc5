using System.IO;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.Platform.VisualStudio.SinceVs16.Zones;
using JetBrains.ProjectModel;
using JetBrains.Util;
using JetBrains.VsIntegration.Zones;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Tests
{
  /// <summary>Visual Studio 2019 and later with its text controls, as the host's environment.</summary>
  public interface IVisualStudio2019Zone : IZone, IRequire<ISinceVs16FrontEnvZone>, IRequire<IVsTextControlsZone>,
    IRequire<IProjectModelZone>, IRequire<IRdFrameworkZone>, IRequire<IDocumentModelZone>
  {
  }

  /// <summary>The IDE in Visual Studio 2019 as its host makes it: the shell's components of this part and of the
  /// integration, with Visual Studio's services put in.</summary>
  public sealed class VisualStudio2019
  {
    private readonly ShellPartCatalogSet myCatalogSet;

    public VisualStudio2019(Lifetime lifetime, params object[] services)
    {
      Lifetime = lifetime;
      var folder = Path.Combine(Path.GetTempPath(), "021-shell-" + Path.GetRandomFileName());
      Directory.CreateDirectory(folder);
      foreach (var type in new[] {typeof(Shell.Dpi.WarnAboutDpiIssueSettingsKey), typeof(VsTextControlDevTenEnvoy)})
        File.Copy(type.Assembly.Location, Path.Combine(folder, Path.GetFileName(type.Assembly.Location)));
      lifetime.OnTermination(() => Directory.Delete(folder, true));
      myCatalogSet = new ShellPartCatalogSet(ComponentCatalog.Create(FileSystemPath.Parse(folder), null, typeof(IVisualStudio2019Zone)));
      Shell = new ComponentContainer(lifetime, "Shell").RegisterCatalog<ShellComponentAttribute>(myCatalogSet).Register(new ShellLocks()).Register(new SettingsStore())
        .Register(myCatalogSet);
      foreach (var service in services)
        Shell.Register(service);
    }

    public Lifetime Lifetime { get; }
    public ComponentContainer Shell { get; }

    /// <summary>The components of a solution that Visual Studio opens, made while it stays open.</summary>
    public ComponentContainer OpenSolution(Lifetime lifetime) =>
      new ComponentContainer(lifetime, "Solution").RegisterCatalog<SolutionComponentAttribute>(myCatalogSet)
        .RegisterCatalog<SolutionInstanceComponentAttribute>(myCatalogSet).ChainTo(Shell);
  }
}
