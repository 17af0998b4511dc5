/*
 * Describes the build-time tree to the tree-model browser. It returns the model and presenter it
 * was given and names its action bar through the definition of an action group. It also exposes a
 * RefreshRequested signal, which the recalculate action fires and the owning view model listens
 * to.
 */
#region

using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.DataFlow;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Resources.Shell;

#endregion

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.TimeTracking.ViewModel
{
  /// <summary>
  /// Action group whose registered definition supplies the tree's action-bar ID; its constructor
  /// takes the recalculate action as a dependency.
  /// </summary>
  public class BuildTimeTreeDescriptorActionGroup : IAction
  {

    public BuildTimeTreeDescriptorActionGroup(RecalculateBuildTimeTreeAction recalculateCopyLocalAction)
    {
    }
  }

  public class BuildTimeTreeDescriptor : TreeModelBrowserDescriptor
  {
    private readonly TreeModel myModel;
    private readonly StructuredPresenter<TreeModelNode, IPresentableItem> myPresenter;

    public BuildTimeTreeDescriptor(Lifetime lifetime, ISolution solution, TreeModel model, StructuredPresenter<TreeModelNode, IPresentableItem> presenter)
      : base(solution, Shell.Instance.GetComponent<IUIApplication>(),
        Shell.Instance.GetComponent<IActionManager>())
    {
      myModel = model;
      myPresenter = presenter;

      // The signal is bound to the given lifetime, so its subscriptions end with it.
      RefreshRequested = new SimpleSignal(lifetime, "RefreshRequested");
    }

    public override TreeModel Model
    {
      get { return myModel; }
    }

    public override StructuredPresenter<TreeModelNode, IPresentableItem> Presenter
    {
      get { return myPresenter; }
    }

    public ISimpleSignal RefreshRequested { get; private set; }

    public override string ActionBarID
    {
      // The bar ID is read from the registered definition of BuildTimeTreeDescriptorActionGroup
      // instead of being written here as a string.
      get { return myActionManager.Defs.GetActionDef<BuildTimeTreeDescriptorActionGroup>().ActionId; }
    }
  }
}
