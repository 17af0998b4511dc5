/*
 * Makes only the selected issue types visible: it replaces the hidden list with the type of every
 * occurrence in the results whose type is not selected. Unlike HideIssueTypeGroupAction, it
 * overwrites any earlier hidden list instead of adding to it.
 */
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.RunInspection;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.RunInspection
{
  /// <summary>
  /// Hides from the inspection results the issues of every type but those of the issues selected.
  /// </summary>
  [Action("InspectionResults.HideExceptIssueTypeGroup", typeof(Strings), nameof(Strings.HideAllExceptIssueTypeGroupActionText))]
  public class HideExceptIssueTypeGroupAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) =>
      context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) is InspectionResultDescriptorBase &&
      HideIssueTypeGroupAction.SelectedIssueTypes(context).Any();

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var descriptor = (InspectionResultDescriptorBase) context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR);
      var shown = HideIssueTypeGroupAction.SelectedIssueTypes(context);
      // One entry per occurrence, not per type. For example, occurrences of types A, B, B with A
      // selected give the list [B, B].
      descriptor.IssuesToHide = descriptor.Issues.OfType<IIssueOccurrence>().Select(occurrence => occurrence.Issue.IssueType)
        .Where(type => !shown.Contains(type)).ToList();
    }
  }
}
