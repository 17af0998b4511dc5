using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.changes;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.Controls.JetPopupMenu;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Application.UI.TreeModels;
using JetBrains.DocumentManagers;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.Settings;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Breakpoints;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Navigation;
using JetBrains.Threading;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Tests
{
  [TestFixture]
  public class BreakpointsTests
  {
    /// <summary>Visual Studio's breakpoints as the solution's mirror of them follows their changes.</summary>
    [Test]
    public void FollowsABreakpointsConditionAndTurnsItOffInVisualStudio()
    {
      var visualStudio = new VisualStudio();
      var breakpoint = new Breakpoint("Program.cs, line 12", @"C:\src\Program.cs", 12);
      var changeManager = new ChangeManager();
      using var solution = new DebuggerSolution(visualStudio, new EnvDte(breakpoint), changeManager, new DocumentManager(changeManager));
      var synchronizer = solution.Get<IBreakpointsSynchronizer>();

      IVsBreakpointDescriptor Synchronized(Func<IVsBreakpointDescriptor, bool> done)
      {
        visualStudio.ChangeBreakpoints();
        JetDispatcher.Run(() => !synchronizer.All.Any(done), TimeSpan.FromSeconds(10));
        return synchronizer.All.Single();
      }

      var first = Synchronized(descriptor => true);
      Assert.That((first.Location.FullPath, (int) first.DocCoords.Line, first.Condition, first.Enabled), Is.EqualTo((@"C:\src\Program.cs", 11, (string) null, true)));

      breakpoint.Condition = "i > 3";
      var changed = Synchronized(descriptor => descriptor.Condition == "i > 3");
      Assert.That(changed, Is.Not.SameAs(first), "a changed breakpoint gets a new description");
      Assert.That(synchronizer.GetValidFullBreakpoint(changed).ConditionType, Is.EqualTo(VsBreakpointConditionType.WhenTrue));

      synchronizer.SetEnabled(changed, false);
      Assert.That(breakpoint.Enabled, Is.False);
      Assert.That(Synchronized(descriptor => !descriptor.Enabled).Condition, Is.EqualTo("i > 3"));
    }

    /// <summary>The Windows menu's command of the breakpoints window, run in the IDE's data context.</summary>
    [Test]
    public void ShowsTheBreakpointsWindowWhenASolutionIsOpen()
    {
      var windows = new ToolWindowManager();
      // Another process owns the solution, so this one registers no content of the window (a WPF panel, not run here).
      using var solution = new DebuggerSolution(new VisualStudio(), windows, new AnotherOwner());
      var action = new BreakpointsStackWindowActionHandler();
      Assert.That(action.Update(new DataContexts().Empty, new ActionPresentation(), null), Is.False, "no solution");
      Assert.That(action.Update(solution.Context, new ActionPresentation(), null), Is.True);

      action.Execute(solution.Context, null);
      Assert.That(windows.Classes.GetItem<BreakpointsWindowDescriptor>().Instance.Visible.Value, Is.True);
    }

    /// <summary>The breakpoints window's rows, one a breakpoint, and its toggle action on the rows selected, run as the
    /// action system runs it: all turned on when most are off, all off otherwise.</summary>
    [Test]
    public void TogglesTheSelectedRowsBreakpointsByTheMajority()
    {
      var visualStudio = new VisualStudio();
      var breakpoints = new[]
      {
        new Breakpoint("Program.cs, line 3", @"C:\src\Program.cs", 3) {Enabled = false},
        new Breakpoint("Program.cs, line 7", @"C:\src\Program.cs", 7),
        new Breakpoint("Program.cs, line 9", @"C:\src\Program.cs", 9) {Enabled = false}
      };
      // The solution's navigation settings and code model services, as the platform gives them.
      using var solution = new DebuggerSolution(visualStudio, new EnvDte(breakpoints), new NavigationSettings(), new PsiServices(new PsiFiles()));
      var instance = new ToolWindowInstance(solution.Get<ToolWindowManager>().Classes.GetItem<BreakpointsWindowDescriptor>());
      instance.Show(false);
      var model = (RichTextLiveTreeModel) new BreakpointsWindowContent(solution.Lifetime, instance, solution.Solution).Descriptor.LiveModel;
      var actions = new ActionManager();

      // The rows, once they show the breakpoints as Visual Studio has them, toggled.
      void Toggle()
      {
        visualStudio.ChangeBreakpoints();
        List<BreakpointOccurrence> Rows() => model.GetVisibleNodes().Select(row => row.DataValue).OfType<BreakpointOccurrence>().ToList();
        JetDispatcher.Run(() => Rows().Count != 3 || Rows().Count(row => row.Breakpoint.Enabled) != breakpoints.Count(breakpoint => breakpoint.Enabled),
          TimeSpan.FromSeconds(10));
        // The grid's rows selected: all of them.
        var selection = solution.DataContexts.CreateWithDataRules(solution.Lifetime, new DataRule<IList<TreeModelNode>>("Selection",
          TreeModelBrowser.TREE_MODEL_NODES, Rows().Select(row => new TreeModelNode(null, row)).ToList()));
        Assert.That(actions.Defs.GetActionDef(typeof(ToggleBreakpointAction)).EvaluateAndExecute(actions, selection), Is.True);
      }

      Toggle();
      Assert.That(breakpoints.Select(breakpoint => breakpoint.Enabled), Is.All.True, "most were off");
      Toggle();
      Assert.That(breakpoints.Select(breakpoint => breakpoint.Enabled), Is.All.False, "all were on");
    }

    private sealed class AnotherOwner : ISolutionOwner
    {
      public bool IsRealSolutionOwner => false;
    }

    /// <summary>The breakpoints' actions act on the models of the selected rows and all below them, each model once.</summary>
    [Test]
    public void TheSelectionGivesTheModelsOfTheSelectedRowsAndTheirDescendantsOnce()
    {
      var first = new object();
      var group = new TreeModelNode(null, "group");
      var row = new TreeModelNode(group, first);
      group.Children.Add(row);
      group.Children.Add(new TreeModelNode(group, new object()));
      var contexts = new DataContexts();
      contexts.RegisterDataRule(Lifetime.Eternal, "Selection", TreeModelBrowser.TREE_MODEL_NODES, _ => new[] {group, row});

      var selected = TreeBrowserSelectionHelper.GetSelectedItems<object>(contexts.Empty).ToList();
      Assert.That(selected, Has.Count.EqualTo(3));
      Assert.That(selected.Count(model => model == first), Is.EqualTo(1));
      Assert.That(TreeBrowserSelectionHelper.GetSelectedItems<string>(contexts.Empty), Is.EqualTo(new[] {"group"}));
      Assert.That(TreeBrowserSelectionHelper.GetSelectedItems<object>(new DataContexts().Empty), Is.Empty);
    }
  
    /// <summary>Control+Alt+F9's popup, run as the action system runs it: the breakpoints of Visual Studio, a button that
    /// opens their window, and an item deleted deletes its breakpoint in Visual Studio.</summary>
    [Test]
    public void ControlAltF9ListsTheBreakpointsAndDeletesOneInVisualStudio()
    {
      var visualStudio = new VisualStudio();
      var breakpoints = new[] {new Breakpoint("Program.cs, line 3", @"C:\src\Program.cs", 3), new Breakpoint("Cart.cs, line 7", @"C:\src\Cart.cs", 7)};
      var menus = new JetPopupMenus();
      using var closing = new LifetimeDefinition();
      using var solution = new DebuggerSolution(visualStudio, new EnvDte(breakpoints), menus, new MainWindow(), new SolutionLifetimes(closing.Lifetime));
      var synchronizer = solution.Get<IBreakpointsSynchronizer>();
      visualStudio.ChangeBreakpoints();
      JetDispatcher.Run(() => synchronizer.All.Count() < 2, TimeSpan.FromSeconds(10));
      var action = new GotoBreakpointsAction();
      Assert.That(action.Update(new DataContexts().Empty, new ActionPresentation(), null), Is.False, "no solution");

      action.Execute(solution.Context, null);

      var menu = menus.ShownMenus.Single();
      var items = menu.ItemKeys.Cast<IVsBreakpointDescriptor>().ToList();
      Assert.That(items.Select(item => (item.Location.FullPath, (int) item.DocCoords.Line)), Is.EquivalentTo(new[] {(@"C:\src\Program.cs", 2), (@"C:\src\Cart.cs", 6)}));
      Assert.That(menu.ToolbarButtons, Has.Count.EqualTo(1), "the button that opens the breakpoints window");
      menu.DeleteItem(items.Single(item => item.Location.FullPath == @"C:\src\Cart.cs"));
      Assert.That(breakpoints.Select(breakpoint => breakpoint.Deleted), Is.EqualTo(new[] {false, true}));
      Assert.That(menu.ItemKeys, Has.Count.EqualTo(1));
    }

    private sealed class MainWindow : IMainWindowPopupWindowContext
    {
      public PopupWindowContextSource Source => null;
    }
  }
}
