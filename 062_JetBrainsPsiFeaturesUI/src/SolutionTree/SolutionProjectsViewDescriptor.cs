/*
 * Descriptor for a solution-and-projects browser that supplies a given tree model and a presenter.
 * The presenter shows the solution with the solution folder icon and each project with the icon
 * from the project model presentation service. Quick search matches a node when its element's name
 * contains the search text, ignoring case. A zone marker makes this assembly's components require
 * the project model zone.
 */
namespace JetBrains.Psi.Features.UI.SolutionTree
{
  using JetBrains.Application.UI.Actions.ActionManager;
  using JetBrains.Annotations;
  using JetBrains.Application.BuildScript.Application.Zones;
  using JetBrains.Application.Interop.NativeHook;
  using JetBrains.CommonControls;
  using JetBrains.IDE.TreeBrowser;
  using JetBrains.ProjectModel;
  using JetBrains.ProjectModel.Resources;
  using JetBrains.MelbeTra.Resources.Shell;
  using JetBrains.Application.UI.TreeModels;
  using JetBrains.Application.UI.Components;
  using JetBrains.Application.UI.Tooltips;
  using JetBrains.UI.TreeView;

  public sealed class SolutionProjectsViewDescriptor : DevExpressTreeView.TreeModelBrowserDescriptor
  {
    [NotNull] private readonly TreeModel myModel;
    [NotNull] private readonly StructuredPresenter<TreeModelNode, IPresentableItem> myPresenter;

    public SolutionProjectsViewDescriptor([NotNull] ISolution solution, [NotNull] IUIApplication environment, [NotNull] TreeModel model, [NotNull] ITooltipManager tooltipManager, [NotNull] IWindowsHookManager hookManager, [NotNull] IActionManager actionManager)
      : base(solution, environment, tooltipManager, hookManager, actionManager)
    {
      myModel = model;

      myPresenter = new StructuredPresenter<TreeModelNode, IPresentableItem>();
      // Each registration picks the PresentBrowseResultRootValueModel overload that matches its
      // type argument.
      myPresenter.Present<IProject>(PresentBrowseResultRootValueModel);
      myPresenter.Present<ISolution>(PresentBrowseResultRootValueModel);
    }

    public override bool QuickSearchSupported
    {
      get { return true; }
    }

    public override bool QuickSearchMatches(TreeModelNode modelNode, string quickSearchText)
    {
      var node = modelNode as SolutionProjectsModel.ProjectNode;
      // Nodes that are not ProjectNode never match.
      if (node == null) return false;

      var value = node.Element.Name;
      return value.IndexOf(quickSearchText, System.StringComparison.OrdinalIgnoreCase) >= 0;
    }

    private static void PresentBrowseResultRootValueModel([NotNull] ISolution value, [NotNull] IPresentableItem item, TreeModelNode element, PresentationState state)
    {
      item.RichText = value.Name;
      item.Images.Add(ProjectModelThemedIcons.SolutionFolder.Id);
    }

    private static void PresentBrowseResultRootValueModel([NotNull] IProject value, [NotNull] IPresentableItem item, TreeModelNode element, PresentationState state)
    {
      // The presentation service is looked up from the shell each time a project is presented.
      var projectIconProvider = Shell.Instance.GetComponent<ProjectModelElementPresentationService>();
      item.RichText = value.Name;
      item.Images.Add(projectIconProvider.GetIcon(value));
    }

    public override TreeModel Model
    {
      get { return myModel; }
    }

    public override StructuredPresenter<TreeModelNode, IPresentableItem> Presenter
    {
      get { return myPresenter; }
    }
  }

  /// <summary>
  /// Declares that this namespace's components require IProjectModelZone.
  /// </summary>
  [ZoneMarker]
  public class ZoneMarker : IRequire<IProjectModelZone>
  {
  }
}
