/*
 * Describes the project-change reason tree for the tree browser: it exposes the model passed in, a
 * refresh signal, the toolbar action group, and a presenter. The presenter is a plain
 * StructuredPresenter with two handlers registered in the constructor, one for project nodes and
 * one for change info nodes. Root nodes are rendered as project names and child nodes as change
 * descriptions.
 */
using JetBrains.Application.I18n;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.DataFlow;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders.Reasons;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.ProjectTracking.ViewModel
{
  public class ProjectsChangingTrackerDescriptor : TreeModelBrowserDescriptor
  {
    private readonly TreeModel myModel;

    public ProjectsChangingTrackerDescriptor(Lifetime lifetime, ISolution solution, TreeModel model) : base(
      solution, Shell.Instance.GetComponent<IUIApplication>(),
      Shell.Instance.GetComponent<IActionManager>())
    {
      myModel = model;
      // The signal name is prefixed with the class name, and the signal is bound to the given
      // lifetime.
      RefreshRequested = new SimpleSignal(lifetime,
        "ProjectsChangingTrackerDescriptor::" + nameof(RefreshRequested));

      myPresenter = new StructuredPresenter<TreeModelNode, IPresentableItem>();
      myPresenter.Present<IProject>(Present);
      myPresenter.Present<ProjectChangingInfo>(Present);
    }

    public ISimpleSignal RefreshRequested { get; }

    public override TreeModel Model => myModel;

    private readonly StructuredPresenter<TreeModelNode, IPresentableItem> myPresenter;

    public override StructuredPresenter<TreeModelNode, IPresentableItem> Presenter => myPresenter;

    public override string ActionBarID => myActionManager.Defs
      .GetActionDef<ProjectsChangingTrackerTreeDescriptorActionGroup>().ActionId;

    private void Present(IProject value, IPresentableItem item, TreeModelNode structureelement,
      PresentationState state)
    {
      item.RichText = value.Name.NON_LOCALIZABLE();
    }

    private void Present(ProjectChangingInfo value, IPresentableItem item, TreeModelNode structureelement,
      PresentationState state)
    {
      // A change info with type T and comment C is shown as "T. C".
      item.RichText = $"{value.ChangingType}. {value.ProjectInfo.Comment}".NON_LOCALIZABLE();
    }
  }
}
