using System.IO;
using System.Reflection;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.IDE.ResultList;
using JetBrains.Lifetimes;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Features.Internal.TypeBrowser;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class TypeBrowserRefreshActionTests
  {
    private sealed class UIApplication : IUIApplication, IActionBarManager, IWindowsHookManager, IActionsAvailabilityService
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();
      public IActionManager ActionManager => null;
    }

    /// <summary>
    /// The type browser's Refresh, offered in a solution, builds the tree of the browser's open view anew; with the view
    /// closed it builds nothing.
    /// </summary>
    [Test]
    public void RefreshBuildsTheOpenViewsTreeAnew()
    {
      using var lifetime = new LifetimeDefinition();
      var application = new UIApplication();
      var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "types.sln")), null, null, null, null);
      var container = new ComponentContainer(lifetime.Lifetime, "Solution").Register(solution).Register(application)
        .Register(new ResultListManager());
      SolutionModelEx.AttachComponentContainer(solution, container);
      var browser = (TypeBrowser) container.Create(typeof(TypeBrowser));
      container.Register(browser);
      var dataContexts = new DataContexts();
      var action = new TypeBrowserRefreshAction();
      Assert.That(action.Update(dataContexts.Empty, null, null), Is.False, "no solution");
      dataContexts.RegisterDataRule(lifetime.Lifetime, "Solution", ProjectModelDataConstants.SOLUTION, _ => (ISolution) solution);

      // The tool window's view of the browser, as its content makes it.
      var viewLifetime = Lifetime.Define(lifetime.Lifetime);
      var view = (TreeGridBrowserPanel) typeof(TypeBrowser).GetMethod("CreateView", BindingFlags.NonPublic | BindingFlags.Instance)
        .Invoke(browser, new object[] {viewLifetime.Lifetime, application});
      var tree = view.Descriptor.Model;
      Assert.That(action.Update(dataContexts.Empty, null, null), Is.True);
      action.Execute(dataContexts.Empty, null);
      Assert.That(view.Descriptor.Model, Is.Not.SameAs(tree));

      tree = view.Descriptor.Model;
      viewLifetime.Terminate();
      Assert.That(view.Descriptor.LifetimeDefinition.Lifetime.IsAlive, Is.False, "the view's end ends its descriptor");
      action.Execute(dataContexts.Empty, null);
      Assert.That(view.Descriptor.Model, Is.SameAs(tree));
    }
  }
}
