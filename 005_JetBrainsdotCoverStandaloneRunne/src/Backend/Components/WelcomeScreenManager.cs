/*
 * Shows the welcome document window and runs the actions its view model triggers.
 * StandaloneRunnerInitializer queues ShowWelcomeScreen when no snapshot is given on the command
 * line. The view model receives this object as its actions executor and calls back into it. Each
 * action wraps a history ProfileConfiguration in a CoverageConfiguration before handing it to the
 * cover or snapshot routines.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.dotCover.Core.ProfilerLauncher;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Actions;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.Interface;
using JetBrains.Lifetimes;
using JetBrains.Profiler;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Factories;
using JetBrains.dotCover.StandaloneRunner.History;
using JetBrains.dotCover.StandaloneRunner.History.Impl;
using JetBrains.dotCover.StandaloneRunner.History.ViewModel;
using JetBrains.Standalone.TabWell.StdApplicationUI.Docking;
using System;
using System.Windows;
using System.Windows.Media;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Components
{
  [ShellComponent]
  internal class WelcomeScreenManager : IWelcomeScreenActionsExecutor
  {
    [NotNull] private readonly Lifetime myLifetime;
    [NotNull] private readonly IHistoryManager myHistoryManager;
    [NotNull] private readonly IOpenSnapshotRoutine myOpenSnapshotRoutine;
    [NotNull] private readonly ICoverApplicationRoutine myCoverApplicationRoutine;
    [NotNull] private readonly ICoverRoutine myCoverRoutine;
    [NotNull] private readonly IConfiguratorFacade myConfiguratorFacade;
    [NotNull] private readonly ICoverageConfigurationsHistory myCoverageConfigurationsHistory;
    [NotNull] private readonly ITabWellDockingManager myDockingManager;

    public WelcomeScreenManager(Lifetime lifetime,
                                [NotNull] IHistoryManager historyManager,
                                [NotNull] IOpenSnapshotRoutine openSnapshotRoutine,
                                [NotNull] ICoverApplicationRoutine coverApplicationRoutine,
                                [NotNull] ICoverRoutine coverRoutine,
                                [NotNull] IConfiguratorFacade configuratorFacade,
                                [NotNull] ICoverageConfigurationsHistory coverageConfigurationsHistory,
                                [NotNull] ITabWellDockingManager dockingManager)
    {
      myLifetime = lifetime;
      myHistoryManager = historyManager ?? throw new ArgumentNullException("historyManager");
      myOpenSnapshotRoutine = openSnapshotRoutine ?? throw new ArgumentNullException("openSnapshotRoutine");
      myCoverApplicationRoutine = coverApplicationRoutine ??
                                  throw new ArgumentNullException("coverApplicationRoutine");
      myCoverRoutine = coverRoutine ?? throw new ArgumentNullException("coverRoutine");
      myConfiguratorFacade = configuratorFacade ?? throw new ArgumentNullException("configuratorFacade");
      myCoverageConfigurationsHistory = coverageConfigurationsHistory ??
                                        throw new ArgumentNullException("coverageConfigurationsHistory");
      myDockingManager = dockingManager ?? throw new ArgumentNullException("dockingManager");
    }

    public void ShowWelcomeScreen()
    {
      // The strings are the welcome heading, subtitle, action caption and recent-list caption,
      // centred.
      var welcomeData = new WelcomeData(null,
        "Welcome to dotCover",
        "Perform coverage analysis, explore snapshots,\nfind new opportunities to improve your application",
        "Analyze",
        "Recently Analyzed Configurations",
        TextAlignment.Center);

      // Passes this object as the executor, so recent-item and launch commands come back to the
      // methods below; only the Cover profile mode is offered.
      var welcomeScreenVm = new WelcomeScreenVm(myLifetime, myHistoryManager, this, welcomeData, 
                                                new[] {ProfileMode.Cover}, 32, 16)
      {
        EmptyScreenBackground = new SolidColorBrush(Colors.White)
      };

      var welcomeScreenControl = new WelcomeScreenControl() {DataContext = welcomeScreenVm};

      // Each call opens a separate window with its own child lifetime, ended when that window's
      // frame closes.
      var lifetimeDefinition = Lifetime.Define(myLifetime);

      var documentWindow = myDockingManager.CreateDocumentWindow(lifetimeDefinition.Lifetime, "Welcome", null);
      documentWindow.Content = new EitherControl(welcomeScreenControl);
      documentWindow.Activate(true);

      documentWindow.Frame.Closed.Advise(lifetimeDefinition.Lifetime,
        lifetimeDefinition.Terminate);
    }

    /// <summary>
    /// A null group passes null to CoverApplication; otherwise a configuration with an empty
    /// argument from the group's factory is started.
    /// </summary>
    public void LaunchNewProfile(ProfileGroup group)
    {
      if (group == null)
        myCoverApplicationRoutine.CoverApplication(null);
      else
      {
        var profileConfiguration = new ProfileConfiguration {
          Argument = group.ArgumentFactory.CreateEmpty() };

        myCoverApplicationRoutine.CoverApplication(new CoverageConfiguration(profileConfiguration));
      }
    }

    /// <summary>
    /// Opens the configuration editor; if the editor returns null, nothing is recorded or run.
    /// </summary>
    public void EditAndLaunchProfile(ProfileConfiguration configuration)
    {
      var prevConfiguration = new CoverageConfiguration(configuration);
      var newConfiguration = myConfiguratorFacade.EditConfiguration(prevConfiguration);

      if (newConfiguration == null)
        return;

      // The change is recorded in history before the edited configuration is run.
      if(myCoverageConfigurationsHistory != null)
        myCoverageConfigurationsHistory.HandleConfigurationChanged(prevConfiguration, newConfiguration);

      myCoverRoutine.RunConfiguration(newConfiguration);
    }

    /// <summary>
    /// Runs a history entry as it is, with no editing and no history call from this method.
    /// </summary>
    public void Profile(ProfileConfiguration configuration)
    {
      myCoverRoutine.RunConfiguration(new CoverageConfiguration(configuration));
    }

    /// <summary>
    /// A null path calls OpenSnapshot with no arguments; otherwise the file opens, with its
    /// configuration wrapped when one is given.
    /// </summary>
    public void Open(JetBrains.Util.FileSystemPath path, ProfileConfiguration configuration)
    {
      if (path == null)
      {
        myOpenSnapshotRoutine.OpenSnapshot();
        return;
      }

      myOpenSnapshotRoutine.OpenSnapshot(path.FullPath, false,
        configuration == null ? null : new CoverageConfiguration(configuration));
    }
  }
}
