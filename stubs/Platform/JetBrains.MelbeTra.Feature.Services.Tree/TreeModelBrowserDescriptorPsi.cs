// Stand-in for the language engine's descriptor of a tree browser of code model elements (an engine, not rebuilt): the
// tree model it shows.
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.TreeModels;
using JetBrains.IDE.TreeBrowser;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public class TreeModelBrowserDescriptorPsi : TreeModelBrowserDescriptor
  {
    public TreeModelBrowserDescriptorPsi(ISolution solution, TreeModel model)
      : base(solution, solution.TryGetComponent<IUIApplication>(), solution.TryGetComponent<IActionManager>())
    {
      Model = model;
    }

    public override TreeModel Model { get; }
  }
}
