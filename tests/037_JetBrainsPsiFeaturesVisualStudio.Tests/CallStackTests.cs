using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Update;
using JetBrains.Application.UI.TreeModels;
using JetBrains.UI.Controls.GotoByName;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack;
using JetBrains.Threading;
using Microsoft.VisualStudio.Debugger.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Tests
{
  [TestFixture]
  public class CallStackTests
  {
    /// <summary>The call stack window's rows for the frames of the thread that Visual Studio's debugger stops in.</summary>
    [Test]
    public void ShowsAFrameOfEachStackFrameOnceTheDebuggerBreaks()
    {
      var visualStudio = new VisualStudio
      {
        Stack = new Frames(
          new FRAMEINFO {m_pFrame = new Frame("Shop.Cart.Add(int count)", null) {Module = @"C:\src\Shop.dll"}, m_bstrFuncName = "Shop.Cart.Add(int count)"},
          new FRAMEINFO {m_pFrame = new Frame("[External Code]", null), m_bstrFuncName = "[External Code]"})
      };
      using var solution = new DebuggerSolution(typeof(IInternalVisualStudioHostZone), visualStudio);
      var window = solution.Get<ToolWindowManager>().Classes.GetItem<CallStackWindowDescriptor>();
      var instance = new ToolWindowInstance(window);
      instance.Show(false);
      var content = new CallStackWindowContent(solution.Lifetime, instance, solution.Solution);
      var model = (RichTextLiveTreeModel) content.Descriptor.LiveModel;

      visualStudio.ChangeMode(DBGMODE.DBGMODE_Break);
      JetDispatcher.Run(() => model.GetVisibleNodes().Count < 2, TimeSpan.FromSeconds(10));

      var rows = model.GetVisibleNodes().Cast<RichTextLiveTreeNode>().Select(node => node.ViewModel.RichText.Value).ToList();
      Assert.That(rows.Select(row => row.Text), Is.EqualTo(new[] {"Shop.Cart.Add(int count)", "[External Code]"}));
      Assert.That(rows[0].PartTexts, Is.EqualTo(new[] {"Shop", ".Cart.Add", "(int count)"}), "the namespace and the parameters are set apart");
      Assert.That(rows[0].PartStyles[0].ForegroundColor, Is.EqualTo(rows[0].PartStyles[2].ForegroundColor));
      Assert.That(rows[0].PartStyles[0].ForegroundColor, Is.Not.EqualTo(rows[0].PartStyles[1]?.ForegroundColor ?? default));
      Assert.That(rows[1].PartStyles.Single().ForegroundColor, Is.EqualTo(rows[0].PartStyles[0].ForegroundColor), "a frame of no code the debugger knows is greyed");

      visualStudio.ChangeMode(DBGMODE.DBGMODE_Run);
      JetDispatcher.Run(() => model.GetVisibleNodes().Count > 0, TimeSpan.FromSeconds(10));
      Assert.That(model.GetVisibleNodes(), Is.Empty, "leaving break mode empties the call stack");
    }
  
    /// <summary>A row of the call stack window whose frame stops in a file of the solution opens the frame's statement.</summary>
    [Test]
    public void ARowNavigatesToItsFramesStatement()
    {
      var visualStudio = new VisualStudio();
      using var solution = new DebuggerSolution(typeof(IInternalVisualStudioHostZone), visualStudio);
      var path = solution.Solution.Location.Directory.Combine("Cart.cs");
      File.WriteAllText(path.FullPath, "class Cart\n{\n  void Add() { Save(); }\n}\n");
      var project = ProjectDescriptor.CreateByProjectFile(Guid.NewGuid(),
        new UnknownProjectProperties(new List<Guid>(), JetBrains.Application.platforms.PlatformID.CreateFromName(".NETFramework", new Version(4, 8)), null), null,
        new ProjectFileDescriptor(solution.Solution.Location.Directory.Combine("Shop.csproj"), null));
      project.Items.Add(new ProjectFileDescriptor(path, new ProjectFileProperties()));
      solution.Solution.Projects.Add(new ProjectImpl(project, solution.Container));
      var frame = new Frame("Cart.Add()", path.FullPath) {Module = @"C:\src\Shop.dll", Statement = (2, 15, 2, 22)};
      visualStudio.Stack = new Frames(new FRAMEINFO {m_pFrame = frame, m_bstrFuncName = "Cart.Add()", m_fHasDebugInfo = 1});
      var instance = new ToolWindowInstance(solution.Get<ToolWindowManager>().Classes.GetItem<CallStackWindowDescriptor>());
      instance.Show(false);
      var descriptor = new CallStackWindowContent(solution.Lifetime, instance, solution.Solution).Descriptor;
      var model = (RichTextLiveTreeModel) descriptor.LiveModel;
      visualStudio.ChangeMode(DBGMODE.DBGMODE_Break);
      JetDispatcher.Run(() => model.GetVisibleNodes().Count < 1, TimeSpan.FromSeconds(10));
      var navigations = NavigationRequests.Requests.Count;

      // The tree browser hands the descriptor the node of the row opened.
      descriptor.Navigate(new TreeModelNode(null, model.GetVisibleNodes().Single().DataValue), null, true);

      var navigation = NavigationRequests.Requests.Skip(navigations).Single();
      Assert.That(navigation.Key.Location, Is.EqualTo(path));
      Assert.That((navigation.Value.StartOffset, navigation.Value.EndOffset), Is.EqualTo((28, 35)), "the statement \"Save();\"");
    }

    /// <summary>Shift+F2's popup, run as the action system runs it while the debugger is stopped: the frames of the stack,
    /// the active one preselected.</summary>
    [Test]
    public void ShiftF2ListsTheStacksFramesWithTheActiveOneSelected()
    {
      var inner = new Frame("Shop.Cart.Add(int count)", null) {Module = @"C:\src\Shop.dll", AddressMin = 16, AddressMax = 32};
      var outer = new Frame("Shop.Program.Main()", null) {Module = @"C:\src\Shop.dll", AddressMin = 32, AddressMax = 64};
      var visualStudio = new VisualStudio
      {
        Stack = new Frames(
          new FRAMEINFO {m_pFrame = inner, m_bstrFuncName = "Shop.Cart.Add(int count)", m_addrMin = 16, m_addrMax = 32},
          new FRAMEINFO {m_pFrame = outer, m_bstrFuncName = "Shop.Program.Main()", m_addrMin = 32, m_addrMax = 64})
      };
      var menus = new GotoByNameMenuComponent();
      using var closing = new LifetimeDefinition();
      using var solution = new DebuggerSolution(typeof(IInternalVisualStudioHostZone), visualStudio, menus, new SolutionLifetimes(closing.Lifetime));
      // The debugger moved to the outer frame: its expressions are dirty.
      visualStudio.Frame = outer;
      solution.Get<GotoCallStackManager>().ExpressionDirty.Fire();
      var action = new GotoCallStackAction();
      Assert.That(action.Update(solution.Context, null, null), Is.True);

      action.Execute(solution.Context, null);

      var popup = menus.ShownMenus.Single().Model;
      // The user types in the popup: the frames that match.
      popup.FilterText.Value = "Shop";
      JetDispatcher.Run(() => popup.Items.Count < 2 || popup.SelectedIndex.Value != 1, TimeSpan.FromSeconds(10));
      Assert.That(popup.Items.Select(item => ((StackFrame) item.Key).Frame.m_bstrFuncName), Is.EqualTo(new[] {"Shop.Cart.Add(int count)", "Shop.Program.Main()"}));
      Assert.That(popup.SelectedIndex.Value, Is.EqualTo(1), "the active frame");
      visualStudio.Stack = null;
      Assert.That(action.Update(solution.Context, null, null), Is.False, "not stopped");
    }
  }
}
