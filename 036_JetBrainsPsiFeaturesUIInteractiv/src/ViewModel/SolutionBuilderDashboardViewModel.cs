using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.ViewModel
{
  /// <summary>
  /// The dashboard of a build window: its content (the build's progress, or its results) while the incremental build is
  /// used, else the note that it is switched off; the content follows the setting.
  /// </summary>
  public class SolutionBuilderDashboardViewModel : AAutomation
  {
    public SolutionBuilderDashboardViewModel(Lifetime lifetime, SolutionBuilderControllerPrototype solutionBuilderPrototype,
      IncrementalRunner incrementalRunner, IIncrementalRunnerViewModel incrementalRunnerViewModel,
      IMelbeTraBuildSettingsManager enabledSettingManager, IAutomation content, bool useBarPatcher)
    {
      UseBarPatcher = useBarPatcher;
      Content = new Property<IAutomation>(lifetime, "SolutionBuilderDashboardViewModel::Content");
      var switchedOff = new SolutionBuilderSwitchedOffViewModel();
      enabledSettingManager.MelbeTraBuildIsUsed.FlowInto(lifetime, Content, isUsed => isUsed ? content : switchedOff);
    }

    /// <summary>What the dashboard shows.</summary>
    public IProperty<IAutomation> Content { get; }

    /// <summary>Whether the dashboard's action bar gets the run configurations' combo box.</summary>
    public bool UseBarPatcher { get; }
  }
}
