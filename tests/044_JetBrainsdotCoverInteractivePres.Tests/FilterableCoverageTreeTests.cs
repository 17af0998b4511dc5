/*
 * Exercises the coverage tree's filtering features on snapshots that SnapshotPresentationFixture
 * builds from made-up covered members. The tests look nodes up by their symbol text and create the
 * tree's actions by type name. They run those actions against a data context built from the
 * presenters' data rules, then wait with RunUntil for the tree to change. They cover manual
 * exclusions that are saved with the snapshot and later reset, exclude filters made from nodes and
 * written to the global filter settings, and results filters from the settings that hide nodes and
 * change the filter settings action's text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Core.FilterManagement.Model.Interface;
using JetBrains.dotCover.Interactive.Core.Filtering.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.FilterableCoverageTree.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.dotCover.Workspace.Local;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.dotCover.Interactive.Presentation.Tests
{
  [TestFixture]
  public class FilterableCoverageTreeTests : SnapshotPresentationFixture
  {
    // The data context of the coverage tree's view: the rules of the tree's features, then the workspace view's, and the
    // shell's components.
    private sealed class ViewContext : IDataContext
    {
      private readonly IEnumerable<IDataRule> myRules;

      public ViewContext(IEnumerable<IDataRule> rules) => myRules = rules.ToList();

      /// <summary>
      /// Returns the value of the first rule for this key, compared by reference, that evaluates to
      /// a non-null T, so earlier rules win: the filterable tree's over the coverage tree's, and
      /// those over the workspace's.
      /// </summary>
      public T GetData<T>(DataConstant<T> key) where T : class =>
        myRules.Where(rule => rule.DataConstant == (object) key).Select(rule => rule.Evaluate(this) as T).FirstOrDefault(value => value != null);
    }

    private IDataContext TreeContext() => new ViewContext(Presentation.GetComponent<IFilterableCoverageTreeFeaturePresenter>().GetDataRules()
      .Concat(Presentation.GetComponent<ICoverageTreeFeaturePresenter>().GetDataRules())
      .Concat(Presentation.GetComponent<IWorkspacePresenter>().GetDataRules())
      .AddRule("Shell", DataContextComponentsEx.ComponentContainer, ctx => myShell));

    /// <summary>
    /// Needs the type's full name below the presentation namespace and a public parameterless
    /// constructor; a wrong name makes GetType return null and CreateInstance throw.
    /// </summary>
    private static TAction Action<TAction>(string name) =>
      (TAction) Activator.CreateInstance(typeof(ICoverageTreeFeaturePresenter).Assembly.GetType("JetBrains.dotCover.Interactive.Presentation." + name));

    /// <summary>
    /// Flattens every root and its descendants into a map from symbol text to node id; ToDictionary
    /// throws on a repeated text, so the members in a test need distinct names at every level, such
    /// as "Tests.dll", "My", "Calculator" and "Add".
    /// </summary>
    private Dictionary<string, CoverageNodeId> Nodes() =>
      Presentation.GetComponent<ICoverageTreeFeaturePresenter>().TreeModel.RootsUnsorted.SelectMany(root => root.GetSelfAndDescendants())
        .Select(node => (CoverageTreeModelNodeData) node.DataValue)
        .ToDictionary(data => ((SymbolCellData) data.CellsData["Symbol"]).Text, data => data.Id);

    /// <summary>
    /// Every member sits in "Tests.dll" under namespace "My" with two statement entries, one true
    /// and one false.
    /// </summary>
    private static CoveredMember Member(string type, string member, string document = "", bool auto = false) =>
      new CoveredMember("Tests.dll", "My", type, member, new[] {true, false}, document, auto);

    [Test]
    public void ExcludedNodesAreHiddenKeptWithTheSnapshotAndShownAgain()
    {
      OpenForTest(Member("Calculator", "Add"), Member("Calculator", "Sub"), Member("Parser", "Parse"));
      var tree = Presentation.GetComponent<ICoverageTreeFeaturePresenter>();
      // The exclude action works on the active nodes, here the Parser type node.
      tree.ActiveNodeIds = new[] {Nodes()["Parser"]};

      var exclude = Action<IExecutableAction>("FilterableCoverageTree.Actions.ExcludeNodesAction");
      Assert.That(exclude.Update(TreeContext(), null, null), Is.True);
      exclude.Execute(TreeContext(), null);
      // RunUntil keeps the fixture running until the tree no longer holds the node.
      RunUntil(() => !Nodes().ContainsKey("Parser"));
      Assert.That(Presentation.GetComponent<IFilterableCoverageTreeFeaturePresenter>().HasManuallyExcludedNodes, Is.True);

      // Saved with the snapshot, the exclusion holds when the snapshot opens again.
      myDialogs.SaveAs = Path.Combine(myFolder, "Kept.dcvr");
      Presentation.GetComponent<ISaveFeaturePresenter>().SaveSnapshot();
      myDialogs.Open = myDialogs.SaveAs;
      myOpenRoutine.OpenSnapshot();
      RunUntilSnapshotShown();
      Assert.That(Nodes().Keys, Does.Contain("Calculator").And.Not.Contain("Parser"));

      // All but one kept, then every node shown again.
      var filterable = Presentation.GetComponent<IFilterableCoverageTreeFeaturePresenter>();
      Presentation.GetComponent<ICoverageTreeFeaturePresenter>().ActiveNodeIds = new[] {Nodes()["Add"]};
      // With Add active, this excludes the other nodes; the wait checks that Sub, its sibling,
      // disappears.
      var keep = Action<IExecutableAction>("FilterableCoverageTree.Actions.ExcludeAllNodesExceptSelectedAction");
      keep.Execute(TreeContext(), null);
      RunUntil(() => !Nodes().ContainsKey("Sub"));
      filterable.ResetManuallyExcludedNodes();
      // Resetting brings back both Parser, excluded before the save, and Sub, excluded after it.
      RunUntil(() => Nodes().ContainsKey("Parser") && Nodes().ContainsKey("Sub"));
      Assert.That(filterable.HasManuallyExcludedNodes, Is.False);
    }

    [Test]
    public void FiltersMadeOfNodesExcludeTheirTypesByFullNameOrTheirMembers()
    {
      OpenForTest(Member("Calculator", "Add"), Member("Parser", "Parse"));
      var adder = TreeContext().GetData(FilterableCoverageTreeDataConstants.FiltersAdder);
      var nodes = Nodes();
      // A namespace node yields no filter, so the adder refuses it.
      Assert.That(adder.CanAddFiltersByCoverageNodes(new[] {nodes["My"]}), Is.False);
      // A type node gives an exclude filter for its full class name with any function, and a
      // member node gives one for its type and member; both take the assembly as the module mask.
      Assert.That(adder.AddExcludeFiltersByCoverageNodes(new[] {nodes["Calculator"], nodes["Parse"]}), Is.True);

      // The adder writes to the global scope of the shell's filter settings manager.
      myShell.GetComponent<IFilterSettingsManager>().TryGetCoverageFiltersForScope(FilterScope.Global, out var filters);
      Assert.That(filters.ExcludeFilters.Select(f => (f.ModuleMask, f.ClassMask, f.FunctionMask)),
        Is.EquivalentTo(new[] {("Tests.dll", "My.Calculator", "*"), ("Tests.dll", "My.Parser", "Parse")}));
    }

    [Test]
    public void ResultsFiltersOfTheSettingsHideFilesAndAutoPropertiesAndMarkTheFilterSettingsAction()
    {
      // One member lives in a designer file, one is an auto property and one is ordinary; only the
      // last should survive the results filters.
      OpenForTest(Member("Form", "InitializeComponent", @"C:\src\Form.Designer.cs"), Member("Form", "get_Title", @"C:\src\Form.cs", true),
        Member("Form", "Show", @"C:\src\Form.cs"));
      var settings = myShell.GetComponent<ISettingsStore>().BindToContextTransient(ContextRange.ApplicationWide);
      var filterSettings = Action<IExecutableAction>("SnapshotCore.Actions.WorkspaceView.WorkspaceViewFilteringSettingsAction");
      var presentation = new ActionPresentation();
      filterSettings.Update(TreeContext(), presentation, null);
      // No results filter is active yet, so the action leaves the text unset.
      Assert.That(presentation.Text, Is.Null);

      settings.SetIndexedValues((FilteringSettings s) => s.FileMasksToExclude, new[] {Pair.Of("*.Designer.cs", true)});
      settings.SetValue((FilteringSettings s) => s.HideAutoProperties, false);
      // Writing false first makes this write a change to true, whatever the default is.
      settings.SetValue((FilteringSettings s) => s.HideAutoProperties, true);
      RunUntil(() => !Nodes().ContainsKey("InitializeComponent") && !Nodes().ContainsKey("get_Title"));
      Assert.That(Nodes().Keys, Does.Contain("Show"));

      filterSettings.Update(TreeContext(), presentation, null);
      Assert.That(presentation.Text, Is.EqualTo("The coverage tree is adjusted by filters. Click to see filter settings"));
    }
  }
}
