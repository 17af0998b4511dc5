/*
 * Base descriptor for tree model browsers. It stores the tooltip, windows hook and action
 * managers, and gives them, along with the Environment from the base class, to each
 * TreeModelPresentableView it creates. Derived descriptors can override CreateView and can read
 * the protected action manager.
 */
namespace JetBrains.Psi.Features.UI.DevExpressTreeView
{
  using JetBrains.Application.UI.Actions.ActionManager;
  using JetBrains.Annotations;
  using JetBrains.Application.Interop.NativeHook;
  using JetBrains.IDE.TreeBrowser;
  using JetBrains.ProjectModel;
  using JetBrains.Application.UI.TreeModels;
  using JetBrains.Application.UI.Components;
  using JetBrains.Application.UI.Tooltips;
  using JetBrains.UI.TreeView;

  public abstract class TreeModelBrowserDescriptor : TreeModelBrowserDescriptorBase
  {
    private readonly ITooltipManager myTooltipManager;
    private readonly IWindowsHookManager myWindowsHookManager;
    protected readonly IActionManager myActionManager;

    protected TreeModelBrowserDescriptor(ISolution solution, IUIApplication environment, ITooltipManager tooltipManager, IWindowsHookManager windowsHookManager, IActionManager actionManager)
      : base(solution, environment)
    {
      myTooltipManager = tooltipManager;
      myWindowsHookManager = windowsHookManager;
      myActionManager = actionManager;
    }

    [NotNull]
    public virtual TreeModelPresentableView CreateView(TreeModelBrowserPanel panel, TreeModel model)
    {
      // The view is built from panel.TreeModel, with this descriptor as its owner.
      return new TreeModelPresentableView(panel.TreeModel, this, Environment, myTooltipManager, myWindowsHookManager, myActionManager);
    }
  }
}
