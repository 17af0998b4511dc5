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
      ide.SolutionContainer.Register(Mock.Of<ILoadCachesTask>(t => t.Task == Task.CompletedTask))
        .Register(Mock.Of<IUnitTestElementRepository>(r => r.Elements == tests));
      var detectorType = typeof(UnitTesting.ContinuousTesting.Indicator.IContinuousTestingIndicatorPresenter).Assembly
        .GetType("JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.ViewModels.IContinuousTestingIndicatorVisibilityDetector");
      var detector = ide.SolutionContainer.GetType().GetMethods().First(m => m.Name == "GetComponents" && m.IsGenericMethod)
        .MakeGenericMethod(detectorType).Invoke(ide.SolutionContainer, new object[0]);
      var visible = (IProperty<bool>) detectorType.GetProperty("IndicatorVisible")
        .GetValue(((System.Collections.IEnumerable) detector).Cast<object>().Single());

      VsCoverageIde.RunUntil(() => tests.Followed);
      Assert.That(visible.Value, Is.False);
      tests.Add(Mock.Of<IUnitTestElement>());
      VsCoverageIde.RunUntil(() => visible.Value);

      ide.Settings.SetValue((ContinuousTestingSettings s) => s.ShowStatusBarIndicator, false);
      VsCoverageIde.RunUntil(() => !visible.Value);
    }

    [Test]
    public void LaunchesPresenterTellsWhileSessionsRunTestsAndHowManyAreWaitingForTheBuild()
    {
      using var ide = new VsCoverageIde("class A { }");
      var sessionCreated = new Signal<IUnitTestSession>();
      var repository = Mock.Of<IUnitTestSessionRepository>(r => r.SessionCreated == sessionCreated);
      var presenterType = typeof(UnitTesting.ContinuousTesting.Indicator.IContinuousTestingIndicatorPresenter).Assembly
        .GetType("JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.ViewModels.CurrentLaunchesPresenter");
      var presenter = Activator.CreateInstance(presenterType, ide.Lifetime, repository, ide.Get<IShellLocks>());
      var areRunning = (IProperty<bool>) presenterType.GetProperty("AreRunning").GetValue(presenter);
      var sessions = new[] {Mock.Of<IUnitTestSession>(s => s.Lifetime == ide.Lifetime), Mock.Of<IUnitTestSession>(s => s.Lifetime == ide.Lifetime)};
      foreach (var session in sessions)
        sessionCreated.Fire(session);

      foreach (var session in sessions)
        session.Launch.Value = Mock.Of<IUnitTestLaunch>();
      VsCoverageIde.RunUntil(() => areRunning.Value);
      ide.Get<IShellLocks>().ReentrancyGuard.Execute("Tooltip", () =>
        Assert.That(((System.Collections.Generic.IReadOnlyList<JetBrains.UI.RichText.RichText>) presenterType.GetMethod("GetTooltipLines")
          .Invoke(presenter, null)).Select(line => line.Text), Is.EqualTo(new[] {"Waiting for build results in 2 sessions"})));

      sessions[0].Launch.Value = null;
      Assert.That(areRunning.Value, Is.True);
      sessions[1].Launch.Value = null;
      VsCoverageIde.RunUntil(() => !areRunning.Value);
    }

    /// <summary>The tests that the unit test framework knows.</summary>
    private sealed class Tests : ObservableCollection<IUnitTestElement>, IBindableCollection<IUnitTestElement>
    {
      /// <summary>Whether their count is followed.</summary>
      public bool Followed { get; private set; }

      public override event NotifyCollectionChangedEventHandler CollectionChanged
      {
        add { base.CollectionChanged += value; Followed = true; }
        remove => base.CollectionChanged -= value;
      }
    }
  }
}
