/*
 * Lets the user choose which issue types the inspection results tree hides. Update shows the
 * action only for inspection result trees, and enables it unless those results already show
 * specific issue types only. Execute copies the descriptor's current hidden set into a
 * FilterIssuesForm and shows the form without blocking. When the form closes with OK, Execute
 * writes the user's choice back to the descriptor.
 */
using JetBrains.Application.DataContext;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Ide.TreeBrowser;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.RunInspection;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Resources;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.RunInspection;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Issues;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Components;
using JetBrains.Util;
using System.Windows.Forms;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.RunInspection
{
  [Action("InspectionResults.FilterIssues", typeof(Strings), "FilterIssuesActionText", Icon = typeof(SolutionAnalysisThemedIcons.FilterIssues), Id = 1052)]
  public class FilterIssuesAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var descriptor = context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) as InspectionResultDescriptorBase;
      presentation.Visible = descriptor != null;
      // Returning false leaves the action visible but disabled for results limited to specific
      // issue types.
      return descriptor != null && !descriptor.IsShowingSpecificIssueTypesOnly;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var descriptor = context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR) as InspectionResultDescriptorBase;
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      var treeModelView = context.GetData(TreeModelBrowserX.TREE_MODEL_VIEW);
      // True only when the solution's stored analysis setting equals AnalysisScope.SOLUTION.
      var analysisEnabled = context.GetComponent<ISettingsStore>().GetValue(solution.ToDataContext(),
        HighlightingSettingsAccessor.AnalysisEnabled, null) == AnalysisScope.SOLUTION;
      var form = new FilterIssuesForm(solution, context.GetComponent<HighlightingSettingsManager>(), context.GetComponent<IssueTypesManager>(), analysisEnabled, context.GetComponent<IUIApplication>())
      { DefaultIssueTypesToHide = RunInspectionSettings.GetInstance(solution).DefaultIssueTypesToHide };
      // Unchecks the issue types that the current results already hide, and checks the others.
      form.SetDisabledItems(descriptor.IssuesToHide);
      form.Closed += (_, args) => 
      {
        if (form.DialogResult == DialogResult.OK)
        {
          descriptor.IssuesToHide = form.GetDisabledItems();
        }
      };
      // Show returns at once, so the hidden set changes later, in the Closed handler. Cancelling
      // leaves the descriptor as it was.
      form.Show(treeModelView);
    }
  }
}
