/*
 * Serves as the base for errors-view actions that work on issues. Its helpers support two tree
 * implementations and choose between them by whether the context carries
 * SweaTreeDescriptor.NEW_TREE_DATA_CONSTANT. The old tree is read through ErrorsViewControl, and
 * the new tree through data constants supplied by the tree. SetIgnoreOnIssues gathers the selected
 * issues, groups their message/range keys by file, and then flips the Ignored flag on matching
 * stored issues under the HighlightingResultsMap lock. It notifies the map once per file and then
 * refreshes the view. Subclasses implement Update and Execute and call these helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.BindableLinq.Interfaces;
using JetBrains.Diagnostics;
using JetBrains.DocumentModel;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.Collections;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions
{
  public abstract class OnIssuesActionBase: INeedMainThreadToUpdateAction, IExecutableAction
  {
    public abstract bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate);
    public abstract void Execute(IDataContext context, DelegateExecute nextExecute);

    /// <summary>
    /// In the old tree the ignored filter is passed down to the tree iteration. In the new tree all
    /// selected issues are fetched and then filtered by their Ignored flag.
    /// </summary>
    protected static IEnumerable<IIssueInfo> FetchIssuesFromContext(IDataContext context, bool ignored)
    {
      return context.GetData(SweaTreeDescriptor.NEW_TREE_DATA_CONSTANT) == null
        ? FetchIssuesFromContextForOldTree(context, ignored)
        : FetchIssuesFromContextForNewTree(context).Where(info => info.Issue.Ignored == ignored);
    }

    protected static void ExecuteForAllIssues(IDataContext context, Action<IIssue> action)
    {
      if (context.GetData(SweaTreeDescriptor.NEW_TREE_DATA_CONSTANT) == null)
        ExecuteForAllIssuesForOldTree(context, action);
      else
        ExecuteForAllIssuesForNewTree(context, action);
    }

    /// <summary>
    /// Fetches issues whose Ignored state is the opposite of ignoreState, since only those need
    /// changing. For example, ignoreState true collects the non-ignored selected issues and marks
    /// them ignored.
    /// </summary>
    protected static void SetIgnoreOnIssues(IDataContext context, bool ignoreState)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return;
      var resultMap = solution.GetComponent<HighlightingResultsMap>();
      resultMap.RunOperationWithLock(() =>
      {
        // Keys are message plus range per file, and the HashSet collapses duplicates. Stored
        // issues are matched by these values rather than by identity.
        var sources = new Dictionary<SourceFilePtr, HashSet<Pair<string, TextRange?>>>();
        foreach (var info in FetchIssuesFromContext(context, !ignoreState))
        {
          var issue = info.Issue;
          if (!sources.ContainsKey(issue.File))
            sources[issue.File] = new HashSet<Pair<string, TextRange?>>();
          sources[issue.File].Add(new Pair<string, TextRange?>(issue.Message, issue.Range));
        }

        foreach (var source in sources)
        {
          var issueKeys = source.Value;
          // Every stage result of the file is scanned. Any stored issue with the same message and
          // range in any stage changes state.
          foreach (var stageHighlightingResult in resultMap[source.Key].StageResults)
          {
            var issues = stageHighlightingResult.Value.Issues;
            for (var i = 0; i < issues.Length; i++)
            {
              // Issues already in the target state are skipped.
              if (issues[i].Ignored == ignoreState)
                continue;
              if (issueKeys.IsEmpty() || issueKeys.Contains(new Pair<string, TextRange?>(issues[i].Message, issues[i].Range)))
                issues[i].Ignored = ignoreState;
            }
          }
          // A single notification per file is sent, after all its stages have been updated.
          resultMap.OnIgnoreChanged(source.Key);
        }
      });

      // The view refresh runs after the locked operation has finished, and only when an old-tree
      // control is in the context.
      var errorsViewControl = context.GetData(ErrorsViewControl.CONTROL_DATA_CONSTANT);
      errorsViewControl?.DoUpdate();
    }

    /// <summary>
    /// The old tree checks the fetched issues for ERROR severity. The new tree ignores severity and
    /// relies on counts from the context: IGNORED when ignored is true, CAN_IGNORE otherwise. A
    /// missing count gives false.
    /// </summary>
    protected static bool AnyErrorsInContext(IDataContext context, bool ignored)
    {
      if (context.GetData(SweaTreeDescriptor.NEW_TREE_DATA_CONSTANT) == null) 
        return FetchIssuesFromContext(context, ignored).Any(info => info.IssueSeverity == Severity.ERROR);

      if (ignored)
      {
        var ignoredCount = context.GetData(SweaTreeDescriptor.IGNORED);
        if (ignoredCount == null) return false;
        return ignoredCount.Value > 0d;
      }

      var canIgnoreCount = context.GetData(SweaTreeDescriptor.CAN_IGNORE);
      if (canIgnoreCount == null) return false;
      return canIgnoreCount.Value > 0;
    }

    /// <summary>
    /// Returns an empty list when the control or the solution is missing, or when ignored issues
    /// are requested but the control hides them. Otherwise it flattens the issues under every
    /// selected node and wraps each one in IssueInfo.
    /// </summary>
    private static IEnumerable<IIssueInfo> FetchIssuesFromContextForOldTree(IDataContext context, bool ignored)
    {
      var control = context.GetData(ErrorsViewControl.CONTROL_DATA_CONSTANT);
      if (control == null)
        return EmptyList<IIssueInfo>.InstanceList;

      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return EmptyList<IIssueInfo>.InstanceList;

      if (ignored && !control.ShowIgnoredIssues)
        return EmptyList<IIssueInfo>.Instance;

      return control.Selection.SelectMany(o => control.TreeStructure.IterateIssues(o, ignored)).Select(x => new IssueInfo(x));
    }

    /// <summary>
    /// A missing selection yields an empty list instead of null.
    /// </summary>
    private static IEnumerable<IIssueInfo> FetchIssuesFromContextForNewTree(IDataContext context) => context.GetData(SweaTreeDescriptor.SELECTED_ISSUES_DATA_CONSTANT) ?? EmptyList<IIssueInfo>.InstanceList;

    /// <summary>
    /// Iterates over every issue in the control's issue group, not only the selected ones, and then
    /// refreshes the control. The assertion fails when the context has no control.
    /// </summary>
    private static void ExecuteForAllIssuesForOldTree(IDataContext context, Action<IIssue> action)
    {
      var control = Assertion.NotNull(context.GetData(ErrorsViewControl.CONTROL_DATA_CONSTANT));
      foreach (var issuePointer in control.TreeStructure.IssueGroup.GetIssues(false))
        action(issuePointer);
      control.DoUpdate();
    }

    /// <summary>
    /// Applies the action to every issue in ALL_ISSUES_DATA_CONSTANT. Unlike the old-tree path, no
    /// view refresh is triggered here.
    /// </summary>
    private static void ExecuteForAllIssuesForNewTree(IDataContext context, Action<IIssue> action)
    {
      foreach (var info in context.GetData(SweaTreeDescriptor.ALL_ISSUES_DATA_CONSTANT))
      {
        var issue = info.Issue;
        action(issue);
      }
    }
  }
}
