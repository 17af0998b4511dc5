/*
 * Describes the copy-local tree browser: which model it shows, how nodes are rendered, which
 * toolbar group it uses, and how quick search matches nodes. Three filter flags are exposed as
 * properties. Setting any of them fires RefreshRequested so that a subscriber can rebuild the
 * tree; the descriptor itself does not apply the flags. Rendering is delegated to a
 * CopyLocalFilesPresetner created once per descriptor.
 */
using System.Collections.Generic;
using System.Globalization;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.DataFlow;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.Platform.MsBuildHost.Models;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;


namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal.ViewModel
{
  public class CopyLocalFilesTreeDescriptor : TreeModelBrowserDescriptor
  {
    private readonly TreeModel myModel;

    public CopyLocalFilesTreeDescriptor(Lifetime lifetime, ISolution solution, TreeModel model) : base(solution,
      Shell.Instance.GetComponent<IUIApplication>(),
      Shell.Instance.GetComponent<IActionManager>())
    {
      // The signal is bound to the given lifetime, so subscriptions made through it end with that
      // lifetime.
      RefreshRequested = new SimpleSignal(lifetime, nameof(RefreshRequested));
      myModel = model;
      myPresenter = new CopyLocalFilesPresetner();
    }

    private bool myShowOnlyInconsistentItems;

    public bool ShowOnlyInconsistentItems
    {
      get => myShowOnlyInconsistentItems;
      // Fires RefreshRequested on every assignment, including one that leaves the value unchanged;
      // the other two flags behave the same way.
      set
      {
        myShowOnlyInconsistentItems = value;
        RefreshRequested.Fire();
      }
    }

    private bool myShowOnlyInvalidItems;

    public bool ShowOnlyInvalidItems
    {
      get => myShowOnlyInvalidItems;
      set
      {
        myShowOnlyInvalidItems = value;
        RefreshRequested.Fire();
      }
    }

    private bool myShowOnlyRedundant;

    public bool ShowOnlyRedundant
    {
      get => myShowOnlyRedundant;
      set
      {
        myShowOnlyRedundant = value;
        RefreshRequested.Fire();
      }
    }

    public override bool QuickSearchSupported => true;

    /// <summary>
    /// Returns true when the node's text contains the filter, ignoring case under the invariant
    /// culture, and null when it does not. Node types not listed here return false. For a
    /// configuration node, a match on either the configuration or the platform is enough: filter
    /// "any" accepts Platform "AnyCPU".
    /// </summary>
    public override bool? IsQuickSearchAccepted(TreeModelNode modelNode, string filter)
    {
      bool IsAccepted(string str) =>
        CultureInfo.InvariantCulture.CompareInfo.IndexOf(str, filter, CompareOptions.IgnoreCase) >= 0;

      if (modelNode.DataValue is IProject project)
      {
        if (!IsAccepted(project.Name))
          return null;
        return true;
      }

      if (modelNode.DataValue is CopyTasksInfoForConfig copyTask)
      {
        if (!IsAccepted(copyTask.Configuration) && !IsAccepted(copyTask.Platform))
          return null;

        return true;
      }

      // Lists of raw copy task results never match, whatever the filter.
      if (modelNode.DataValue is List<RdCopyTaskResult>)
        return null;

      if (modelNode.DataValue is CopyTaskResultViewModel copyResult)
      {
        if (!IsAccepted(copyResult.ToString()))
          return null;

        return true;
      }

      return false;
    }

    public ISimpleSignal RefreshRequested { get; }

    /// <summary>
    /// The toolbar uses the action group defined below, looked up through the action manager's
    /// definitions.
    /// </summary>
    public override string ActionBarID => myActionManager.Defs.GetActionDef<CopyLocalFilesTreeDescriptorActionGroup>()
      .ActionId;

    public override TreeModel Model => myModel;

    private readonly StructuredPresenter<TreeModelNode, IPresentableItem> myPresenter;

    public override StructuredPresenter<TreeModelNode, IPresentableItem> Presenter => myPresenter;
  }

  /// <summary>
  /// Action group for the tree's toolbar. Its constructor takes the recalculate action, the three
  /// filter toggles and the standard tree browser group, and keeps none of them.
  /// </summary>
  public class CopyLocalFilesTreeDescriptorActionGroup : IAction
  {
    public CopyLocalFilesTreeDescriptorActionGroup(RecalculateCopyLocalAction recalculateCopyLocalAction,
      ShowOnlyInconsistentItemsAction showOnlyInconsistentItemsAction,
      ShowOnlyInvalidItemsAction showOnlyInvalidItemsAction,
      ShowShowOnlyRedundantAction showShowOnlyRedundantAction,
      JetBrains.Application.UI.TreeBrowser.TreeModelBrowserStandardActionGroup treeModelBrowserStandardActionGroup)
    {
    }
  }
}
