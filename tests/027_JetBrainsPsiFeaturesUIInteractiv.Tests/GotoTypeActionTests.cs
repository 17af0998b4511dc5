/*
 * Checks that repeated runs of GotoTypeAction walk a cycle of go-to controllers when Go to
 * Everything is enabled, and stay on GotoTypeController when it is not. The shell container holds
 * settings, usage statistics, the menu component and data contexts. Data rules give the action the
 * solution and the shell container. After each run, the newest shown menu must show the model of
 * the controller the data context reports. Usage statistics must record one tracked action per
 * run, but only in the cycling case.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers;
using JetBrains.MelbeTra.Feature.Services.Navigation.Settings;
using JetBrains.MelbeTra.Features.Navigation.Features.GoToText;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Impl;
using JetBrains.PsiFeatures.UIInteractive.Features.Navigation.Features.Goto;
using JetBrains.UI.Controls.GotoByName;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Tests
{
  public class GotoTypeActionTests
  {
    private sealed class UIApplication : IUIApplication, IMainWindow
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();
      public IWin32Window GetPrimaryWindow() => null;
    }

    private sealed class PopupContext : IMainWindowPopupWindowContext
    {
      public PopupWindowContextSource Source => null;
    }

    /// <summary>
    /// With Go to Everything on, four presses go Everything, Type, Text, then back to Everything;
    /// with it off, every press opens Type.
    /// </summary>
    [TestCase(true, typeof(GotoEverythingController), typeof(GotoTypeController), typeof(GotoTextController), typeof(GotoEverythingController))]
    [TestCase(false, typeof(GotoTypeController), typeof(GotoTypeController), typeof(GotoTypeController), typeof(GotoTypeController))]
    public void EachPressOpensTheNextSearchOfTheCycle(bool searchEverything, params System.Type[] expected)
    {
      var lifetime = new LifetimeDefinition();
      var application = new UIApplication();
      var settings = new SettingsStore();
      settings.SetValue((SearchAndNavigationSettings key) => key.EnableGotoEverything, searchEverything);
      var statistics = new Application.ActivityTrackingNew.UsageStatistics();
      var menus = new GotoByNameMenuComponent();
      var dataContexts = new DataContexts();
      var shell = new ComponentContainer(lifetime.Lifetime, "Shell").Register(application).Register(application.ShellLocks)
        .Register(settings).Register(statistics).Register(menus).Register(dataContexts);
      Shell.Start(shell);
      var solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "goto.sln")), null, null, null, null);
      SolutionModelEx.AttachComponentContainer(solution, new ComponentContainer(lifetime.Lifetime, "Solution")
        .Register(application.ShellLocks).Register(new PopupContext()).Register(new SolutionLifetimes(lifetime.Lifetime)));
      dataContexts.RegisterDataRule(lifetime.Lifetime, "Solution", ProjectModelDataConstants.SOLUTION, _ => (ISolution) solution);
      dataContexts.RegisterDataRule(lifetime.Lifetime, "Components", DataContextComponentsEx.ComponentContainer, _ => (IComponentContainer) shell);

      // The action system runs the action in the IDE's data context, once for each press of its shortcut.
      foreach (var controllerType in expected)
      {
        // Runs in the empty data context, from which the action still reaches the solution and
        // shell through the rules registered above.
        new GotoTypeAction().Execute(dataContexts.Empty, null);
        // The menu opened by this run is the last one shown.
        var menu = menus.ShownMenus.Last();
        // The controller that the action left in the context for this press.
        var controller = dataContexts.Empty.GetData(GotoTypeAction.GotoController);
        Assert.That(controller, Is.InstanceOf(controllerType));
        Assert.That(menu.Model, Is.SameAs(controller.Model));
      }
      // The order matches the controllers above; with Go to Everything off, nothing is tracked.
      Assert.That(statistics.TrackedActions,
        Is.EqualTo(searchEverything ? new[] {"GotoEverything", "GotoType", "GotoText", "GotoEverything"} : new string[0]));
      lifetime.Terminate();
    }
  }
}
