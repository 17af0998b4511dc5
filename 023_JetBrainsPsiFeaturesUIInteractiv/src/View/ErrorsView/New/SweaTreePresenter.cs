/*
 * Presenter for the errors tree. SweaTreeItemsPresenter, built from the tree context, produces the
 * text for project items and issues. SetStyle then marks nodes that are to be reanalyzed or
 * ignored. SetStyle is also public as ISweaItemStyleUpdater, so callers can restyle nodes later
 * and optionally reset them to the default style.
 */
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Diagnostics;
using JetBrains.IDE.TreeBrowser;
using JetBrains.PsiFeatures.UIInteractive.Core.Tree.NewGroupingTree;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.Common;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.RunInspection;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New
{
  internal class SweaTreePresenter : InspectionResultPresenter, ISweaItemStyleUpdater
  {
    private readonly IIssueInfoCache myIssueInfoCache;

    private readonly SweaTreeItemsPresenter mySweaTreeItemsPresenter;

    public SweaTreePresenter(IErrorsTreeContext context, IIssueInfoCache issueInfoCache)
    {
      myIssueInfoCache = issueInfoCache;
      mySweaTreeItemsPresenter = new SweaTreeItemsPresenter(context);
    }

    /// <summary>
    /// Falls back to the base presentation only when the items presenter produced empty rich text.
    /// Styling is applied either way.
    /// </summary>
    protected override void PresentProjectItemEnvoy(ProjectModelElementEnvoy value, IPresentableItem item, TreeModelNode node, PresentationState state)
    {
      mySweaTreeItemsPresenter.PresentProjectFile(value, item);

      if (item.RichText.Length == 0)
        base.PresentProjectItemEnvoy(value, item, node, state);

      SetStyle(node as IRichTextLiveTreeNode);
    }

    protected override void PresentIssue(IIssueOccurrence occurrence, IPresentableItem item, TreeModelNode node, PresentationState state)
    {
      mySweaTreeItemsPresenter.PresentIssue(occurrence, item, myIssueInfoCache);
      SetStyle(node as IRichTextLiveTreeNode);
    }

    /// <summary>
    /// Non-Swea nodes, including a null from a failed cast, raise an assertion failure and are left
    /// as is. Reanalysis takes priority over ignoring, and ignoring applies only when Ignored is
    /// exactly 1.0, so 0.5 is not styled as ignored. Without canResetToDefault, nodes that are
    /// neither reanalyzed nor ignored keep their current style.
    /// </summary>
    public void SetStyle(IRichTextLiveTreeNode richNode, bool canResetToDefault = false)
    {
      var sweaNode = richNode as ISweaLiveTreeNode;
      if (sweaNode == null)
      {
        Assertion.Fail("wrong node {0}", richNode);
        return;
      }

      var viewModel = richNode.ViewModel;
      var needToIgnore = sweaNode.Ignored.Value == 1d;
      if (sweaNode.IsToBeReanalyzed.Value)
        mySweaTreeItemsPresenter.SetIsToBeReanalyzed(viewModel.RichText.Value);
      else if (needToIgnore)
        mySweaTreeItemsPresenter.SetIsIgnored(viewModel.RichText.Value);
      else if (canResetToDefault)
        viewModel.RichText.Value.SetStyle(TextStyle.Default);
    }
  }
}
