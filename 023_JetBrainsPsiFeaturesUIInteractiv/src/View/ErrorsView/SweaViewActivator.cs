/*
 * Solution component that picks which errors view to activate when asked. It binds live to the
 * settings in the solution's context and reads the UseNewTree flag on each Activate call, so a
 * settings change affects the next activation without recreating the component.
 */
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView;

[SolutionComponent(InstantiationEx.LegacyDefault)]
internal class SweaViewActivator : ISweaViewActivator
{
  private readonly ErrorsView myOldView;
  private readonly SweaTreeComponent myNewView;
  private IProperty<bool> myUseNewTree;

  public SweaViewActivator(Lifetime lifetime,
    ISettingsStore store, ISolution solution, ErrorsView oldView, SweaTreeComponent newView)
  {
    myOldView = oldView;
    myNewView = newView;
    var settingsLive = store.BindToContextLive(lifetime, ContextRange.Smart(solution.ToDataContext()));
    // The property lives for the constructor lifetime and tracks changes to the stored setting.
    myUseNewTree = settingsLive.GetValueProperty(lifetime, (SweaViewSettings key) => key.UseNewTree);
  }

  public void Activate()
  {
    // When the flag is true the tree component is activated; otherwise the old errors view is.
    // Each call activates only one of the two.
    if (myUseNewTree.Value)
    {
      myNewView.Activate();
      return;
    }

    myOldView.Activate();
  }
}
