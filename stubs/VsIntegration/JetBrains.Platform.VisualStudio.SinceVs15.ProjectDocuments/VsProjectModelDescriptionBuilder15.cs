// Stand-in for the IDE integration's builder of the project model's descriptions of Visual Studio's projects for Visual
// Studio 2017 (a base layer, not rebuilt): made with the services the real one reads projects with; it knows no .NET
// Core platform or SDK of a project of its own.
using JetBrains.Application.platforms;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Caches;
using JetBrains.ProjectModel.DotNetCore;
using JetBrains.ProjectModel.Impl.Build;
using JetBrains.ProjectModel.Properties;
using JetBrains.Util;
using JetBrains.Util.DevEnv;
using JetBrains.VsIntegration.ProjectDocuments.Projects.Builder;
using JetBrains.VsIntegration.ProjectModel;
using JetBrains.VsIntegration.ProjectModel.HierarchyEvents;
using JetBrains.VsIntegration.Shell.ActionManagement;
using JetBrains.VsIntegration.Shell.EnvDte;
using Microsoft.VisualStudio.Shell.Interop;

namespace JetBrains.Platform.VisualStudio.SinceVs15.ProjectDocuments
{
  public class VsProjectModelDescriptionBuilder15
  {
    public VsProjectModelDescriptionBuilder15(Lifetime lifetime, ISolution solution, IPlatformManager platformManager,
      ProjectModelExtensionsContainer projectModelExtensionsContainer, IProjectFileExtensions projectFileExtensions,
      VsLocalizer localizer, ISolutionCaches solutionCachesConfiguration, ProjectFilePropertiesFactory projectFilePropertiesFactory,
      IVsEnvironmentInformation vsEnvironmentInformation, IVsModifiedHierarchyItems vsModifiedHitemCollector, ILogger logger,
      IVsSolutionEventsTracker solutionEventsTracker, RoslynAccess roslynAccess, ITargetFrameworkIdDetector targetFrameworkIdDetector,
      OpenFolderSynchronizer openFolderSynchronizer, ProjectPropertiesRequests propertiesRequests, IEnvDteWrapper dte,
      TargetFrameworkIdInProjectFile targetFrameworkIdInProjectFile, VsSolutionWrapper vsSolutionWrapper = null)
    {
      Dte = dte;
    }

    /// <summary>Visual Studio's automation model.</summary>
    protected IEnvDteWrapper Dte { get; }

    /// <summary>The project's .NET Core platform; none known here.</summary>
    public virtual DotNetCorePlatformInfo GetDotNetCorePlatform(IVsHierarchy hierarchy) => null;

    /// <summary>The project's SDK; none known here.</summary>
    protected string GetDotNetSdk(IVsHierarchy hierarchy) => null;
  }
}
