// Stand-in for the platform's descriptor of a tree browser that has its action manager at hand.
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.ProjectModel;

namespace JetBrains.IDE.TreeBrowser
{
  public abstract class TreeModelBrowserDescriptor : TreeModelBrowserDescriptorBase
  {
    protected readonly IActionManager myActionManager;

    protected TreeModelBrowserDescriptor(ISolution solution, IUIApplication environment, IActionManager actionManager) : base(solution)
    {
      Environment = environment;
      myActionManager = actionManager;
    }

    public IUIApplication Environment { get; }
  }
}
