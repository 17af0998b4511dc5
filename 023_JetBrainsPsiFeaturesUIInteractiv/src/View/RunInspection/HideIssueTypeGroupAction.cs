/*
 * Hides the selected issue types by appending them to the descriptor's hidden list, so types
 * hidden earlier stay hidden. SelectedIssueTypes is shared with HideExceptIssueTypeGroupAction. It
 * treats missing node data as an empty selection, skips nodes that are not issue occurrences, and
 * lists each type once.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.RunInspection;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.RunInspection
{
  /// <summary>
  /// Hides from the inspection results the issues of the types of the issues selected.
  /// </summary>
  [Action("InspectionResults.HideIssueTypeGroup", typeof(Strings), nameof(Strings.HideIssueTypeGroupActionText))]
  public class HideIssueTypeGroupAction : IExecutableAction
  {
    /// <summary>
    /// The action is enabled only in a browser of inspection results with at least one selected
    /// issue occurrence; Execute casts the descriptor without a check and relies on this.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) =>
      context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) is InspectionResultDescriptorBase && SelectedIssueTypes(context).Any();

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var descriptor = (InspectionResultDescriptorBase) context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR);
      // The concatenation is not made distinct, so a type that is already hidden is added again
      // when it is selected.
      descriptor.IssuesToHide = descriptor.IssuesToHide.Concat(SelectedIssueTypes(context)).ToList();
    }

    /// <summary>The types of the issues selected.</summary>
    internal static IList<IIssueType> SelectedIssueTypes(IDataContext context) =>
      (context.GetData(TreeModelBrowser.TREE_MODEL_NODES) ?? new List<Application.UI.TreeModels.TreeModelNode>())
      .Select(node => node.DataValue).OfType<IIssueOccurrence>().Select(occurrence => occurrence.Issue.IssueType).Distinct().ToList();
  }
}
