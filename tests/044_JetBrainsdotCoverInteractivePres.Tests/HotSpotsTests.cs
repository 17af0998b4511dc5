/*
 * Tests the hot spots view in three areas: risk metrics per type computed from a snapshot of
 * made-up covered members, locating a hot spot in the coverage tree through its context menu
 * action, and the tag cloud layout that places hot spot tags inside a rectangle. The locate action
 * is created by type name and run against a data context built from the hot spots' and the
 * workspace's data rules. The tree's SelectCoverageNode is replaced so that the path it is given
 * can be checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.HotSpots.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.HotSpots.Views.TagCloudControl;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.dotCover.Workspace.Local;
using JetBrains.Threading;
using NUnit.Framework;

namespace JetBrains.dotCover.Interactive.Presentation.Tests
{
  [TestFixture]
  public class HotSpotsTests : SnapshotPresentationFixture
  {
    // The data context of the hot spots' view: its rules, then those of the workspace's view around it.
    private sealed class ViewContext : IDataContext
    {
      private readonly IEnumerable<IDataRule> myRules;

      public ViewContext(IEnumerable<IDataRule> rules) => myRules = rules.ToList();

      /// <summary>
      /// Returns the first non-null value among the rules for the key, so the hot spots' rules come
      /// before the workspace's.
      /// </summary>
      public T GetData<T>(DataConstant<T> key) where T : class =>
        myRules.Where(rule => rule.DataConstant == (object) key).Select(rule => rule.Evaluate(this) as T).FirstOrDefault(value => value != null);
    }

    [Test]
    public void RiskiestTypesComeFirstAndAHotSpotIsLocatedInTheCoverageTree()
    {
      {
        OpenForTest(
          new CoveredMember("Tests.dll", "My", "Parser", "Parse", new[] {false, false, false, true}),
          new CoveredMember("Tests.dll", "My", "Parser", "Tokenize", new[] {true, true}),
          new CoveredMember("Tests.dll", "My", "Calculator", "Add", new[] {true, true, true}));
        var hotSpots = Presentation.GetComponent<IHotSpotsFeaturePresenter>();
        // There is one hot spot per type: Parser and Calculator.
        RunUntil(() => hotSpots.HotSpots.Count == 2);

        // Parse: 4² × (3/4)³ + 4 = 11, Tokenize: 2; Add: 3.
        Assert.That(hotSpots.HotSpots.Select(h => (h.TypeName, h.RiskMetric)), Is.EqualTo(new[] {("Parser", 13), ("Calculator", 3)}));
        // Parser's 13 is Parse's 11 plus Tokenize's 2; the normal and critical bounds equal the
        // lowest and highest type metrics, 3 and 13.
        Assert.That((hotSpots.NormalRiskMetric, hotSpots.CriticalRiskMetric), Is.EqualTo((3, 13)));
        // Parse, at 11, outranks Tokenize, at 2.
        Assert.That(hotSpots.HotSpotDetailsGetter(hotSpots.HotSpots[0].TypeNodeId).RiskiestMethodName, Is.EqualTo("Parse"));

        // The clicked hot spot, located from its context menu: the coverage tree shows its type, the way to it expanded.
        IReadOnlyList<CoverageNodeId> selected = null;
        var tree = Presentation.GetComponent<ICoverageTreeFeaturePresenter>();
        // Captures the path instead of moving a view's selection.
        tree.SelectCoverageNode = path => selected = path;
        // Index 0 is Parser, the riskiest hot spot; the action reads the last clicked one.
        hotSpots.LastClickedHotSpotIndex = 0;
        var workspace = Presentation.GetComponent<IWorkspacePresenter>();
        var context = new ViewContext(hotSpots.GetDataRules().Concat(workspace.GetDataRules())
          .AddRule("Shell", DataContextComponentsEx.ComponentContainer, ctx => myShell));
        var action = (IExecutableAction) Activator.CreateInstance(typeof(IHotSpotsFeaturePresenter).Assembly.GetType(
          "JetBrains.dotCover.Interactive.Presentation.HotSpots.Actions.LocateHotSpotInCoverageTreeAction"));
        Assert.That(action.Update(context, null, null), Is.True);
        action.Execute(context, null);

        var names = selected.Select(id => ((SymbolCellData) FindNode(tree, id).CellsData["Symbol"]).Text);
        // The path runs from the type up through its namespace to its assembly.
        Assert.That(names, Is.EqualTo(new[] {"Parser", "My", "Tests.dll"}));
        // Locating also switches the workspace to the coverage tree view.
        Assert.That(workspace.ViewMode.Value, Is.EqualTo(CoverageTreeViewMode.Value));
      }
    }

    /// <summary>
    /// Single throws if no node, or more than one, has the id.
    /// </summary>
    private static CoverageTreeModelNodeData FindNode(ICoverageTreeFeaturePresenter tree, CoverageNodeId id) =>
      tree.TreeModel.RootsUnsorted.SelectMany(root => root.GetSelfAndDescendants()).Select(node => (CoverageTreeModelNodeData) node.DataValue)
        .Single(data => data.Id.Equals(id));

    [Test]
    public void TagCloudPlacesTagsApartWithinItsBoundsAndDropsThoseThatNoLongerFit()
    {
      var layout = new CloudTagsLayoutManager(new Rect(0, 0, 200, 100));
      var moved = new List<int>();
      var removedFrom = -1;
      layout.ItemPositionChanged.Advise(JetBrains.Lifetimes.Lifetime.Eternal, args => moved.Add(args.ItemIndex));
      // Recorded so that the bounds change at the end can be checked.
      layout.ItemsRemoved.Advise(JetBrains.Lifetimes.Lifetime.Eternal, args => removedFrom = args.StartItemIndex);

      var size = new Size(60, 20);
      var placed = new List<Rect>();
      for (var i = 0; i < 6; i++)
      {
        // Each of the six 60 by 20 tags finds a place, returned as its top-left corner.
        Assert.That(layout.GetItemPosition(size, i, out var position), Is.True);
        placed.Add(new Rect(position, size));
      }
      // Contains checks the whole rectangle; the first tag is centred, at (200 − 60) / 2 = 70 and
      // (100 − 20) / 2 = 40.
      Assert.That(placed, Has.All.Matches<Rect>(rect => new Rect(0, 0, 200, 100).Contains(rect)));
      Assert.That(placed.SelectMany((rect, i) => placed.Skip(i + 1).Where(other => other.IntersectsWith(rect))), Is.Empty);
      // The first tag takes the middle.
      Assert.That(placed[0].TopLeft, Is.EqualTo(new Point(70, 40)));
      // A tag wider than the 200-wide bounds gets no place.
      Assert.That(layout.GetItemPosition(new Size(300, 10), 6, out _), Is.False);

      // Smaller bounds: the tags are placed again; those from the first that does not fit on are removed.
      layout.BoundingRect = new Rect(0, 0, 130, 45);
      // Six tags no longer fit in 130 by 45, so removal starts at some index from 1 to 5, and tag
      // 0 is moved to the new layout.
      Assert.That(removedFrom, Is.GreaterThan(0).And.LessThan(6));
      Assert.That(moved, Does.Contain(0));
    }
  }
}
