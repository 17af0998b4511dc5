/*
 * Builds the errors view's tree model as its component does, over a SweaSolution test host, and
 * checks what it shows and what its actions do. Tests fill HighlightingResultsMap with a stage's
 * issues per file and read the tree's file and issue nodes back. ErrorsTree.Select registers the
 * data rules the panel would give for a selection, so the ignore, unignore, show-ignored and dump
 * actions can be run against swea.Context. The tree follows results, settings and context live, so
 * nodes are read again after every change.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.BindableLinq.Interfaces;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.ErrorsView;
using JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Feature.Services.Tree.GroupingManagement;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.Actions;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.Common;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Tests
{
  public class ErrorsViewTests
  {
    /// <summary>
    /// Two error types and one warning type, shared by all tests; only errors appear until the
    /// warnings mode shows warnings.
    /// </summary>
    private static readonly StaticIssueType ourUndefined = new StaticIssueType("CS0103", Severity.ERROR);
    private static readonly StaticIssueType ourMismatch = new StaticIssueType("CS0029", Severity.ERROR);
    private static readonly StaticIssueType ourUnused = new StaticIssueType("CS0168", Severity.WARNING);

    /// <summary>The errors view's tree as its component makes it (its panel, a WPF view, is not made here).</summary>
    private sealed class ErrorsTree
    {
      public ErrorsTree(SweaSolution swea)
      {
        // The same results map the tests fill, so what they set reaches this tree.
        var results = swea.Get<HighlightingResultsMap>();
        // A live property bound to the solution's lifetime, so setting SweaWarningsMode later
        // changes the tree.
        var warningsMode = swea.Settings.BindToContextLive(swea.Lifetime, ContextRange.ApplicationWide)
          .GetValueProperty(swea.Lifetime, (HighlightingSettings key) => key.SweaWarningsMode);
        var locks = swea.Get<IShellLocks>();
        // The context holds ShowIgnoredIssues, which tests set directly or through the
        // show-ignored action.
        Context = new MutableErrorsTreePresenterContext(swea.Lifetime, results, warningsMode, locks);
        Cache = new IssueInfoCache();
        // The descriptor gets the same results, locks, context and cache, so the tree and the
        // selection data built from the cache agree.
        Descriptor = new SweaTreeDescriptor(swea.Lifetime, swea.Solution, results, null, locks, null,
          swea.Get<NodeChildrenUpdaterFactoryForRichTextLiveModelHolder>(), new GroupingManager(swea.Container), null, Context, Cache);
      }

      public MutableErrorsTreePresenterContext Context { get; }
      public IssueInfoCache Cache { get; }
      public SweaTreeDescriptor Descriptor { get; }

      /// <summary>
      /// Read from the model's roots on each call, so it reflects the tree as rebuilt after the
      /// latest change.
      /// </summary>
      public IList<SweaRichTextLiveTreeNode> Files => Descriptor.Model.Roots.Cast<SweaRichTextLiveTreeNode>().ToList();

      /// <summary>
      /// The texts of a file node's issue children; with only errors shown, Issues(0) for A.cs
      /// gives a1 and a2.
      /// </summary>
      public IList<string> Issues(int file) => Files[file].Children.Cast<SweaRichTextLiveTreeNode>().Select(node => node.ViewModel.RichText.Value.Text).ToList();

      /// <summary>The data that the panel gives its actions when the nodes are selected.</summary>
      public void Select(SweaSolution swea, params SweaRichTextLiveTreeNode[] nodes)
      {
        // Each call defines a new child of the solution's lifetime for its rules.
        var selection = Lifetime.Define(swea.Lifetime);
        swea.DataContexts.RegisterDataRule(selection.Lifetime, "Tree", SweaTreeDescriptor.NEW_TREE_DATA_CONSTANT, _ => new object());
        // A selected node counts together with its descendants, so selecting a file node selects
        // all its issues; occurrences are mapped to their info through the cache.
        swea.DataContexts.RegisterDataRule(selection.Lifetime, "Selected issues", SweaTreeDescriptor.SELECTED_ISSUES_DATA_CONSTANT,
          _ => nodes.SelectMany(node => node.GetSelfAndDescendants()).Select(node => node.DataValue).OfType<IIssueOccurrence>()
            .Select(Cache.GetInfo).ToList());
        swea.DataContexts.RegisterDataRule(selection.Lifetime, "All issues", SweaTreeDescriptor.ALL_ISSUES_DATA_CONSTANT, _ => Cache.GetAll());
        // The sum of each selected node's CanIgnore; with no nodes the sum is 0.
        swea.DataContexts.RegisterDataRule(selection.Lifetime, "Can ignore", SweaTreeDescriptor.CAN_IGNORE,
          _ => (IBindable<int>) new BindableProperty<int>(nodes.Sum(node => node.CanIgnore.Value)));
        swea.DataContexts.RegisterDataRule(selection.Lifetime, "Ignored", SweaTreeDescriptor.IGNORED,
          _ => (IBindable<double>) new BindableProperty<double>(nodes.Sum(node => node.Ignored.Value)));
      }
    }

    /// <summary>
    /// Writes a real file into the test directory, adds it to the folder and the misc files
    /// project, and returns the file pointer that results are keyed by.
    /// </summary>
    private static SourceFilePtr AddFile(SweaSolution swea, ProjectFolderImpl folder, string name)
    {
      var file = new ProjectFileImpl(folder, folder.Location.Combine(name));
      System.IO.File.WriteAllText(file.Location.FullPath, "class C {}");
      folder.Add(file);
      swea.Solution.MiscFilesProject.Add(file);
      return file.ToSourceFile().Ptr();
    }

    private static ProjectFolderImpl Folder() => new ProjectFolderImpl(null, null, FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory));

    [Test]
    public void TheTreeShowsTheFilesWithTheirIssuesFromTheResults()
    {
      using var swea = new SweaSolution();
      var folder = Folder();
      var a = AddFile(swea, folder, "A.cs");
      var b = AddFile(swea, folder, "B.cs");
      var results = swea.Get<HighlightingResultsMap>();
      // B's only error is ignored, so B is hidden until ignored issues are shown.
      results.SetStageResults(b, "compile", new Issue(ourUndefined, b, "b1", new TextRange(5, 6)) {Ignored = true});
      // Given out of offset order, 30, 20, 10, so the assertions below show the tree sorts them.
      results.SetStageResults(a, "compile", new Issue(ourMismatch, a, "a2", new TextRange(30, 31)),
        new Issue(ourUnused, a, "a-warning", new TextRange(20, 21)), new Issue(ourUndefined, a, "a1", new TextRange(10, 12)));
      var tree = new ErrorsTree(swea);

      // The errors alone, the ignored passed over: a file's node holds its errors in the order of their offsets.
      Assert.That(tree.Files.Select(node => node.ViewModel.RichText.Value.Text), Has.Exactly(1).StartsWith("A.cs"));
      Assert.That(tree.Issues(0), Is.EqualTo(new[] {"a1", "a2"}));
      // a1 and a2 can be ignored; the warning is not shown in this mode.
      Assert.That(tree.Files[0].CanIgnore.Value, Is.EqualTo(2));

      // Showing the ignored issues brings the file whose errors are all ignored, styled as ignored.
      tree.Context.ShowIgnoredIssues = true;
      // Substring keeps the file name; the node text goes on after it.
      Assert.That(tree.Files.Select(node => node.ViewModel.RichText.Value.Text.Substring(0, 4)), Is.EqualTo(new[] {"A.cs", "B.cs"}));
      Assert.That(tree.Files[1].Ignored.Value, Is.EqualTo(1));
      Assert.That(tree.Files[1].ViewModel.RichText.Value.PartStyles, Has.All.SameAs(SweaPresenterResources.IGNORED_STYLE));

      // The warnings come in with the warnings mode that shows them; a file waiting for the analysis is marked.
      swea.Settings.SetValue((HighlightingSettings s) => s.SweaWarningsMode, SweaWarningsMode.Aware);
      // With warnings shown, a-warning at offset 20 falls between a1 at 10 and a2 at 30.
      Assert.That(tree.Issues(0), Is.EqualTo(new[] {"a1", "a-warning", "a2"}));
      results.MarkToBeReanalyzed(a);
      Assert.That(tree.Files[0].IsToBeReanalyzed.Value, Is.True);
      Assert.That(tree.Files[0].ViewModel.RichText.Value.PartStyles, Has.All.SameAs(SweaPresenterResources.TO_BE_REANALYZED_STYLE));

      // New results of a file make the tree again.
      results.SetStageResults(a, "compile", new Issue(ourMismatch, a, "a3", new TextRange(1, 2)));
      Assert.That(tree.Issues(0), Is.EqualTo(new[] {"a3"}));
      Assert.That(tree.Files[0].IsToBeReanalyzed.Value, Is.False);
    }

    [Test]
    public void IgnoringTheSelectedIssuesAndAllSuchOnesAndStoppingIt()
    {
      using var swea = new SweaSolution();
      var folder = Folder();
      var a = AddFile(swea, folder, "A.cs");
      var b = AddFile(swea, folder, "B.cs");
      var results = swea.Get<HighlightingResultsMap>();
      results.SetStageResults(a, "compile", new Issue(ourUndefined, a, "a1", new TextRange(10, 12)), new Issue(ourMismatch, a, "a2", new TextRange(30, 31)));
      results.SetStageResults(b, "compile", new Issue(ourUndefined, b, "b1", new TextRange(5, 6)));
      var tree = new ErrorsTree(swea);
      var ignore = new IgnoreIssuesAction();
      var unignore = new UnignoreIssuesAction();

      // Nothing selected: nothing to ignore.
      tree.Select(swea);
      Assert.That(ignore.Update(swea.Context, new ActionPresentation(), null), Is.False);

      // Children[1] of A.cs is a2, which comes after a1 at offset 10.
      tree.Select(swea, (SweaRichTextLiveTreeNode) tree.Files[0].Children[1]);
      Assert.That(ignore.Update(swea.Context, new ActionPresentation(), null), Is.True);
      Assert.That(unignore.Update(swea.Context, new ActionPresentation(), null), Is.False);
      ignore.Execute(swea.Context, null);
      Assert.That(tree.Issues(0), Is.EqualTo(new[] {"a1"}), "the tree is made again without the ignored error");
      // GetIssues(true) includes ignored issues; of them only a2 is ignored so far.
      Assert.That(results.Errors.GetIssues(true).Where(issue => issue.Ignored).Select(issue => issue.Message), Is.EqualTo(new[] {"a2"}));

      // All issues of the selected one's type, in every file.
      new IgnoreAllSuchIssuesPopupAction().Execute(DataFor(swea, tree, (SweaRichTextLiveTreeNode) tree.Files[0].Children[0]), null);
      // a1 and b1 by type and a2 before leave no unignored error.
      Assert.That(results.Errors.GetIssueCount(false), Is.EqualTo(0));

      // Shown again, the ignored ones of a file stop being ignored.
      tree.Context.ShowIgnoredIssues = true;
      // With ignored issues shown, selecting A.cs's node covers a1 and a2.
      tree.Select(swea, tree.Files[0]);
      Assert.That(unignore.Update(swea.Context, new ActionPresentation(), null), Is.True);
      unignore.Execute(swea.Context, null);
      // b1 stays ignored, so the unignored issues are only A.cs's two.
      Assert.That(results.Errors.GetIssues(false).Select(issue => issue.Message), Is.EquivalentTo(new[] {"a1", "a2"}));
    }

    /// <summary>
    /// Registers the selection's rules and returns the context that now serves them.
    /// </summary>
    private static IDataContext DataFor(SweaSolution swea, ErrorsTree tree, params SweaRichTextLiveTreeNode[] nodes)
    {
      tree.Select(swea, nodes);
      return swea.Context;
    }

    [Test]
    public void ShowingIgnoredIssuesIsAvailableWithTheAnalysisOnAndTogglesTheTree()
    {
      using var swea = new SweaSolution();
      var tree = new ErrorsTree(swea);
      // The tree constant and the presenter context are put into the data context so the action
      // can reach the tree's context.
      swea.DataContexts.RegisterDataRule(swea.Lifetime, "Tree", SweaTreeDescriptor.NEW_TREE_DATA_CONSTANT, _ => new object());
      swea.DataContexts.RegisterDataRule(swea.Lifetime, "Context", SweaTreeDescriptor.MUTABLE_ERRORS_TREE_PRESENTER_CONTEXT, _ => tree.Context);
      var action = new ShowIgnoredIssuesAction();
      var presentation = new CheckedActionPresentation();

      // The analysis is off until the setting below turns it on.
      Assert.That(action.Update(swea.Context, presentation), Is.False, "the analysis is off");
      swea.Settings.SetValue((HighlightingSettings s) => s.AnalysisEnabled, AnalysisScope.SOLUTION);
      Assert.That(action.Update(swea.Context, presentation), Is.True);
      Assert.That(presentation.Checked, Is.False);
      // Executing toggles ShowIgnoredIssues; the next Update reads it back into Checked.
      action.Execute(swea.Context);
      Assert.That(tree.Context.ShowIgnoredIssues, Is.True);
      action.Update(swea.Context, presentation);
      Assert.That(presentation.Checked, Is.True);
    }
    [Test]
    public void TheInternalDumpOfTheTreeListsItsNodesUnderTheirParents()
    {
      using var swea = new SweaSolution();
      var a = AddFile(swea, Folder(), "A.cs");
      swea.Get<HighlightingResultsMap>().SetStageResults(a, "compile", new Issue(ourUndefined, a, "a1", new TextRange(10, 12)));
      var tree = new ErrorsTree(swea);
      // The descriptor is registered under the tree browser's key, from which the dump action's
      // Update reads it.
      swea.DataContexts.RegisterDataRule(swea.Lifetime, "Browser", JetBrains.Application.UI.TreeBrowser.TreeModelBrowser.TREE_MODEL_DESCRIPTOR,
        _ => tree.Descriptor);
      Assert.That(new View.ErrorsView.New.Internal.DumpTreeAction().Update(swea.Context, new ActionPresentation(), null), Is.True);

      var dump = new System.IO.MemoryStream();
      // Disposing the writer flushes it before the bytes are read; ToArray still works on the
      // closed MemoryStream.
      using (var writer = new System.IO.StreamWriter(dump))
        View.ErrorsView.New.Internal.DumpTreeAction.DumpModel(writer, (JetBrains.Application.UI.TreeModels.New.LiveTreeModel) tree.Descriptor.Model);
      // Split on both line endings, so the result is the same whatever ending the writer uses.
      var lines = System.Text.Encoding.UTF8.GetString(dump.ToArray()).Split(new[] {"\r\n", "\n"}, System.StringSplitOptions.None);
      // The layout: a "Children" header, the file's line, then its issue indented by one space.
      Assert.That(lines[0], Is.EqualTo("Children"));
      Assert.That(lines[1], Does.StartWith("A.cs"));
      Assert.That(lines[2], Is.EqualTo(" a1"));
      Assert.That(lines, Has.None.StartsWith("Achtung"));
    }
  }
}
