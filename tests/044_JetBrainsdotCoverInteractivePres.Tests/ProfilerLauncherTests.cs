/*
 * Checks that covering an application with an existing configuration opens the configurator with
 * the user's current global filters, and runs nothing when the window is closed. The setup seeds
 * the global filter settings. It then registers a dialog controller that only records what it is
 * shown and a history that records added configurations, ahead of the shell components loaded from
 * the test directory's catalog.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Common.Util.ViewModel.ModalWindows;
using JetBrains.dotCover.Core.ProfilerLauncher;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Actions;
using JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Configurator;
using JetBrains.dotCover.Workspace.Contract.Filtering;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Editor.Windows.WPF.Core;
using JetBrains.Profiler.Windows.Argument;
using JetBrains.Profiler.Windows.Info;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.dotCover.Interactive.Presentation.Tests
{
  [TestFixture]
  public class ProfilerLauncherTests : SnapshotPresentationFixture
  {
    // The configurator's window as the user answers it: shown a configuration, the user closes the window.
    private sealed class ConfiguratorWindow : IWpfDialogController
    {
      public IModalWindowViewModel Window;
      public ProfileConfiguration Shown;

      /// <summary>
      /// Records the view model and the configuration it carries without setting any result, which
      /// stands for the user closing the window; a view model of neither configurator type makes
      /// the cast throw.
      /// </summary>
      public void ShowDialog(IModalWindowViewModel viewModel)
      {
        Window = viewModel;
        var configurator = (ConfiguratorViewModel) ((viewModel as CoverageDialogWindowNewConfigurationViewModel)?.Content
                                                    ?? ((CoverageDialogWindowExistingConfigurationViewModel) viewModel).Content);
        Shown = configurator.Configuration;
      }
    }

    // The host's history of the configurations run.
    private sealed class History : ICoverageConfigurationsHistory
    {
      /// <summary>
      /// Only additions are recorded; the test expects none, since nothing runs.
      /// </summary>
      public readonly List<ICoverageConfiguration> Added = new List<ICoverageConfiguration>();
      public void HandleConfigurationAdded(ICoverageConfiguration configuration) => Added.Add(configuration);
      public void HandleConfigurationChanged(ICoverageConfiguration configuration, ICoverageConfiguration newConfiguration) { }
      public void HandleConfigurationSnapshotOpened(ICoverageConfiguration configuration, string snapshot) { }
    }

    private ConfiguratorWindow myWindow;
    private History myHistory;

    [SetUp]
    public void SetUpShellComponents()
    {
      // The user's global filters: one that excludes the tests, one that is off.
      myShell.GetComponent<IFilterSettingsManager>().SetCoverageFiltersForScope(FilterScope.Global, new CoverageFilterSet(new CoverageFilter[0],
        new[] {new CoverageFilter("*.Tests", "*", "*", "*", true), new CoverageFilter("Off", "*", "*", "*", false)}));
      myWindow = new ConfiguratorWindow();
      myHistory = new History();
      // The shell's components of the catalog come after what the host puts in.
      myShell.Register(myWindow).Register(myHistory).RegisterCatalog<ShellComponentAttribute>(
        new ShellPartCatalogSet(ComponentCatalog.Create(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), null, typeof(ICoverageUIZone))));
    }

    /// <summary>
    /// Renders each pattern filter of the configuration as its type and module mask, such as
    /// "Exclude *.Tests".
    /// </summary>
    private static string[] Filters(ProfileConfiguration configuration) =>
      ((CoverageInfo) configuration.Info).InjectInfo.Scope.PatternFilters.Select(filter => filter.Type + " " + filter.ModuleMask).ToArray();

    [Test]
    public void ConfigurationEditedAgainShowsTheCurrentFiltersAndRunsNothingWhenClosed()
    {
      // The stored configuration carries an old filter, "Old", which the dialog must not show.
      var configuration = new CoverageConfiguration(new ProfileConfiguration
      {
        Argument = new StandaloneArgument {FileName = "/bin/true"},
        Info = new CoverageInfo {InjectInfo = {Scope = {PatternFilters = new[] {new PatternFilter {ModuleMask = "Old"}}}}}
      }, ConfigurationContext.Common);

      myShell.GetComponent<ICoverApplicationRoutine>().CoverApplication(configuration);

      // Passing a configuration opens the window for an existing configuration, not a new one.
      Assert.That(myWindow.Window, Is.InstanceOf<CoverageDialogWindowExistingConfigurationViewModel>());
      Assert.That(((StandaloneArgument) myWindow.Shown.Argument).FileName, Is.EqualTo("/bin/true"));
      // Only the enabled global filter is shown: "Old" is gone and the disabled "Off" is left out.
      Assert.That(Filters(myWindow.Shown), Is.EqualTo(new[] {"Exclude *.Tests"}));
      // The window closed without a result, so no configuration was run or added to the history.
      Assert.That(myHistory.Added, Is.Empty);
    }
  }
}
