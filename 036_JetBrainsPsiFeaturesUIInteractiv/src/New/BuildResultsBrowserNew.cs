/*
 * Solution component that shows the new build results tool window on request. Show does nothing
 * once the component's lifetime has ended. Otherwise it resolves the tool window manager
 * synchronously, finds the window class by its descriptor type and shows it, activating it only
 * when asked.
 */
using JetBrains.Application.Components;
using JetBrains.Application.Parts;
using JetBrains.ProjectModel;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Lifetimes;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  internal class BuildResultsBrowserNew : IBuildResultsBrowserNew
  {
    private Lifetime myLifetime;
    private ILazy<ToolWindowManager> myToolWindowManager;

    public BuildResultsBrowserNew(Lifetime lifetime, ILazy<ToolWindowManager> toolWindowManager)
    {
      myLifetime = lifetime;
      myToolWindowManager = toolWindowManager;
    }

    public void Show(bool activate = false)
    {
      if (myLifetime.IsTerminated)
        return;
      myToolWindowManager.GetValueSync().Classes
        .GetItem<BuildResultsBrowserToolWindow2Descriptor>()
        .Show(activate);
    }
  }
}
