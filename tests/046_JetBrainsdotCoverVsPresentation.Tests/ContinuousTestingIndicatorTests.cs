/*
 * Tests the internal view models behind the status bar indicator for continuous testing. They are
 * the visibility detector, the presenter of current launches, and the keeper of failed and
 * outdated tests. Their types are not public, so the tests find them by name in the presentation
 * assembly and get them from the solution container by reflection. Fake element and session
 * repositories, a completed cache-loading task and mocked result managers are registered in the
 * solution container. Events are fired on them while VsCoverageIde.RunUntil pumps until the
 * expected state shows up. SessionRun builds one session of a fixture and three tests. Tests
 * records when a handler subscribes to its changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application.UI.BindableLinq.Interfaces;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting.Settings;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Initialization;
using JetBrains.Application.Threading;
using JetBrains.MelbeTra.UnitTestFramework.Launch;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using Moq;
using NUnit.Framework;

namespace JetBrains.dotCover.Vs.Presentation.Tests
{
  [TestFixture]
  public class ContinuousTestingIndicatorTests
  {
    [Test]
    public void IndicatorIsVisibleOnceTheCachesAreLoadedWhileTestsExistAndTheSettingShowsIt()
    {
      using var ide = new VsCoverageIde("class A { }");
      var tests = new Tests();
      // The caches task is already complete, so the detector does not wait for caches to load.
      ide.SolutionContainer.Register(Mock.Of<ILoadCachesTask>(t => t.Task == Task.CompletedTask))
        .Register(Mock.Of<IUnitTestElementRepository>(r => r.Elements == tests));
      // The type is internal and found by its full name, so renaming or moving it breaks this
      // lookup.
      var detectorType = typeof(UnitTesting.ContinuousTesting.Indicator.IContinuousTestingIndicatorPresenter).Assembly
        .GetType("JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.ViewModels.IContinuousTestingIndicatorVisibilityDetector");
      // GetComponents is generic and the type is known only at run time, so the method is closed
      // over it by reflection.
      var detector = ide.SolutionContainer.GetType().GetMethods().First(m => m.Name == "GetComponents" && m.IsGenericMethod)
        .MakeGenericMethod(detectorType).Invoke(ide.SolutionContainer, new object[0]);
      var visible = (IProperty<bool>) detectorType.GetProperty("IndicatorVisible")
        .GetValue(((System.Collections.IEnumerable) detector).Cast<object>().Single());

      // Waits until a handler has subscribed to the tests' changes, so that the Add below raises
      // an event someone hears.
      VsCoverageIde.RunUntil(() => tests.Followed);
      // With no tests the indicator stays hidden, even though the caches are loaded.
      Assert.That(visible.Value, Is.False);
      tests.Add(Mock.Of<IUnitTestElement>());
      VsCoverageIde.RunUntil(() => visible.Value);

      // Turning the setting off hides the indicator again, even though a test still exists.
      ide.Settings.SetValue((ContinuousTestingSettings s) => s.ShowStatusBarIndicator, false);
      VsCoverageIde.RunUntil(() => !visible.Value);
    }

    [Test]
    public void IndicatorIsVisibleWhenTestsAlreadyExistAsTheCachesLoad()
    {
      using var ide = new VsCoverageIde("class A { }");
      // The test exists before the detector starts, so the detector must count the tests already
      // there and not only later changes.
      var tests = new Tests {Mock.Of<IUnitTestElement>()};
      ide.SolutionContainer.Register(Mock.Of<ILoadCachesTask>(t => t.Task == Task.CompletedTask))
        .Register(Mock.Of<IUnitTestElementRepository>(r => r.Elements == tests));
      var detector = Component(ide, "ViewModels.IContinuousTestingIndicatorVisibilityDetector");
      var visible = (IProperty<bool>) detector.GetType().GetProperty("IndicatorVisible").GetValue(detector);

      VsCoverageIde.RunUntil(() => tests.Followed);
      VsCoverageIde.RunUntil(() => visible.Value);
    }

    [Test]
    public void LaunchesPresenterTellsWhileSessionsRunTestsAndHowManyAreWaitingForTheBuild()
    {
      using var ide = new VsCoverageIde("class A { }");
      // The presenter learns of new sessions only through this signal.
      var sessionCreated = new Signal<IUnitTestSession>();
      var repository = Mock.Of<IUnitTestSessionRepository>(r => r.SessionCreated == sessionCreated);
      var presenterType = typeof(UnitTesting.ContinuousTesting.Indicator.IContinuousTestingIndicatorPresenter).Assembly
        .GetType("JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.ViewModels.CurrentLaunchesPresenter");
      // The arguments are passed by position, so they must match the order of the internal
      // constructor's parameters.
      var presenter = Activator.CreateInstance(presenterType, ide.Lifetime, repository, ide.Get<IShellLocks>());
      var areRunning = (IProperty<bool>) presenterType.GetProperty("AreRunning").GetValue(presenter);
      var sessions = new[] {Mock.Of<IUnitTestSession>(s => s.Lifetime == ide.Lifetime), Mock.Of<IUnitTestSession>(s => s.Lifetime == ide.Lifetime)};
      // Both sessions are announced first and get their launches afterwards.
      foreach (var session in sessions)
        sessionCreated.Fire(session);

      foreach (var session in sessions)
        session.Launch.Value = Mock.Of<IUnitTestLaunch>();
      VsCoverageIde.RunUntil(() => areRunning.Value);
      // The tooltip is read inside the shell's reentrancy guard. With two running sessions it
      // reports both as waiting for the build.
      ide.Get<IShellLocks>().ReentrancyGuard.Execute("Tooltip", () =>
        Assert.That(((System.Collections.Generic.IReadOnlyList<JetBrains.UI.RichText.RichText>) presenterType.GetMethod("GetTooltipLines")
          .Invoke(presenter, null)).Select(line => line.Text), Is.EqualTo(new[] {"Waiting for build results in 2 sessions"})));

      sessions[0].Launch.Value = null;
      // One session still has a launch, so the presenter still reports running.
      Assert.That(areRunning.Value, Is.True);
      sessions[1].Launch.Value = null;
      // Only once every launch is cleared does running turn false.
      VsCoverageIde.RunUntil(() => !areRunning.Value);
    }

    [Test]
    public void KeeperOfFailedAndOutdatedTestsCountsASessionsTestsAndFollowsTheirResults()
    {
      using var ide = new VsCoverageIde("class A { }");
      var run = new SessionRun(ide);
      var maintainer = Component(ide, "ViewModels.IFailedAndDirtyTestsMaintainer");
      // Reads the keeper's TestCounters property anew on each call and formats it for comparison.
      string Counters() => CountersText(maintainer.GetType().GetProperty("TestCounters").GetValue(maintainer));

      run.Start();
      // Example: four elements, but the fixture is not counted, so 3 tests; Failed has a failed
      // result (1 failed), and Outdated passed with the outdated flag (1 new or outdated).
      VsCoverageIde.RunUntil(() => Counters() == "3 tests, 1 failed, 1 new or outdated");
      // The task completes with the first failed test found and the session it belongs to.
      var nextFailed = (Task<JetBrains.Util.Pair<IUnitTestSession, IUnitTestElement>>) maintainer.GetType().GetMethod("GetNextFailedTestAsync").Invoke(maintainer, null);
      VsCoverageIde.RunUntil(() => nextFailed.IsCompleted);
      Assert.That((nextFailed.Result.First, nextFailed.Result.Second), Is.EqualTo((run.Session, run.Failed)));
      // A passed result for the failed test takes the failed count to 0 and leaves the other
      // counts as they were.
      run.ResultUpdated.Fire(new UnitTestResultEventArgs(run.Failed, run.Session, new UnitTestResult(UnitTestStatus.Success)));
      VsCoverageIde.RunUntil(() => Counters() == "3 tests, 0 failed, 1 new or outdated");
      // Taking the outdated test out of the session lowers both the total and the outdated count.
      run.Elements.Remove(run.Outdated);
      VsCoverageIde.RunUntil(() => Counters() == "2 tests, 0 failed, 0 new or outdated");
    }

    [Test]
    public void KeeperCountsATestReportedAgainAsFailedAndOutdatedOnlyAsOutdated()
    {
      using var ide = new VsCoverageIde("class A { }");
      var run = new SessionRun(ide);
      var maintainer = Component(ide, "ViewModels.IFailedAndDirtyTestsMaintainer");
      string Counters() => CountersText(maintainer.GetType().GetProperty("TestCounters").GetValue(maintainer));
      run.Start();
      VsCoverageIde.RunUntil(() => Counters() == "3 tests, 1 failed, 1 new or outdated");

      // The outdated test fails and the framework reports it again.
      run.Results.Setup(r => r.GetResult(run.Outdated, run.Session)).Returns(new UnitTestResult(UnitTestStatus.Failed, true));
      // The outdated test now has a failed result with the outdated flag and is added to the
      // session's elements a second time.
      run.Elements.Add(run.Outdated);
      // An update on another test makes the keeper count again.
      run.ResultUpdated.Fire(new UnitTestResultEventArgs(run.Failed, run.Session, new UnitTestResult(UnitTestStatus.Success)));
      // The total stays 3 despite the repeated element, and the outdated test that failed counts
      // only as outdated, so failed is 0.
      VsCoverageIde.RunUntil(() => Counters() == "3 tests, 0 failed, 1 new or outdated");
    }

    /// <summary>
    /// Resolves an internal type by its name under the indicator's namespace in the presentation
    /// assembly.
    /// </summary>
    private static Type Internal(string name) => typeof(UnitTesting.ContinuousTesting.Indicator.IContinuousTestingIndicatorPresenter).Assembly
      .GetType("JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator." + name);

    /// <summary>The solution's one component of the part's internal type.</summary>
    private static object Component(VsCoverageIde ide, string type) => ((System.Collections.IEnumerable) ide.SolutionContainer.GetType().GetMethods()
      .First(m => m.Name == "GetComponents" && m.IsGenericMethod).MakeGenericMethod(Internal(type)).Invoke(ide.SolutionContainer, new object[0])).Cast<object>().Single();

    /// <summary>
    /// The argument is a property object whose Value holds the counters, and every member is read
    /// by name through reflection.
    /// </summary>
    private static string CountersText(object property)
    {
      var value = property.GetType().GetProperty("Value").GetValue(property);
      int Count(string name) => (int) value.GetType().GetProperty(name).GetValue(value);
      // Example: Total 3, Failed 1, Dirty 1 give "3 tests, 1 failed, 1 new or outdated".
      return $"{Count("Total")} tests, {Count("Failed")} failed, {Count("Dirty")} new or outdated";
    }

    /// <summary>A session of a fixture's three tests, one failed, one passed and one outdated, which the unit test framework
    /// opens once its caches are loaded and tests exist (so the indicator is shown).</summary>
    private sealed class SessionRun
    {
      private readonly VsCoverageIde myIde;
      /// <summary>
      /// Registered below as the session repository's SessionCreated; Start fires it with Session.
      /// </summary>
      private readonly Signal<IUnitTestSession> mySessionCreated = new Signal<IUnitTestSession>();
      /// <summary>
      /// Registered as the element repository's elements; Start adds the fixture to it.
      /// </summary>
      private readonly Tests myTests = new Tests();
      private readonly IUnitTestElement myFixture;

      public SessionRun(VsCoverageIde ide)
      {
        myIde = ide;
        // Every element gets the same id, built from the solution's project; Single throws unless
        // the solution has exactly one project.
        var id = new UnitTestElementId(ide.Solution.Projects.Single(), null);
        // The fixture has a one-slot Children array and each test an empty one; the expected
        // counts cover three of the four elements.
        var fixture = myFixture = Mock.Of<IUnitTestElement>(e => e.Id == id && e.IsValid() && e.Children == new IUnitTestElement[1]);
        IUnitTestElement Test() => Mock.Of<IUnitTestElement>(e => e.Id == id && e.Parent == fixture && e.IsValid() && e.Children == new IUnitTestElement[0]);
        Failed = Test();
        Outdated = Test();
        var passed = Test();
        // The session's own element list; the tests change it to add or remove tests.
        Elements = new ObservableCollection<IUnitTestElement> {fixture, Failed, passed, Outdated};
        Session = Mock.Of<IUnitTestSession>(s => s.Lifetime == ide.Lifetime && s.Elements == Elements);
        var results = Results;
        // Success is the default result. The setups below for Failed and Outdated take over for
        // those elements, because Moq uses the last setup that matches.
        results.Setup(r => r.GetResult(It.IsAny<IUnitTestElement>(), Session)).Returns(new UnitTestResult(UnitTestStatus.Success));
        results.Setup(r => r.GetResult(Failed, Session)).Returns(new UnitTestResult(UnitTestStatus.Failed));
        // A passed result with the flag set to true is what the counters report as new or
        // outdated.
        results.Setup(r => r.GetResult(Outdated, Session)).Returns(new UnitTestResult(UnitTestStatus.Success, true));
        results.Setup(r => r.UnitTestResultUpdated).Returns(ResultUpdated);
        // The session repository returns no existing sessions from Query, so the fired session is
        // the only one the keeper learns of.
        ide.SolutionContainer.Register(Mock.Of<ILoadCachesTask>(t => t.Task == Task.CompletedTask))
          .Register(Mock.Of<IUnitTestElementRepository>(r => r.Elements == myTests))
          .Register(Mock.Of<IUnitTestSessionRepository>(r => r.SessionCreated == mySessionCreated && r.Query() == new IUnitTestSession[0]))
          .Register(results.Object);
      }

      public IUnitTestSession Session { get; }
      public ObservableCollection<IUnitTestElement> Elements { get; }
      public IUnitTestElement Failed { get; }
      public IUnitTestElement Outdated { get; }
      public Signal<UnitTestResultEventArgs> ResultUpdated { get; } = new Signal<UnitTestResultEventArgs>();
      public Mock<IUnitTestResultManager> Results { get; } = new Mock<IUnitTestResultManager>();

      /// <summary>Lets the framework find the tests, and opens the session once the indicator is shown and the keeper's
      /// routine waits for the sessions' changes.</summary>
      public void Start()
      {
        var detector = Component(myIde, "ViewModels.IContinuousTestingIndicatorVisibilityDetector");
        var indicatorVisible = (IProperty<bool>) detector.GetType().GetProperty("IndicatorVisible").GetValue(detector);
        // The fixture is added only after a handler has subscribed, so its arrival is heard.
        VsCoverageIde.RunUntil(() => myTests.Followed);
        myTests.Add(myFixture);
        VsCoverageIde.RunUntil(() => indicatorVisible.Value);
        var keeper = Component(myIde, "ViewModels.IFailedAndDirtyTestsMaintainer");
        // The field is private and read by name. The wait ends once the thread's state has the
        // WaitSleepJoin bit, and also while the field is still null, since a null state does not
        // compare as equal to zero.
        var routine = keeper.GetType().GetField("myRoutineThread", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        VsCoverageIde.RunUntil(() => (((System.Threading.Thread) routine.GetValue(keeper))?.ThreadState & System.Threading.ThreadState.WaitSleepJoin) != 0);
        // Fired only after the waits above, when the indicator is shown and the keeper's routine
        // is waiting.
        mySessionCreated.Fire(Session);
      }
    }

    /// <summary>The tests that the unit test framework knows.</summary>
    private sealed class Tests : ObservableCollection<IUnitTestElement>, IBindableCollection<IUnitTestElement>
    {
      /// <summary>Whether their count is followed.</summary>
      public bool Followed { get; private set; }

      /// <summary>
      /// Adding a handler marks the collection as followed, and removing one does not clear the
      /// mark.
      /// </summary>
      public override event NotifyCollectionChangedEventHandler CollectionChanged
      {
        add { base.CollectionChanged += value; Followed = true; }
        remove => base.CollectionChanged -= value;
      }
    }
  }
}
