/*
 * Supplies the interactive side of the solution analysis service by reusing
 * SolutionAnalysisServiceImpl and overriding only the two operations that need UI. The constructor
 * passes every dependency except the solution to the base class. It keeps the solution so the
 * errors view can be looked up when needed. Navigation goes to the solution's ErrorsView, and the
 * confirmation prompt goes to EnablingAnalysisWarningForm.
 */
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Environment;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Daemon.Impl;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.FileImages;
using JetBrains.MelbeTra.Daemon.UsageChecking;
using JetBrains.MelbeTra.Psi;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  internal class UISolutionAnalysisServiceImpl : SolutionAnalysisServiceImpl
  {
    /// <summary>
    /// Used only to resolve ErrorsView when navigation is requested; the base constructor is not
    /// given it.
    /// </summary>
    private readonly ISolution mySolution;

    public UISolutionAnalysisServiceImpl(ISolution solution,
                                       [NotNull] ILogger logger,
                                       [NotNull] Lifetime lifetime,
                                       [NotNull] ShellPartCatalogSet catalogueSet,
                                       [NotNull] IComponentContainer parentComponentContainer,
                                       [NotNull] ISolutionAnalysisIndicator solutionAnalysisIndicator,
                                       [NotNull] DaemonEnablePolicy daemonEnablePolicy,
                                       [NotNull] IShellLocks locks,
                                       [NotNull] SolutionAnalysisConfiguration sweaConfiguration,
                                       [NotNull] IssueClasses issueClasses,
                                       [NotNull] FileImages fileImages,
                                       [NotNull] IAsyncComposeManager asyncComposeManager,
                                       [NotNull] UsageCheckingServiceManager usageCheckingServiceManager) :
      base(logger, lifetime, catalogueSet, parentComponentContainer, solutionAnalysisIndicator, daemonEnablePolicy, locks, sweaConfiguration, issueClasses, fileImages, asyncComposeManager, usageCheckingServiceManager)
    {
      mySolution = solution;
    }

    /// <summary>
    /// Looks up ErrorsView from the solution on every call instead of taking it as a constructor
    /// dependency. It then asks the view to show the given file.
    /// </summary>
    public override void NavigateInErrorsView(IPsiSourceFile sourceFile)
    {
      mySolution.GetComponent<ErrorsView>().Navigate(sourceFile);
    }

    /// <summary>
    /// Blocks until the dialog closes. True means the user confirmed with OK; cancelling or closing
    /// the dialog gives false.
    /// </summary>
    public override bool ShowEnablingAnalysisWarning(IWin32Window parent, IWindowBranding windowBranding)
    {
      return EnablingAnalysisWarningForm.ShowWarning(parent, windowBranding);
    }
  }
}
