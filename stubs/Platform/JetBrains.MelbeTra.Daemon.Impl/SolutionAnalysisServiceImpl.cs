// Stand-in for the product's service of the solution-wide analysis as its engine implements it (not rebuilt): it takes
// the engine's parts; the UI overrides navigation and the warning before the analysis is turned on.
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.FileImages;
using JetBrains.MelbeTra.Daemon.UsageChecking;
using JetBrains.Util;
using JetBrains.MelbeTra.Daemon;

namespace JetBrains.MelbeTra.Daemon.Impl
{
  public abstract class SolutionAnalysisServiceImpl : SolutionAnalysisService
  {
    protected SolutionAnalysisServiceImpl(ILogger logger, Lifetime lifetime, ShellPartCatalogSet catalogueSet,
      IComponentContainer parentComponentContainer, ISolutionAnalysisIndicator solutionAnalysisIndicator,
      DaemonEnablePolicy daemonEnablePolicy, IShellLocks locks, SolutionAnalysisConfiguration sweaConfiguration,
      IssueClasses issueClasses, FileImages fileImages, IAsyncComposeManager asyncComposeManager,
      UsageCheckingServiceManager usageCheckingServiceManager)
    {
      Configuration = sweaConfiguration;
    }

    public SolutionAnalysisConfiguration Configuration { get; }
  }
}
