/*
 * Tests the tree browser's UI pieces one at a time: the data rules that derive a single selected
 * node, the filter and model that build a solution's projects tree, and the tree control's node
 * walk and node reuse during a transaction. It also covers the node painter, the tree list
 * helpers, popup anchoring and events, the browser panel with its descriptor, and the
 * look-and-feel setup. Small local implementations of the action manager, UI application and hook
 * manager interfaces are passed wherever a component's constructor takes one. Project and
 * ProjectsView build solutions in memory, and each test builds its own objects, so no test depends
 * on another having run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.LookAndFeel;
using DevExpress.Utils.WXPaint;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Ide.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.UI.AbstractTreeBuilder;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.Common;
using JetBrains.ProjectModel.Update;
using JetBrains.Psi.Features.UI.DevExpressTreeView;
using JetBrains.Psi.Features.UI.SolutionTree;
using JetBrains.TreeModels;
using JetBrains.UI.TreeView;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.Psi.Features.UI.Tests
{
  [TestFixture]
  public class PsiFeaturesUITests
  {
    /// <summary>
    /// Minimal action manager: its only working member is a DataContexts instance, which tests use
    /// to register data rules and to read data back; Defs is null.
    /// </summary>
    private sealed class ActionManager : IActionManager
    {
      public DataContexts DataContexts { get; } = new DataContexts();

      public JetBrains.Application.UI.ActionsRevised.Loader.IActionDefs Defs => null;
    }

    // The shell's container creates the part's components, internal ones too.
    private static object CreateComponent(string typeName, params object[] args) =>
      Activator.CreateInstance(typeof(ProjectFilter).Assembly.GetType(typeName, true), System.Reflection.BindingFlags.Instance |
        System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, args, null);

    /// <summary>
    /// The rules are registered by constructing TreeModelBrowserRules with the lifetime and this
    /// action manager. The test keeps no reference to it and sees its effect only through data
    /// contexts.
    /// </summary>
    [Test]
    public void TreeBrowserRulesGiveTheOneSelectedNodeAndNothingForOtherSelections()
    {
      var definition = Lifetime.Define();
      var actionManager = new ActionManager();
      CreateComponent("JetBrains.Psi.Features.UI.DevExpressTreeView.TreeModelBrowserRules", definition.Lifetime, actionManager);

      // A browser panel gives its selected nodes; the rules derive the single node from them.
      IList<TreeModelViewNode> viewNodes = null;
      IList<TreeModelNode> modelNodes = null;
      // Each rule reads the local variable inside its closure at every query, so reassigning
      // viewNodes or modelNodes changes what the context returns without registering anything
      // again.
      actionManager.DataContexts.RegisterDataRule(definition.Lifetime, "panel", TreeModelBrowserX.TREE_MODEL_VIEW_NODES, _ => viewNodes);
      actionManager.DataContexts.RegisterDataRule(definition.Lifetime, "panel", TreeModelBrowser.TREE_MODEL_NODES, _ => modelNodes);
      // The Empty context holds no data of its own; every value it gives comes from the registered
      // rules.
      var context = actionManager.DataContexts.Empty;

      var node = new TreeModelNode("Project");
      var viewNode = new TreeModelViewNode(node);
      viewNodes = new[] { viewNode };
      modelNodes = new[] { node };
      // With exactly one node in each list, the single-node keys give that same node instance.
      Assert.That(context.GetData(TreeModelBrowserX.TREE_MODEL_VIEW_NODE), Is.SameAs(viewNode));
      Assert.That(context.GetData(TreeModelBrowser.TREE_MODEL_NODE), Is.SameAs(node));

      // Two view nodes, or zero model nodes, make both single-node keys give null, so only a
      // one-element list yields a node.
      viewNodes = new[] { viewNode, new TreeModelViewNode(node) };
      modelNodes = new TreeModelNode[0];
      Assert.That(context.GetData(TreeModelBrowserX.TREE_MODEL_VIEW_NODE), Is.Null);
      Assert.That(context.GetData(TreeModelBrowser.TREE_MODEL_NODE), Is.Null);

      // A null list also gives null rather than throwing.
      viewNodes = null;
      Assert.That(context.GetData(TreeModelBrowserX.TREE_MODEL_VIEW_NODE), Is.Null);

      // The rules last as long as the component's lifetime.
      viewNodes = new[] { viewNode };
      // Terminating the lifetime removes the rules, so even a one-element list no longer yields a
      // node.
      definition.Terminate();
      Assert.That(context.GetData(TreeModelBrowserX.TREE_MODEL_VIEW_NODE), Is.Null);
    }

    /// <summary>
    /// Builds a project in memory with a fresh Guid each call. A null projectFile gives a project
    /// known only by the name "Folder"; otherwise its project file location is the parsed path.
    /// </summary>
    private static IProject Project(IProjectProperties properties, string projectFile)
    {
      var descriptor = projectFile == null
        ? ProjectDescriptor.CreateByProjectName(Guid.NewGuid(), properties, null, "Folder")
        : ProjectDescriptor.CreateByProjectFile(Guid.NewGuid(), properties, null, new ProjectFileDescriptor(FileSystemPath.Parse(projectFile), null));
      return new ProjectImpl(descriptor, null);
    }

    [Test]
    public void SolutionProjectsTreeTakesProjectsWithFilesButNoSharedProjectsNorSolutionFolders()
    {
      // Unknown project properties with one random project type guid serve as an ordinary project.
      var regular = new UnknownProjectProperties(new[] { Guid.NewGuid() }, null, null);
      Assert.That(ProjectFilter.IsAcceptable(Project(regular, "/src/App/App.csproj")), Is.True);
      // A shared project is rejected even with its extension in capitals, and the next test
      // rejects the lower-case ".shproj", so the check does not depend on case.
      Assert.That(ProjectFilter.IsAcceptable(Project(regular, "/src/Shared/Shared.SHPROJ")), Is.False);
      // A solution folder has no project file and is rejected; null is rejected too, without
      // throwing.
      Assert.That(ProjectFilter.IsAcceptable(Project(new SolutionFolderProjectProperties(new[] { Guid.NewGuid() }), null)), Is.False);
      Assert.That(ProjectFilter.IsAcceptable(null), Is.False);
    }

    [Test]
    public void ProjectsTreeOfASolutionHasTheSolutionAtItsRootAndItsProjectsUnderIt()
    {
      var regular = new UnknownProjectProperties(new[] { Guid.NewGuid() }, null, null);
      // The four projects cover each case of the filter: two accepted projects, one shared project
      // and one solution folder.
      var solution = new SolutionElement(FileSystemPath.Parse("/src/App.sln"), null, null, null, null);
      solution.Projects.Add(Project(regular, "/src/App/App.csproj"));
      solution.Projects.Add(Project(regular, "/src/Shared/Shared.shproj"));
      solution.Projects.Add(Project(new SolutionFolderProjectProperties(new[] { Guid.NewGuid() }), null));
      solution.Projects.Add(Project(regular, "/src/Tests/Tests.csproj"));

      new JetBrains.Application.Threading.ShellLocks(); // the shell's locks, which the tree reads the solution under
      var model = new SolutionProjectsModel(solution);
      // Single() asserts that there is exactly one root, which wraps the solution element itself.
      var root = (SolutionProjectsModel.ProjectNode) model.RootsUnsorted.Single();
      Assert.That(root.Element, Is.SameAs(solution));
      var projects = root.ChildrenUnsorted.Cast<SolutionProjectsModel.ProjectNode>().ToList();
      // Only the two accepted projects appear, in the order they were added, as direct children of
      // the root.
      Assert.That(projects.Select(node => ((IProject) node.Element).ProjectFileLocation.FullPath),
        Is.EqualTo(new[] { "/src/App/App.csproj", "/src/Tests/Tests.csproj" }));
      // Project nodes are leaves, so the tree stops at projects and does not list their files.
      Assert.That(projects.All(node => node.Parent == root && node.ChildrenUnsorted.Count() == 0), Is.True);
      // A second read of ChildrenUnsorted returns the same collection instance, so the children
      // are kept rather than built anew on each read.
      Assert.That(root.ChildrenUnsorted, Is.SameAs(root.ChildrenUnsorted));
    }

    // A tree control of two top-level nodes, the first with two children: a (a1, a2), b.
    private static IAbstractTreeNode[] Tree(DevExpressTreeControl control)
    {
      // Children are appended in call order, which fixes the depth-first order a, a1, a2, b that
      // the iterator tests rely on.
      var a = control.Root.AddChild();
      var a1 = a.AddChild();
      var a2 = a.AddChild();
      var b = control.Root.AddChild();
      return new[] { a, a1, a2, b };
    }

    [Test]
    public void TreeControlNodesAreWalkedDepthFirstForwardAndBackward()
    {
      var control = new DevExpressTreeControl();
      var nodes = Tree(control);
      Assert.That(nodes[0].Parent, Is.SameAs(control.Root));
      Assert.That(nodes[1].Parent, Is.SameAs(nodes[0]));

      // The default iterator starts at the hidden Root and visits each node before its children:
      // Root, a, a1, a2, b.
      Assert.That(new TreeControlNodeIterator(control).ToList(), Is.EqualTo(new[] { control.Root, nodes[0], nodes[1], nodes[2], nodes[3] }));

      // Backwards from the last node, the hidden root (never valid) left out.
      var backwards = new TreeControlNodeIterator(control, node => node.IsValid).GetEnumerator(nodes[3], true, false);
      var visited = new List<IAbstractTreeNode>();
      while (backwards.MoveNext())
        visited.Add(backwards.Current);
      // Walking back from b gives a2, a1, a and then Root, which the filter removes.
      Assert.That(visited, Is.EqualTo(new[] { nodes[2], nodes[1], nodes[0] }));
    }

    [Test]
    public void TreeControlReusesNodesRemovedDuringATransferAndDropsTheRestAtItsEnd()
    {
      var control = new DevExpressTreeControl();
      var nodes = Tree(control);
      // Inside a transaction, removed nodes leave their parents but are kept for reuse until
      // EndTransaction.
      control.BeginTransaction();
      ((IAbstractTreeNode) control.Root).RemoveChild(nodes[3]);
      nodes[0].RemoveChild(nodes[2]);
      // Removed nodes wait in the pool, out of their parents' children.
      Assert.That(control.Root.Children, Is.EqualTo(new[] { nodes[0] }));
      Assert.That(nodes[0].Children, Is.EqualTo(new[] { nodes[1] }));
      // A pooled node reports IsValid false until it is reused.
      Assert.That(nodes[3].IsValid, Is.False);

      // A child added where one was removed is the removed node, blank again.
      ((DevExpressTreeNode) nodes[2]).RichText = "a2";
      // Adding a child under a, where a2 was removed, returns a2 itself instead of a new node.
      Assert.That(nodes[0].AddChild(), Is.SameAs(nodes[2]));
      Assert.That(nodes[2].PresentableItem.RichText.Text, Is.Empty);
      Assert.That(nodes[2].IsValid, Is.True);

      // Ending the transaction drops the unused pooled node b. Only a stays at the top level, with
      // a1 and the reused a2 under it, and a later AddChild on Root does not bring b back.
      control.EndTransaction();
      Assert.That(control.Nodes.Cast<object>(), Is.EqualTo(new[] { nodes[0] }));
      Assert.That(nodes[0].Children, Is.EqualTo(new[] { nodes[1], nodes[2] }));
      Assert.That(control.Root.AddChild(), Is.Not.SameAs(nodes[3]));
    }

    /// <summary>
    /// Minimal UI application whose ShellLocks is null, passed wherever a constructor takes one.
    /// </summary>
    private sealed class UIApplication : JetBrains.Application.UI.Components.IUIApplication
    {
      public JetBrains.Application.Threading.IShellLocks ShellLocks => null;
    }

    [Test]
    public void NodePainterDrawsANodesTextCellInTheSelectionsColourAndHitTestsItsText()
    {
      var control = new DevExpressTreeControl();
      var node = (DevExpressTreeNode) control.Root.AddChild();
      node.RichText = "App";
      var painter = new NodePainter(control, new UIApplication());
      // The cell is 200 by 24 pixels. The node has no images, so its text starts at x 0.
      var cell = new System.Drawing.Rectangle(0, 0, 200, 24);
      using (var bitmap = new System.Drawing.Bitmap(cell.Width, cell.Height))
      using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
      {
        // No images: the text starts at the cell's left and is as wide as the cell is measured.
        Assert.That(painter.TextRectangleHitTest(node, cell, new System.Drawing.Point(1, 12), out var textRect), Is.True);
        // Point (1, 12) lies on the text, and the rectangle returned through out starts at the
        // cell's left edge.
        Assert.That(textRect.Left, Is.EqualTo(0));
        // The hit-test rectangle is as wide as GetCellWidth measures the same node, so hit testing
        // and measuring agree.
        Assert.That(textRect.Width, Is.EqualTo(painter.GetCellWidth(node, graphics)));
        // Point (199, 12) is inside the cell but past the short text "App", so it misses.
        Assert.That(painter.TextRectangleHitTest(node, cell, new System.Drawing.Point(199, 12), out _), Is.False);

        // Selected in a tree list without the focus: the text's cell in the hidden selection's colour, the rest of the row in the row's.
        Assert.That(painter.Paint(node, true, false, new DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs(graphics, cell, node)), Is.True);
        // Paint returned true for a node that is selected in an unfocused list. The pixel one
        // right of the text's left edge, at y 1, has the hidden selection's background.
        Assert.That(bitmap.GetPixel(textRect.Left + 1, 1).ToArgb(), Is.EqualTo(control.Appearance.HideSelectionRow.BackColor.ToArgb()));
        // Five pixels past the text's right end, the row keeps the ordinary row background, so
        // only the text's cell takes the selection colour.
        Assert.That(bitmap.GetPixel(textRect.Right + 5, 1).ToArgb(), Is.EqualTo(control.Appearance.Row.BackColor.ToArgb()));
      }
    }

    // A tree list of two top-level nodes, the first with a child: App (Core), App.Tests.
    private static DevExpress.XtraTreeList.Nodes.TreeListNode[] TreeList(DevExpress.XtraTreeList.TreeList list)
    {
      var app = list.AppendNode(new object[] { " App " }, null);
      // A null parent makes a root; app as the parent makes Core its child.
      return new[] { app, list.AppendNode(new object[] { "Core" }, app), list.AppendNode(new object[] { "App.Tests" }, null) };
    }

    [Test]
    public void TreeViewHelperDumpsFindsAndSelectsNodesOfATreeList()
    {
      var list = new DevExpress.XtraTreeList.TreeList();
      var nodes = TreeList(list);
      var newLine = System.Environment.NewLine;
      // The padded " App " is dumped as " App", the same shape as the unpadded " App.Tests". So
      // each caption is trimmed, a root's line starts with one space and a child's with "- ", and
      // each line ends with a new line.
      Assert.That(DevExpressTreeViewHelper.DumpNodesRecursive(list), Is.EqualTo(" App" + newLine + "- Core" + newLine + " App.Tests" + newLine));
      Assert.That(nodes[0].Expanded, Is.True);
      // Matching by part of the name ignores case: "app" finds both roots whose captions contain
      // "App", and not Core.
      Assert.That(DevExpressTreeViewHelperBase.FindNodesByPartOfName(list, "app"), Is.EqualTo(new[] { nodes[0], nodes[2] }));

      // Only the roots' descendants are matched by name.
      DevExpressTreeViewHelper.SelectNodeByName(list, "App.Tests");
      // A name that matches nothing leaves FocusedNode null.
      Assert.That(list.FocusedNode, Is.Null);
      DevExpressTreeViewHelper.SelectNodeByName(list, "Core");
      // A match becomes both the focused node and the only selected node, and GetFocusedNode then
      // gives its caption.
      Assert.That(list.FocusedNode, Is.SameAs(nodes[1]));
      Assert.That(list.Selection.Cast<object>(), Is.EqualTo(new[] { nodes[1] }));
      Assert.That(DevExpressTreeViewHelper.GetFocusedNode(list), Is.EqualTo("Core"));
    }

    /// <summary>
    /// Empty hook manager, passed to the popup context and the panels through their constructors.
    /// </summary>
    private sealed class WindowsHookManager : JetBrains.Application.Interop.NativeHook.IWindowsHookManager
    {
    }

    [Test]
    public void TreePopupContextIsAnchoredOnTheFocusedRowAndTellsOfFocusScrollAndLostFocus()
    {
      var list = new DevExpress.XtraTreeList.TreeList { Width = 200 };
      var nodes = TreeList(list);
      var definition = Lifetime.Define();
      // The anchor follows the selection for the lifetime; with nothing focused, its rectangle is
      // the empty Rect.
      var anchor = TreeControlNodeAnchoringRect.CreateFromSelectionDynamic(definition.Lifetime, list);
      Assert.That(anchor.Rectangle.Value, Is.EqualTo(new System.Windows.Rect()));
      list.FocusedNode = nodes[2];
      // After App.Tests is focused and selected, Core is collapsed, so App.Tests is the second
      // visible row. Its anchor is therefore one RowHeight down, one RowHeight tall and as wide as
      // the client area.
      list.Selection.Add(nodes[2]);
      // The row under the first, whose child is collapsed.
      Assert.That(anchor.Rectangle.Value, Is.EqualTo(new System.Windows.Rect(0, list.RowHeight, list.ClientSize.Width, list.RowHeight)));

      // The popup context turns events of the tree list into signals; each signal is advised under
      // the test's lifetime so that Terminate can detach them.
      var context = new TreeControlPopupWindowContext(definition.Lifetime, list, null, new WindowsHookManager());
      var told = new List<string>();
      context.SelectionChanged.Advise(definition.Lifetime, () => told.Add("selection"));
      context.Scroll.Advise(definition.Lifetime, () => told.Add("scroll"));
      context.Deactivated.Advise(definition.Lifetime, () => told.Add("deactivated"));
      context.AnyOtherAction.Advise(definition.Lifetime, () => told.Add("action"));
      list.FocusedNode = nodes[0];
      list.LeftCoord = 10;
      // Focusing App records "action" then "selection", and setting LeftCoord records "action"
      // then "scroll", so AnyOtherAction fires before the specific signal each time.
      Assert.That(told, Is.EqualTo(new[] { "action", "selection", "action", "scroll" }));

      // Popups dock to the focused node's row, placed in the tree's window.
      var layouter = (JetBrains.UI.PopupLayout.Older.DockingLayouter) context.CreateLayouter(definition.Lifetime);
      Assert.That(layouter.Anchor, Is.InstanceOf<JetBrains.UI.PopupLayout.Older.NestedAnchoringRect>());
      // The layouter carries three dispositions, each a horizontal/vertical pair, in this order.
      Assert.That(layouter.Dispositions.Select(d => d.Horizontal + "/" + d.Vertical), Is.EqualTo(new[] { "Right/VeryBottom", "Right/Top", "Left/Left" }));

      // Once the lifetime is terminated, the handlers are gone: changing focus adds nothing to the
      // four signals already recorded.
      definition.Terminate();
      list.FocusedNode = nodes[2];
      Assert.That(told.Count, Is.EqualTo(4));
    }

    // The projects tree of a solution "Apps" of two projects, App and Tests, and its view's descriptor.
    private static SolutionProjectsViewDescriptor ProjectsView(out SolutionProjectsModel.ProjectNode[] nodes)
    {
      // Builds a solution "Apps" with two ordinary projects. nodes holds the root first, then App
      // and Tests in the order they were added. The descriptor gets the same model, so tests can
      // compare its nodes by reference.
      var regular = new UnknownProjectProperties(new[] { Guid.NewGuid() }, null, null);
      var solution = new SolutionElement(FileSystemPath.Parse("/src/Apps.sln"), null, null, null, null);
      solution.Projects.Add(Project(regular, "/src/App/App.csproj"));
      solution.Projects.Add(Project(regular, "/src/Tests/Tests.csproj"));
      new JetBrains.Application.Threading.ShellLocks();
      var model = new SolutionProjectsModel(solution);
      var root = (SolutionProjectsModel.ProjectNode) model.RootsUnsorted.Single();
      nodes = new[] { root }.Concat(root.ChildrenUnsorted.Cast<SolutionProjectsModel.ProjectNode>()).ToArray();
      return new SolutionProjectsViewDescriptor(solution, new UIApplication(), model, null, new WindowsHookManager(), new ActionManager());
    }

    [Test]
    public void ProjectsViewDescriptorShowsTheProjectsTreeAndFindsProjectsByAPartOfTheirName()
    {
      var descriptor = ProjectsView(out var nodes);
      // The descriptor's Roots are the model's single solution root.
      Assert.That(descriptor.Model.Roots, Is.EqualTo(new[] { nodes[0] }));
      Assert.That(descriptor.QuickSearchSupported, Is.True);
      // Quick search ignores case: "aP" matches the App project.
      Assert.That(descriptor.QuickSearchMatches(nodes[1], "aP"), Is.True);
      // The name "Tests" does not contain "app", so there is no match.
      Assert.That(descriptor.QuickSearchMatches(nodes[2], "app"), Is.False);
      // A plain node made from null and the text "App" does not match, not even the exact text
      // "App".
      Assert.That(descriptor.QuickSearchMatches(new JetBrains.Application.UI.TreeModels.TreeModelNode(null, "App"), "App"), Is.False);

      var item = new JetBrains.Application.UI.Controls.Utils.PresentableItem();
      // The presenter writes the solution's name, "Apps" from /src/Apps.sln, into the item's rich
      // text.
      descriptor.Presenter.UpdateItem(nodes[0], item, JetBrains.Application.UI.Controls.TreeView.PresentationState.Normal);
      Assert.That(item.RichText.Text, Is.EqualTo("Apps"));
    }

    [Test]
    public void BrowserPanelShowsTheDescriptorsTreeAndGivesTheNodesSelected()
    {
      var descriptor = ProjectsView(out var nodes);
      var resultLists = new JetBrains.IDE.ResultList.ResultListManager();
      using (var panel = new TreeModelBrowserPanel(descriptor, new UIApplication(), null, resultLists, new WindowsHookManager()))
      {
        // The tree is made with the panel's window: the solution, its projects under it.
        Assert.That(panel.TreeModelView, Is.Null);
        Assert.That(panel.Handle, Is.Not.EqualTo(IntPtr.Zero));
        var view = panel.TreeModelView;
        // ToModel maps each view node back to its model node, so each level of the view is checked
        // against the model by reference.
        Assert.That(view.Nodes.Cast<TreeModelViewNode>().Select(node => node.ToModel()), Is.EqualTo(new[] { nodes[0] }));
        Assert.That(view.Nodes[0].Nodes.Cast<TreeModelViewNode>().Select(node => node.ToModel()), Is.EqualTo(new[] { nodes[1], nodes[2] }));
        Assert.That(panel.GetCellPresentations(nodes[0]).Single().RichText.Text, Is.EqualTo("Apps"));

        // Focused on a model node, which is then selected, the rules give it and its view node.
        panel.FocusOn(nodes[2]);
        // FocusOn focuses the view node of the model node Tests, and its parent is expanded so
        // that it shows.
        var viewNode = (TreeModelViewNode) view.FocusedNode;
        Assert.That(viewNode.ToModel(), Is.SameAs(nodes[2]));
        Assert.That(viewNode.ParentNode.Expanded, Is.True);
        // The node is added to the selection separately from being focused, before the rules are
        // read.
        view.Selection.Add(viewNode);
        // The panel's own data rules are placed in a fresh context, which gives the selected model
        // nodes, their view nodes and the panel's descriptor.
        var context = new ActionManager().DataContexts.CreateWithDataRules(Lifetime.Eternal, ((IDataRuleProvider) panel).GetDataRules());
        Assert.That(context.GetData(TreeModelBrowser.TREE_MODEL_NODES), Is.EqualTo(new[] { nodes[2] }));
        Assert.That(context.GetData(TreeModelBrowserX.TREE_MODEL_VIEW_NODES), Is.EqualTo(new[] { viewNode }));
        Assert.That(context.GetData(TreeModelBrowser.TREE_MODEL_DESCRIPTOR), Is.SameAs(descriptor));

        // The descriptor's update shows its model again.
        descriptor.Update(UpdateKind.CollectAndUpdate);
        // Update rebuilds the view from the model: focus is cleared and the single root is again
        // the solution node.
        Assert.That(view.FocusedNode, Is.Null);
        Assert.That(view.Nodes.Cast<TreeModelViewNode>().Single().ToModel(), Is.SameAs(nodes[0]));
      }
    }

    // A browser's descriptor whose results are the projects.
    private sealed class ProjectResultsDescriptor : JetBrains.Psi.Features.UI.DevExpressTreeView.TreeModelBrowserDescriptor
    {
      private readonly JetBrains.Application.UI.TreeModels.TreeModel myModel;

      /// <summary>
      /// Passes nulls and the minimal local implementations to the base descriptor, keeping only
      /// the model given.
      /// </summary>
      public ProjectResultsDescriptor(JetBrains.Application.UI.TreeModels.TreeModel model)
        : base(null, new UIApplication(), null, new WindowsHookManager(), new ActionManager()) => myModel = model;

      /// <summary>
      /// Shows the model passed in, so this browser displays the same projects tree.
      /// </summary>
      public override JetBrains.Application.UI.TreeModels.TreeModel Model => myModel;

      /// <summary>
      /// Only projects count as results, so navigation passes over the solution root.
      /// </summary>
      public override bool AcceptOccurrence(object value) => value is IProject;
    }

    [Test]
    public void BrowserPanelGoesToTheNextAndPreviousResultsItsDescriptorAccepts()
    {
      var descriptor = new ProjectResultsDescriptor(ProjectsView(out var nodes).Model);
      using (var panel = new TreeModelBrowserPanel(descriptor, new UIApplication(), null, new JetBrains.IDE.ResultList.ResultListManager(), new WindowsHookManager()))
      {
        Assert.That(panel.Handle, Is.Not.EqualTo(IntPtr.Zero));
        // A shell container holding ShellLocks is put into the context under the component
        // container key, where navigation can reach it.
        var container = new JetBrains.Application.Components.ComponentContainer(Lifetime.Eternal, "shell");
        container.Register(new JetBrains.Application.Threading.ShellLocks());
        var context = new ActionManager().DataContexts.CreateWithDataRules(Lifetime.Eternal,
          DataRules.AddRule("shell", JetBrains.Application.DataContext.DataContextComponentsEx.ComponentContainer, container));
        // The panel itself handles navigation between results. Each Go call returns an action to
        // run, or null when there is no result in that direction.
        var results = (JetBrains.Application.ResultList.IResultListHandler) panel;
        // Gives the model node behind the focused view node, or null when nothing is focused.
        TreeModelNode Focused() => ((TreeModelViewNode) panel.TreeModelView.FocusedNode)?.ToModel();

        // From no node focused, past the solution, to the first project, then to the second, and no further.
        results.GoToNextLocation(Lifetime.Eternal, context, null)();
        // The first "next" starts with nothing focused, passes the solution, which the descriptor
        // rejects, and lands on App.
        Assert.That(Focused(), Is.SameAs(nodes[1]));
        results.GoToNextLocation(Lifetime.Eternal, context, null)();
        Assert.That(Focused(), Is.SameAs(nodes[2]));
        // Past Tests there is no further project, so null is returned instead of an action.
        Assert.That(results.GoToNextLocation(Lifetime.Eternal, context, null), Is.Null);

        results.GoToPrevLocation(Lifetime.Eternal, context, null)();
        Assert.That(Focused(), Is.SameAs(nodes[1]));
        // Before App only the rejected solution remains, so "previous" returns null as well.
        Assert.That(results.GoToPrevLocation(Lifetime.Eternal, context, null), Is.Null);
      }
    }

    [Test]
    public void LookAndFeelIsFlatWithVisualThemesElse3D()
    {
      // The setup component is created by reflection only for what its constructor does to the
      // default look and feel.
      CreateComponent("JetBrains.Psi.Features.UI.DevExpressLookAndFeelSetup");
      // The expected style is Flat when visual themes are enabled and Style3D otherwise.
      Assert.That(UserLookAndFeel.Default.Style, Is.EqualTo(Painter.ThemesEnabled ? LookAndFeelStyle.Flat : LookAndFeelStyle.Style3D));
    }
  }
}
