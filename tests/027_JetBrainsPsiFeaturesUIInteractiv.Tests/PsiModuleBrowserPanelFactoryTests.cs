using System.IO;
using JetBrains.Application.Components;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.TreeModels;
using JetBrains.IDE.ResultList;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Features.Internal.PsiModuleBrowser;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Features.Internal.PsiModuleBrowser;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class PsiModuleBrowserPanelFactoryTests
  {
    private sealed class UIApplication : IUIApplication, IActionBarManager, IWindowsHookManager, IActionsAvailabilityService
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();
      public IActionManager ActionManager => null;
    }

    /// <summary>
    /// The solution's factory, in place of the engine's that makes none, gives the module browser the tree panel of its
    /// descriptor, held while the lifetime lasts, and the panel as the actions the descriptor runs on it.
    /// </summary>
    [Test]
    public void TheBrowserGetsTheTreePanelOfItsDescriptor()
    {
      using var lifetime = new LifetimeDefinition();
      var application = new UIApplication();
      var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "modules.sln")), null, null, null, null);
      var container = new ComponentContainer(lifetime.Lifetime, "Solution").Register(solution).Register(application)
        .Register(new ResultListManager());
      var factory = (PsiModuleBrowserPanelFactoryStub) container.Create(typeof(PsiModuleBrowserPanelFactoryInteractive));
      var model = new TreeSimpleModel();
      var descriptor = new TreeModelBrowserDescriptorPsi(solution, model);
      var panelLifetime = Lifetime.Define(lifetime.Lifetime);

      var (control, actions) = factory.Create(panelLifetime.Lifetime, descriptor);

      var panel = (TreeGridBrowserPanel) control.Control;
      Assert.That(panel.Descriptor, Is.SameAs(descriptor));
      Assert.That(actions, Is.SameAs(panel));
      panelLifetime.Terminate();
      Assert.That(control.Control, Is.Null);
    }
  }
}
