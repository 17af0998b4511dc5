using JetBrains.Application.Components;
using JetBrains.Application.Parts;
using JetBrains.ProjectModel;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Lifetimes;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  /// <summary>
  /// Unlike the results browser, this does not check a lifetime before it shows the window.
  /// </summary>
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  internal class BuildSmartProgressToolwindow : IBuildSmartProgressToolwindow
  {
    private ILazy<ToolWindowManager> myToolWindowManager;

    public BuildSmartProgressToolwindow(ILazy<ToolWindowManager> toolWindowManager)
    {
      myToolWindowManager = toolWindowManager;
    }
    
    public void Show(bool activate = false)
    {
      myToolWindowManager.GetValueSync().Classes
        .GetItem<BuildProgressToolWindowDescriptor>()
        .Show(activate);
    }
  }
}
