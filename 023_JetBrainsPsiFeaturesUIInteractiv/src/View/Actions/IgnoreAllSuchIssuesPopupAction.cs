/*
 * Marks as ignored every issue whose type matches a type among the selected issues, not just the
 * selected occurrences. Update chooses its rule by whether the context holds the new tree's data
 * constant. Execute first gathers the selected issue types into a set. It then visits all issues
 * through ExecuteForAllIssues and sets the ignored flag in the solution's HighlightingResultsMap
 * on each issue whose type is in that set.
 */
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.Common;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Issues;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.Resources;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.StdApplicationUI;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions
{
	[Action("ErrorsView.IgnoreAllSuchIssuesPopup", typeof(Strings), "IgnoreAllSuchErrorsActionText",
		Icon = typeof(SolutionAnalysisThemedIcons.IgnoreErrors),
		Id = 2548)]
	public class IgnoreAllSuchIssuesPopupAction : OnIssuesActionBase
	{
		public override bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
		{
			// Without the new tree, the action is enabled only when every fetched issue has ERROR
			// severity and a non-static type. The first issue that fails this test disables it at
			// once. For example, two errors plus one warning return false, and an empty selection
			// also returns false.
			if (context.GetData(SweaTreeDescriptor.NEW_TREE_DATA_CONSTANT) == null)
			{
				bool hasErrors = false;
				foreach (var issueInfo in FetchIssuesFromContext(context, false))
				{
					if (issueInfo.IssueSeverity == Severity.ERROR && !(issueInfo.Issue.IssueType is StaticIssueType))
						hasErrors = true;
					else
						return false;
				}

				return hasErrors;
			}

			return AnyErrorsInContext(context, false);
		}

		public override void Execute(IDataContext context, DelegateExecute nextExecute)
		{
			// The HashSet removes duplicates, so selecting five occurrences of one type yields a
			// single entry to match against.
			var ignoringIssueTypes = new HashSet<IIssueType>();
			foreach (var issueInfo in FetchIssuesFromContext(context, false))
			{
				ignoringIssueTypes.Add(issueInfo.Issue.IssueType);
			}
			// Both lookups are asserted before the loop, so a missing solution or results map
			// fails before any issue is changed.
			var solution = Assertion.NotNull(context.GetData(ProjectModelDataConstants.SOLUTION), "context.GetData(ProjectModelDataConstants.SOLUTION)");
			var resultsMap = Assertion.NotNull(solution.GetComponent<HighlightingResultsMap>(), "solution.GetComponent<HighlightingResultsMap>()");
			ExecuteForAllIssues(context, pointer =>
			{
				// Issues of any type outside the set are left untouched. Issues already ignored
				// are set to ignored again.
				if (ignoringIssueTypes.Contains(pointer.IssueType))
				{
					pointer.SetIgnored(resultsMap, true);
				}
			});
		}
	}
}
