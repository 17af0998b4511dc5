/*
 * Tests the coverage tree presenter over a snapshot that OpenForTest builds from covered members:
 * assembly, namespace, type, member and one flag per point, true when covered. Describe writes
 * each node as "name percent%" with its children in brackets, so a single string can be compared
 * against the whole tree. The tests cover how namespaces nest by their dotted parts and the
 * namespace grouping toggle, run through a data context made from the workspace presenter's rules.
 * They also cover quick search's matching and highlighting, and how the search is redone after
 * regrouping. RunUntil waits for changes that settle asynchronously.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.TreeModels;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Local;
using JetBrains.Threading;
using NUnit.Framework;

namespace JetBrains.dotCover.Interactive.Presentation.Tests
{
  [TestFixture]
  public class CoverageTreeTests : SnapshotPresentationFixture
  {
    // The data context of the workspace's view: the rules of its presenter.
    private sealed class RulesContext : IDataContext
    {
      private readonly IEnumerable<IDataRule> myRules;

      /// <summary>
      /// The rules are copied once, so GetData does not enumerate the caller's sequence again.
      /// </summary>
      public RulesContext(IEnumerable<IDataRule> rules) => myRules = rules.ToList();

      /// <summary>
      /// Returns the first non-null value of type T from the rules whose constant is this very key,
      /// or null if there is none.
      /// </summary>
      public T GetData<T>(DataConstant<T> key) where T : class =>
        myRules.Where(rule => rule.DataConstant == (object) key).Select(rule => rule.Evaluate(this) as T).FirstOrDefault(value => value != null);
    }

    private static string Describe(TreeModelNode node)
    {
      // The casts throw unless the node holds coverage data with a "Symbol" cell.
      var cell = (SymbolCellData) ((CoverageTreeModelNodeData) node.DataValue).CellsData["Symbol"];
      var children = node.Children.Select(Describe).ToList();
      // A leaf reads "Add 75%", and its parent reads "Calculator 75% [Add 75%]".
      return $"{cell.Text} {cell.CoveragePercent}%" + (children.Count == 0 ? "" : " [" + string.Join(", ", children) + "]");
    }

    /// <summary>
    /// Roots are joined with "; " in their unsorted order.
    /// </summary>
    private static string DescribeTree(ICoverageTreeFeaturePresenter tree) => string.Join("; ", tree.TreeModel.RootsUnsorted.Select(Describe));

    [Test]
    public void CoverageTreeGroupsNamespacesByTheirPartsUntilFlattened()
    {
      OpenForTest(
        new CoveredMember("Tests.dll", "My.Tests", "CalculatorTests", "Add", new[] {true, true}),
        new CoveredMember("Tests.dll", "My.Tests", "CalculatorTests", "Sub", new[] {false, false}),
        new CoveredMember("Tests.dll", "My.Core", "Calculator", "Add", new[] {true, false, true, true}),
        new CoveredMember("Tests.dll", "", "Program", "Main", new[] {true}));

      var tree = Presentation.GetComponent<ICoverageTreeFeaturePresenter>();
      // Percentages are truncated. My.Tests is 2 of 4 points (50%), My.Core is 3 of 4 (75%), My is
      // 5 of 8, which is 62.5 and shown as 62, and Tests.dll is 6 of 9, which is 66.7 and shown as
      // 66. A member in the empty namespace sits right under the assembly.
      Assert.That(DescribeTree(tree), Is.EqualTo(
        "Tests.dll 66% [My 62% [Core 75% [Calculator 75% [Add 75%]], Tests 50% [CalculatorTests 50% [Add 100%, Sub 0%]]], Program 100% [Main 100%]]"));

      // The workspace view's toggle, run in the view's data context.
      var context = new RulesContext(Presentation.GetComponent<IWorkspacePresenter>().GetDataRules());
      // The action is made by reflection from its type name.
      var action = (ICheckableAction) Activator.CreateInstance(typeof(ICoverageTreeFeaturePresenter).Assembly.GetType(
        "JetBrains.dotCover.Interactive.Presentation.NamespaceGrouping.Actions.EnableNamespaceGroupingAction"));
      var presentation = new CheckedActionPresentation();
      // true means the action is available, and it starts unchecked.
      Assert.That(action.Update(context, presentation), Is.True);
      Assert.That(presentation.Checked, Is.False);
      // Execute flips grouping, and the next Update reads the new state.
      action.Execute(context);
      action.Update(context, presentation);
      Assert.That(presentation.Checked, Is.True);

      // The tree follows once the change has settled.
      RunUntil(() => DescribeTree(tree).Contains("My.Core"));
      // Namespaces now appear under their full names, and the "My" node is gone.
      Assert.That(DescribeTree(tree), Is.EqualTo(
        "Tests.dll 66% [My.Core 75% [Calculator 75% [Add 75%]], My.Tests 50% [CalculatorTests 50% [Add 100%, Sub 0%]], Program 100% [Main 100%]]"));
    }

    [Test]
    public void QuickSearchMatchesNamesByTheirCharactersInOrderAndHighlightsThem()
    {
      OpenForTest(
        new CoveredMember("Tests.dll", "My", "Calculator", "Add", new[] {true}),
        new CoveredMember("Tests.dll", "My", "Parser", "Parse", new[] {false}));
      var tree = Presentation.GetComponent<ICoverageTreeFeaturePresenter>();
      // Nodes are keyed by their text, and ToDictionary would throw on a repeated name, which this
      // data does not have.
      var nodes = tree.TreeModel.RootsUnsorted.SelectMany(root => root.GetSelfAndDescendants()).ToDictionary(node =>
        ((SymbolCellData) ((CoverageTreeModelNodeData) node.DataValue).CellsData["Symbol"]).Text);

      // "clt" matches Calculator case-insensitively, in order: C at 0, l at 2, t at 7. No other
      // name has these characters in this order.
      var prepared = tree.PrepareQuickSearch("clt");
      RunUntil(() => prepared.IsCompleted);
      Assert.That(prepared.Result, Is.True);
      Assert.That(nodes.Keys.Where(name => tree.NodeMatchesQuickSearch(nodes[name])), Is.EquivalentTo(new[] {"Calculator"}));
      // My has a matching descendant and Parser has none.
      Assert.That(tree.NodeHasQuickSearchMatchingChildren(nodes["My"]), Is.True);
      Assert.That(tree.NodeHasQuickSearchMatchingChildren(nodes["Parser"]), Is.False);
      // Characters apart are ranges of their own; a truncated text's ellipsis is not highlighted.
      Assert.That(tree.GetQuickSearchHighlightings(nodes["Calculator"], "Calculator").Select(r => (r.StartOffset, r.Length)),
        Is.EqualTo(new[] {(0, 1), (2, 1), (7, 1)}));
      // "Cal…" has no t, so only the first two ranges are left and the ellipsis gets none.
      Assert.That(tree.GetQuickSearchHighlightings(nodes["Calculator"], "Cal…").Select(r => (r.StartOffset, r.Length)),
        Is.EqualTo(new[] {(0, 1), (2, 1)}));

      // An empty search matches everything.
      Assert.That(tree.PrepareQuickSearch("").Result, Is.True);
      // After the empty search, even Parser matches.
      Assert.That(tree.NodeMatchesQuickSearch(nodes["Parser"]), Is.True);
    }

    [Test]
    public void QuickSearchIsDoneAgainWhenTheTreeIsRegrouped()
    {
      OpenForTest(
        new CoveredMember("Tests.dll", "My.Core", "Calculator", "Add", new[] {true}),
        new CoveredMember("Tests.dll", "My.Core", "Parser", "Parse", new[] {false}));
      var tree = Presentation.GetComponent<ICoverageTreeFeaturePresenter>();
      // This search is prepared for the nodes as they were before regrouping.
      var prepared = tree.PrepareQuickSearch("clt");
      RunUntil(() => prepared.IsCompleted);

      // The namespaces' nodes are new once the tree is regrouped.
      var context = new RulesContext(Presentation.GetComponent<IWorkspacePresenter>().GetDataRules());
      ((ICheckableAction) Activator.CreateInstance(typeof(ICoverageTreeFeaturePresenter).Assembly.GetType(
        "JetBrains.dotCover.Interactive.Presentation.NamespaceGrouping.Actions.EnableNamespaceGroupingAction"))).Execute(context);
      // The wait lasts until the regrouped tree shows "My.Core".
      RunUntil(() => DescribeTree(tree).Contains("My.Core"));
      // These nodes come from the regrouped tree, and "My.Core" exists only there.
      var nodes = tree.TreeModel.RootsUnsorted.SelectMany(root => root.GetSelfAndDescendants()).ToDictionary(node =>
        ((SymbolCellData) ((CoverageTreeModelNodeData) node.DataValue).CellsData["Symbol"]).Text);
      // The search is done again, for the new nodes.
      RunUntil(() => tree.NodeHasQuickSearchMatchingChildren(nodes["My.Core"]));
    }
  }
}
