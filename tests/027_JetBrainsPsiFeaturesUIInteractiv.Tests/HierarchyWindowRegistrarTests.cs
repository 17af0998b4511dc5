using System.IO;
using JetBrains.Application.Components;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.changes;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.Inspections;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Core.Tree.TreePsiBrowser;
using JetBrains.PsiFeatures.UIInteractive.Features.Inspections;
using JetBrains.UI.Icons;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class HierarchyWindowRegistrarTests
  {
    private sealed class UIApplication : IUIApplication, IActionBarManager, IWindowsHookManager
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();
      public IActionManager ActionManager => null;
    }

    private sealed class Descriptor : TreeModelBrowserDescriptor
    {
      public Descriptor(ISolution solution, IUIApplication environment) : base(solution, environment, null)
      {
      }

      public override TreeModel Model { get; } = new TreeSimpleModel();
    }

    /// <summary>
    /// The solution's registrar, in place of the host's that shows no tree, shows a hierarchy's browser in the
    /// hierarchy tool window: the tree panel of the browser's descriptor, the title following the descriptor's on one
    /// line, its image as the icon; closing the window ends the descriptor.
    /// </summary>
    [Test]
    public void TheHierarchyIsShownInItsToolWindowUntilTheWindowCloses()
    {
      using var lifetime = new LifetimeDefinition();
      var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "hierarchy.sln")), null, null, null, null);
      var application = new UIApplication();
      var toolWindows = new ToolWindowManager();
      var container = new ComponentContainer(lifetime.Lifetime, "Solution").Register(solution).Register(toolWindows)
        .Register(application).Register(new ChangeManager()).Register(new ResultListManager());
      SolutionModelEx.AttachComponentContainer(solution, container);
      var registrar = (HierarchyWindowRegistrar) container.Create(typeof(HierarchyWindowRegistrarInteractive));
      var descriptor = new Descriptor(solution, application);
      descriptor.Title.Value = "Type Hierarchy\nof Program";
      var image = new IconId("Hierarchy");
      descriptor.Image.Value = image;

      registrar.Show(descriptor);

      var window = toolWindows.Classes.GetItem<HierarchyToolWindowDescriptor>().Instances[0];
      var panel = (TreeGridBrowserPanelPsi) ((AutomationWrapper) window.Content).Control;
      Assert.That(panel.Controller, Is.SameAs(descriptor));
      Assert.That(window.Title.Value, Is.EqualTo(StringUtil.MakeTitle("Type Hierarchy\nof Program")));
      Assert.That(window.Title.Value, Does.Not.Contain("\n"));
      descriptor.Title.Value = "Call Hierarchy";
      Assert.That(window.Title.Value, Is.EqualTo("Call Hierarchy"));
      Assert.That(window.Icon.Value, Is.SameAs(image));

      window.Close();
      Assert.That(descriptor.LifetimeDefinition.Lifetime.IsAlive, Is.False);
    }
  }
}
