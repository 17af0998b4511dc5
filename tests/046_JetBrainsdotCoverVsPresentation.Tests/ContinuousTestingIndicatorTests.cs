using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application.UI.BindableLinq.Interfaces;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting.Settings;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Initialization;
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
