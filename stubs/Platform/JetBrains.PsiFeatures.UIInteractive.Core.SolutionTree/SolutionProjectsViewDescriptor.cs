// Stand-in for the product's descriptor of a tree of a solution's projects: each project shown by its name.
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.IDE.TreeBrowser;
using JetBrains.ProjectModel;
using JetBrains.UI.RichText;

namespace JetBrains.PsiFeatures.UIInteractive.Core.SolutionTree
{
  public class SolutionProjectsViewDescriptor : TreeModelBrowserDescriptor
  {
    private readonly TreeModel myModel;
    private readonly StructuredPresenter<TreeModelNode, IPresentableItem> myPresenter = new StructuredPresenter<TreeModelNode, IPresentableItem>();

    public SolutionProjectsViewDescriptor(ISolution solution, IUIApplication environment, TreeModel model, IActionManager actionManager)
      : base(solution, environment, actionManager)
    {
      myModel = model;
      myPresenter.Present<IProject>((project, item, node, state) => item.RichText = new RichText(project.Name));
    }

    public override TreeModel Model => myModel;

    public override StructuredPresenter<TreeModelNode, IPresentableItem> Presenter => myPresenter;
  }
}
