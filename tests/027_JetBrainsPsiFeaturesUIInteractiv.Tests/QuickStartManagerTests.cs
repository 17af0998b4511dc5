/*
 * Tests QuickStartManager, made by a solution container that ShowQuickStart fills with the
 * solution, locks, tool window manager, descriptor, action manager, hooks, PSI services and a
 * shortcut scheme. ShowQuickStart shows the quick start window and returns the single
 * HtmlViewControl inside its panel. The first test follows a textpage: link, a page: link and a
 * link with neither prefix. The second uses PsiServices that also report cache state: page: links
 * asked for while the caches build show the waiting page, and the last one asked for replaces it
 * once the caches finish and the dispatcher runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.Components;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Shortcuts;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Shortcuts;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Features.Internal.QuickStart;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Features.Internal.QuickStart;
using JetBrains.Threading;
using JetBrains.UI.Controls.Browser;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class QuickStartManagerTests
  {
    /// <summary>
    /// Gives the container a UI application that shares the locks registered beside it.
    /// </summary>
    private sealed class UIApplication : JetBrains.Application.UI.Components.IUIApplication
    {
      public UIApplication(IShellLocks locks) => ShellLocks = locks;
      public IShellLocks ShellLocks { get; }
    }

    private sealed class Hooks : IWindowsHookManager
    {
    }

    private sealed class Shortcuts : IActionShortcuts
    {
      /// <summary>
      /// Reports the VS scheme as current.
      /// </summary>
      public ShortcutScheme CurrentScheme => ShortcutScheme.VS;
    }

    private static HtmlViewControl ShowQuickStart(LifetimeDefinition lifetime, PsiServices services)
    {
      var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "quickstart.sln")), null, null, null, null);
      var locks = new ShellLocks();
      var toolWindows = new ToolWindowManager();
      var descriptor = new QuickStartManagerToolWindowDescriptor();
      var container = new ComponentContainer(lifetime.Lifetime, "Solution");
      // Everything the manager takes is registered before it is created.
      foreach (var component in new object[]
               {
                 solution, new SolutionOwner(), locks, new UIApplication(locks), toolWindows, descriptor, new ActionManager(), new Hooks(),
                 services, new Shortcuts()
               })
        container.Register(component);
      // The container becomes the solution's before the manager is created from it.
      SolutionModelEx.AttachComponentContainer(solution, container);

      // The solution's container makes the manager, which registers the window's content.
      container.Create(typeof(QuickStartManager));
      var window = toolWindows.Classes[descriptor].Show(true);
      // The window's content is an EitherControl whose Control is the manager's panel.
      var panel = (Control) ((EitherControl) window.Content).Control;
      // Single throws unless the panel holds exactly one HtmlViewControl.
      return panel.Controls.OfType<HtmlViewControl>().Single();
    }

    [Test]
    public void TheQuickStartWindowShowsItsPageAndFollowsItsLinks()
    {
      var lifetime = new LifetimeDefinition();
      // Plain PsiServices without IPsiCachesState, so pages load directly.
      var view = ShowQuickStart(lifetime, new PsiServices(new PsiFiles()));
      // The product's pages are not in the repository: each page shows that it couldn't be loaded, in the page's frame.
      StringAssert.Contains("Page FirstStart.html couldn't be loaded.", view.DocumentText);
      // Even the load error is wrapped in a complete HTML document ending with a newline.
      StringAssert.StartsWith("<!DOCTYPE HTML", view.DocumentText);
      StringAssert.EndsWith("</HTML>" + System.Environment.NewLine, view.DocumentText);

      // The textpage: prefix loads Navigation.html.
      view.FollowLocalLink("textpage:Navigation");
      StringAssert.Contains("Page Navigation.html couldn't be loaded.", view.DocumentText);
      // The page: prefix loads Search.html directly here.
      view.FollowLocalLink("page:Search");
      StringAssert.Contains("Page Search.html couldn't be loaded.", view.DocumentText, "the caches are idle: the page itself");
      view.FollowLocalLink("nowhere");
      StringAssert.Contains("Page Search.html couldn't be loaded.", view.DocumentText, "a link without a target is not followed");

      lifetime.Terminate();
    }

    /// <summary>
    /// PsiServices that also report the caches' state; IsInitialUpdateFinished starts false, so the
    /// caches count as building.
    /// </summary>
    private sealed class BuildingCaches : PsiServices, IPsiCachesState
    {
      public BuildingCaches() : base(new PsiFiles())
      {
      }

      public IProperty<bool> IsInitialUpdateFinished { get; } = new Property<bool>("caches", false);
    }

    [Test]
    public void APageWaitingForTheCachesIsReplacedByTheLastLinkFollowed()
    {
      var lifetime = new LifetimeDefinition();
      var caches = new BuildingCaches();
      var view = ShowQuickStart(lifetime, caches);

      // Two pages that need the caches are asked for while they build: the one asked for last shows once they are built.
      view.FollowLocalLink("page:Search");
      // A second page is asked for before the caches finish; only this one is kept.
      view.FollowLocalLink("page:Navigation");
      StringAssert.Contains("Page WaitForCaches.html couldn't be loaded.", view.DocumentText);
      // Finishing the caches lets the pending page load.
      caches.IsInitialUpdateFinished.Value = true;
      // Runs the dispatcher for 1.6 seconds so that the deferred page switch can take place.
      JetDispatcher.Run(TimeSpan.FromSeconds(1.6));
      StringAssert.Contains("Page Navigation.html couldn't be loaded.", view.DocumentText);

      lifetime.Terminate();
    }
  }
}
