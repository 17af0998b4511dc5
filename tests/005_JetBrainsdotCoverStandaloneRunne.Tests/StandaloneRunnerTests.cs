using System;
using System.Drawing;
using System.IO;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Env;
using JetBrains.Application.Environment;
using JetBrains.Application.Hosting;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Options;
using JetBrains.Common.Util.Updates;
using JetBrains.dotCover.Core.ProfilerLauncher;
using JetBrains.dotCover.Interactive.Presentation.ProfilerLauncher.Actions;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Shared.DotCoverHost;
using JetBrains.dotCover.StandaloneRunner.History;
using JetBrains.dotCover.Workspace.Local;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Windows.Argument;
using JetBrains.Profiler.Windows.HostParameters;
using JetBrains.Profiler.Windows.Info;
using JetBrains.Standalone.TabWell.Shell.Host;
using JetBrains.Standalone.TabWell.StdApplicationUI.Docking;
using JetBrains.Threading;
using JetBrains.UI.Updates;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.dotCover.StandaloneRunner.Tests
{
  /// <summary>The runner as its start makes it: the standalone shell's host over the entry zone, with the program's
  /// command line; the user's settings folders are kept inside the test's folder.</summary>
  [TestFixture]
  public class StandaloneRunnerTests
  {
    private string myFolder;
    private ShellBasedHost myHost;

    [SetUp]
    public void SetUp()
    {
      myFolder = Path.Combine(Path.GetTempPath(), "005-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(myFolder);
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(myFolder, "config"));
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(myFolder, "data"));
    }

    [TearDown]
    public void TearDown()
    {
      myHost?.RunMessageLoop();
      Environment.CurrentDirectory = TestContext.CurrentContext.TestDirectory;
      Directory.Delete(myFolder, true);
    }

    /// <summary>Starts the runner as its Main does, with these arguments.</summary>
    private void Start(params string[] arguments)
    {
      IHostCommandLine commandLine = new HostCommandLine(FileSystemPath.Parse(myFolder), arguments);
      myHost = new ShellBasedHost(typeof(IStandaloneRunnerEntryPointEnvZone), commandLine,
        new IJetHostMixin[] {new InitStdWindowsAppFxHostMixin(), new NativeComponentManagerProxyHostMixin(), new ActiproControlsHostMixin()});
    }

    private T Get<T>() => myHost.Shell.GetComponents<T>().Single();

    private string WriteSnapshot(string name)
    {
      var fileName = Path.Combine(myFolder, name + ".dcvr");
      new CoverageSnapshot(new[] {new CoveredMember("App.dll", "App", "Calculator", "Add", new[] {true, false})}).Write(fileName);
      return fileName;
    }

    private static CoverageConfiguration Run(string program, string arguments) => new CoverageConfiguration(new ProfileConfiguration
    {
      Argument = new StandaloneArgument {FileName = program, Arguments = arguments}, HostParameters = new LocalHostParameters(), Info = new CoverageInfo()
    });

    /// <summary>The action system's definition of the runner's action of that class.</summary>
    private static ActionDefs.ActionDef ActionOf(string name) =>
      (ActionDefs.ActionDef) new ActionManager().Defs.GetActionDef(typeof(IStandaloneRunnerEntryPointEnvZone).Assembly.GetType(name, true));

    private static void RunUntil(Func<bool> condition)
    {
      JetDispatcher.Run(() => !condition(), TimeSpan.FromSeconds(20));
      Assert.That(condition(), Is.True);
    }

    [Test]
    public void TheStartMakesTheRunnersShellWhoseLicenceCheckEndsIt()
    {
      Start();

      Assert.That(Get<IWorkspaceToolWindowManager>().GetType().Name, Is.EqualTo("StandaloneRunnerWorkspaceToolWindowManager"));
      Assert.That(Get<ICoverageConfigurationsHistory>(), Is.SameAs(Get<IOpenedSnapshotsHistory>()));
      Assert.That(Get<ThemeManager>().GetCurrentColorTheme().GetGDIColor(ThemeColor.StatusBarBackground), Is.EqualTo(SystemColors.Control));
      Assert.That(Get<UpdatesLocalInfoManager>().LastCheckedProduct, Is.SameAs(ProductDetails.DotCoverStandalone));
      var pages = Get<OptionPagesList>().Pages.Select(page => page.Name).ToList();
      Assert.That(pages, Does.Contain("DotCoverFilteringOptionsPage").And.Contain("DotCoverWebProxySettingsOptionsPage"));
      Assert.That(pages, Does.Not.Contain("FilteringOptionsPage"), "the IDE's pages are not the runner's");

      // The main menu that the shell shows: File, with exit last, and Help.
      var menu = (IActionGroupDef) ActionOf("JetBrains.dotCover.StandaloneRunner.Backend.Actions.MainMenuStandaloneActionGroup");
      Assert.That(((IActionDefWithId) menu).ActionId, Is.EqualTo(Get<IStandaloneApplicationTrait>().MainMenuActionID));
      var file = (IActionGroupDef) menu.RawChildren[0];
      Assert.That(menu.RawChildren.Select(c => ((IActionDefWithId) c).ActionId), Is.EqualTo(new[] {"FileStandaloneActionGroup", "HelpStandaloneActionGroup"}));
      Assert.That(((IActionDefWithId) file.RawChildren.Last()).ActionId, Is.EqualTo("DotCoverExitApplication"));

      // No licence is held here: the runner's policy ends the shell before its loop runs.
      myHost.RunMessageLoop();
      Assert.That(Get<ApplicationShutdownRequests>().Requested.WaitOne(0), Is.False);
      myHost = null;
    }

    [Test]
    public void ASnapshotOnTheCommandLineIsOpenedAndKeptInTheRecentList()
    {
      // Given as the user gives it, relative to the folder the runner starts in (a key starts with '/').
      var snapshot = WriteSnapshot("Nightly");
      Environment.CurrentDirectory = myFolder;
      Start("Nightly.dcvr");

      // Its window's WPF view is as far as Mono goes.
      RunUntil(() =>
      {
        Get<IHistoryManager>().Generate(32, 16, out _, out var recents);
        return recents.Select(r => r.Choice.SnapShot.FullPath).SequenceEqual(new[] {snapshot});
      });
    }

    [Test]
    public void TheHistoryKeepsARunEditedAsOneAndItsSnapshot()
    {
      Start();
      var history = Get<ICoverageConfigurationsHistory>();
      var manager = Get<IHistoryManager>();
      var slow = Run("/apps/Shop.exe", "--slow");
      var fast = Run("/apps/Shop.exe", "--fast");

      history.HandleConfigurationAdded(slow);
      history.HandleConfigurationChanged(slow, fast);
      var snapshot = WriteSnapshot("Shop");
      history.HandleConfigurationSnapshotOpened(fast, snapshot);

      manager.Generate(32, 16, out var histories, out var recents);
      Assert.That(histories.Select(h => h.Title.Value), Is.EqualTo(new[] {"/apps/Shop.exe"}));
      Assert.That(((StandaloneArgument) histories[0].Choice.Configuration.Argument).Arguments, Is.EqualTo("--fast"));
      Assert.That(recents.Select(r => r.Choice.SnapShot.FullPath), Is.EqualTo(new[] {snapshot}));
      Assert.That(((StandaloneArgument) recents[0].Choice.Configuration.Argument).Arguments, Is.EqualTo("--fast"));
    }

    [Test]
    public void TheExitActionAsksTheShellToEnd()
    {
      Start();
      var exit = ActionOf("JetBrains.dotCover.StandaloneRunner.Backend.Components.ExitApplicationAction");
      Assert.That(exit.ActionId, Is.EqualTo("DotCoverExitApplication"));
      var handler = (IExecutableAction) myHost.Shell.Create(exit.HandlerType);
      var contexts = new DataContexts();
      using var lifetime = new LifetimeDefinition();
      contexts.RegisterDataRule(lifetime.Lifetime, "Shell", DataContextComponentsEx.ComponentContainer, _ => myHost.Shell);

      Assert.That(handler.Update(contexts.Empty, new ActionPresentation(), () => false), Is.True);
      handler.Execute(contexts.Empty, () => Assert.Fail("handed on"));
      Assert.That(Get<ApplicationShutdownRequests>().Requested.WaitOne(0), Is.True);
    }
  }
}
