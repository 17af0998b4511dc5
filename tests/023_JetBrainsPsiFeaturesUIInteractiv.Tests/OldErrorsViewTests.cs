using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Tests
{
  public class OldErrorsViewTests
  {
    [Test]
    public void TheOlderErrorsViewShowsTheErrorsAndTheActionsIgnoreThem()
    {
      using var swea = new SweaSolution();
      swea.Settings.SetValue((SweaViewSettings s) => s.UseNewTree, false);
      var folder = new ProjectFolderImpl(null, null, FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory));
      var a = NextPrevActionsTests.AddFile(folder, "A.cs").ToSourceFile();
      var error = new StaticIssueType("CS0103", Severity.ERROR);
      var results = swea.Get<HighlightingResultsMap>();
      results.SetStageResults(a.Ptr(), "compile", new Issue(error, a.Ptr(), "a1", new TextRange(10, 12)), new Issue(error, a.Ptr(), "a2", new TextRange(30, 31)));

      // The analysis service navigates to a file in the errors view: its tool window shows, with this view.
      SolutionAnalysisService.GetInstance(swea.Solution).NavigateInErrorsView(a);
      var window = swea.Get<ToolWindowManager>().Classes.GetItem<ErrorsViewToolWindowDescriptor>().Instance;
      Assert.That(window.Visible.Value, Is.True);
      Assert.That(((ErrorsViewToolWindowContent) window.Content).ErrorsView, Is.SameAs(swea.Get<ErrorsView>()));

      var lifetime = Lifetime.Define(swea.Lifetime);
      var tree = swea.Get<ErrorsView>().CreateControl(lifetime.Lifetime);
      Assert.That(tree.Nodes.Cast<TreeNode>().Select(node => node.Text.Substring(0, 4)), Is.EqualTo(new[] {"A.cs"}));
      Assert.That(tree.Nodes[0].Nodes.Cast<TreeNode>().Select(node => node.Text), Is.EqualTo(new[] {"a1", "a2"}));

      // The actions find the tree in their data context and work on its selection.
      tree.SelectedNode = tree.Nodes[0].Nodes[1];
      var ignore = new IgnoreIssuesAction();
      Assert.That(ignore.Update(swea.Context, new ActionPresentation(), null), Is.True);
      ignore.Execute(swea.Context, null);
      Assert.That(tree.Nodes[0].Nodes.Cast<TreeNode>().Select(node => node.Text), Is.EqualTo(new[] {"a1"}));

      var showIgnored = new ShowIgnoredIssuesAction();
      swea.Settings.SetValue((HighlightingSettings s) => s.AnalysisEnabled, AnalysisScope.SOLUTION);
      Assert.That(showIgnored.Update(swea.Context, new CheckedActionPresentation()), Is.True);
      showIgnored.Execute(swea.Context);
      Assert.That(tree.Nodes[0].Nodes.Count, Is.EqualTo(2));

      // Stopping to ignore the file's ignored errors.
      tree.SelectedNode = tree.Nodes[0];
      var unignore = new UnignoreIssuesAction();
      Assert.That(unignore.Update(swea.Context, new ActionPresentation(), null), Is.True);
      unignore.Execute(swea.Context, null);
      Assert.That(results.Errors.GetIssueCount(false), Is.EqualTo(2));

      // Without the tree, nothing to ignore.
      lifetime.Terminate();
      Assert.That(ignore.Update(swea.Context, new ActionPresentation(), null), Is.False);

      // The errors view's action shows the older view while the settings choose it.
      swea.Get<ToolWindowManager>().Classes.GetItem<ErrorsViewToolWindowDescriptor>().Close();
      new ShowErrorsViewAction().Execute(swea.Context, null);
      Assert.That(swea.Get<ToolWindowManager>().Classes.GetItem<ErrorsViewToolWindowDescriptor>().Instance.Visible.Value, Is.True);
    }
  }
}
