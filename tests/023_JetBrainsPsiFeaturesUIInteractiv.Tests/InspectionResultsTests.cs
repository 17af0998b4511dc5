/*
 * Builds a solution with one file, fills inspection results with issue occurrences, and drives the
 * inspection window's actions through the solution's data context. It checks hiding and filtering
 * by issue type, loading a saved issues report, and when inspection help is offered. Each test
 * makes its own SweaSolution and disposes it with `using`, which ends its lifetime and every data
 * rule registered on it. The data rules decide which results and which selected tree nodes the
 * actions see, so they must be registered before Update or Execute is called.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Application.Progress;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Application.UI.TreeModels;
using JetBrains.MelbeTra.Daemon.Impl.ProjectModelWrapper;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.IssuesSerializer;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Feature.Services.InspectThis;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.IssuesReport;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.RunInspection;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.RunInspection;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Tests
{
  public class InspectionResultsTests
  {
    /// <summary>
    /// The two issue types differ in id and severity, so the tests can tell their groups apart by
    /// type.
    /// </summary>
    private static readonly StaticIssueType ourUndefined = new StaticIssueType("CS0103", Severity.ERROR);
    private static readonly StaticIssueType ourUnused = new StaticIssueType("CS0168", Severity.WARNING);

    /// <summary>
    /// Puts a new file under a folder rooted at the test directory and adds it to the solution's
    /// misc-files project, so the file converts to a source file for the issues' pointers.
    /// </summary>
    private static IProjectFile AddFile(SweaSolution swea, string name)
    {
      var folder = new ProjectFolderImpl(null, null, FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory));
      var file = NextPrevActionsTests.AddFile(folder, name);
      swea.Solution.MiscFilesProject.Add(file);
      return file;
    }

    /// <summary>
    /// Each issue covers one character, so offset 10 gives the range 10 to 11; the envoy ties the
    /// occurrence to its project file.
    /// </summary>
    private static IssueOccurrence Occurrence(IProjectFile file, IIssueType type, string message, int offset) =>
      IssueOccurrence.Create(new Issue(type, file.ToSourceFile().Ptr(), message, new TextRange(offset, offset + 1)), new ProjectModelElementEnvoy(file));

    [Test]
    public void HidingIssueTypesOfTheResultsAndFilteringThem()
    {
      using var swea = new SweaSolution();
      var a = AddFile(swea, "A.cs");
      // Results for the whole solution with no type limit (null), so the filtering actions are
      // available, unlike `limited` below.
      var results = new InspectionResultDescriptor(swea.Solution, new IProjectModelElement[] {swea.Solution}, null);
      var refreshed = 0;
      // Counts the calls, so the refresh action's effect can be checked.
      results.RefreshAction = () => refreshed++;
      var undefined = Occurrence(a, ourUndefined, "a1", 10);
      results.Issues.Add(undefined);
      results.Issues.Add(Occurrence(a, ourUnused, "a2", 20));
      results.Issues.Add(Occurrence(a, ourUndefined, "a3", 30));
      // All three issues sit under the single root node of A.cs.
      Assert.That(results.Model.Roots.Cast<TreeModelNode>().Single().Children.Count, Is.EqualTo(3), "the issues under their file");

      // The actions find the results through the tree-model descriptor rule, and the selection
      // rule picks the node of a1, so the group actions act on its type.
      swea.DataContexts.RegisterDataRule(swea.Lifetime, "Browser", TreeModelBrowser.TREE_MODEL_DESCRIPTOR, _ => results);
      swea.DataContexts.RegisterDataRule(swea.Lifetime, "Selection", TreeModelBrowser.TREE_MODEL_NODES,
        _ => new List<TreeModelNode> {results.Model.Roots.Cast<TreeModelNode>().Single().Children.First(node => node.DataValue == undefined)});
      // Both actions are available for unlimited results with a selected node.
      Assert.That(new FilterIssuesAction().Update(swea.Context, new ActionPresentation(), null), Is.True);
      Assert.That(new JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.IssuesReport.SaveIssuesReportAction().Update(swea.Context, new ActionPresentation(), null), Is.True);

      // Hides the selected node's type: both of its issues (a1 and a3) go, and only a2 is left.
      new HideIssueTypeGroupAction().Execute(swea.Context, null);
      Assert.That(results.FilteredIssues.Select(issue => issue.Issue.Message), Is.EqualTo(new[] {"a2"}));

      // Clearing the hidden types first makes the next result rest only on the hide-except action,
      // which keeps the selected type, so a1 and a3 stay and the tree has two children.
      results.IssuesToHide = new IIssueType[0];
      new HideExceptIssueTypeGroupAction().Execute(swea.Context, null);
      Assert.That(results.FilteredIssues.Select(issue => issue.Issue.Message), Is.EqualTo(new[] {"a1", "a3"}));
      Assert.That(results.Model.Roots.Cast<TreeModelNode>().Single().Children.Count, Is.EqualTo(2));

      // Runs the RefreshAction set above exactly once.
      new RefreshInspectionResultsAction().Execute(swea.Context, null);
      Assert.That(refreshed, Is.EqualTo(1));

      // Results limited to types can't be filtered.
      var limited = new InspectionResultDescriptor(swea.Solution, new IProjectModelElement[] {swea.Solution},
        new JetBrains.MelbeTra.Daemon.SolutionAnalysis.RunInspection.IssueTypeGroup(new[] {ourUnused}));
      // Registered after the first descriptor rule; the assertion below expects the context to
      // resolve this one.
      swea.DataContexts.RegisterDataRule(swea.Lifetime, "Limited", TreeModelBrowser.TREE_MODEL_DESCRIPTOR, _ => limited);
      Assert.That(new FilterIssuesAction().Update(swea.Context, new ActionPresentation(), null), Is.False);
    }

    [Test]
    public void ASavedIssuesReportIsShownInTheInspectionWindowAndFollowsEdits()
    {
      using var swea = new SweaSolution();
      var a = AddFile(swea, "A.cs");
      // The report is written to the work directory and then read back through the presenter.
      var path = Path.Combine(TestContext.CurrentContext.WorkDirectory, "report.xml");
      using (var stream = File.Create(path))
        swea.Get<IssuesReportWriter>().WriteReport(NullProgressIndicator.Create(), stream, new IProjectModelElement[] {swea.Solution},
          new List<IIssueOccurrence> {Occurrence(a, ourUndefined, "a1", 10), Occurrence(a, ourUnused, "a2", 20)});

      // Showing the report puts an IssuesReportDescriptor in the inspection window; Single()
      // requires it to be the only content.
      swea.Get<IssuesReportPresenter>().ShowIssueReport(FileSystemPath.Parse(path));
      var report = (IssuesReportDescriptor) swea.Get<InspectionWindowRegistrar>().Contents.Single();
      Assert.That(report.FilteredIssues.Select(issue => issue.Issue.Message), Is.EqualTo(new[] {"a1", "a2"}));

      // An edit before an issue moves it.
      swea.Get<UpdatableTextRangesSources>().OnFileEdited(a.ToSourceFile().Ptr(), range => new TextRange(range.StartOffset + 5, range.EndOffset + 5));
      Assert.That(report.FilteredIssues.Select(issue => issue.Issue.Range?.StartOffset), Is.EqualTo(new int?[] {15, 25}));

      // Ending the report's lifetime removes it from the window's contents.
      report.LifetimeDefinition.Terminate();
      Assert.That(swea.Get<InspectionWindowRegistrar>().Contents, Is.Empty);
    }
    /// <summary>
    /// Gives a help page only for the id "CS0103"; for any other id the url is null and the result
    /// is false.
    /// </summary>
    private sealed class Wiki : JetBrains.MelbeTra.Feature.Services.Explanatory.ICodeInspectionWikiDataProvider
    {
      public bool TryGetValue(string severityId, out string url)
      {
        url = severityId == "CS0103" ? "https://help.example/CS0103" : null;
        return url != null;
      }
    }

    [Test]
    public void TheInspectionsHelpIsOfferedForOneIssueWhoseTypeHasAPage()
    {
      // SweaSolution registers the provider in its container as a host part, where the help action
      // can find it.
      using var swea = new SweaSolution(new Wiki());
      var a = AddFile(swea, "A.cs");
      var selection = new List<TreeModelNode>();
      swea.DataContexts.RegisterDataRule(swea.Lifetime, "Selection", TreeModelBrowser.TREE_MODEL_NODES, _ => selection);
      var help = new JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Explanatory.ShowInspectionHelpAction();
      var presentation = new ActionPresentation();

      // A node with no parent, carrying the occurrence as its data value; the unused type has no
      // page, so Update returns false and hides the action.
      selection.Add(new TreeModelNode(null, Occurrence(a, ourUnused, "a1", 10)));
      Assert.That(help.Update(swea.Context, presentation, null), Is.False);
      Assert.That(presentation.Visible, Is.False);
      // Replacing the node with an issue whose type has a page makes the action available.
      selection[0] = new TreeModelNode(null, Occurrence(a, ourUndefined, "a2", 20));
      Assert.That(help.Update(swea.Context, presentation, null), Is.True);
      // Two selected issues turn the action off, even when both of their types have a page.
      selection.Add(new TreeModelNode(null, Occurrence(a, ourUndefined, "a3", 30)));
      Assert.That(help.Update(swea.Context, presentation, null), Is.False, "one issue at a time");
    }
  }
}
