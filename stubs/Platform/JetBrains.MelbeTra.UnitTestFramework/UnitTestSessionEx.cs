// Stand-in for the unit test framework's state of a session: its name (its id), whether it runs nothing now, its
// continuous testing, the launch that runs it, and the tests excluded from it.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.UnitTestFramework.ContinuousTesting;
using JetBrains.MelbeTra.UnitTestFramework.Criteria;

namespace JetBrains.MelbeTra.UnitTestFramework
{
  public static class UnitTestSessionEx
  {
    private sealed class State
    {
      public readonly IProperty<bool> IsIdle = new Property<bool>("UnitTestSession.IsIdle", true);
      public readonly IProperty<bool> ContinuousTestingIsOn = new Property<bool>("UnitTestSession.ContinuousTestingIsOn", false);
      public readonly IProperty<ContinuousTestingMode> ContinuousTestingMode =
        new Property<ContinuousTestingMode>("UnitTestSession.ContinuousTestingMode", UnitTestFramework.ContinuousTesting.ContinuousTestingMode.Off);
      public readonly IProperty<JetBrains.MelbeTra.UnitTestFramework.Launch.IUnitTestLaunch> Launch =
        new Property<JetBrains.MelbeTra.UnitTestFramework.Launch.IUnitTestLaunch>("UnitTestSession.Launch");
      public readonly List<IUnitTestElementCriterion> Excluded = new List<IUnitTestElementCriterion>();
    }

    private static readonly ConditionalWeakTable<IUnitTestSession, State> ourStates = new ConditionalWeakTable<IUnitTestSession, State>();

    extension(IUnitTestSession session)
    {
      public IProperty<string> Name => new Property<string>("UnitTestSession.Name", session.Id);

      /// <summary>True while the session runs no tests.</summary>
      public IProperty<bool> IsIdle => ourStates.GetOrCreateValue(session).IsIdle;

      /// <summary>True while continuous testing runs the session's tests.</summary>
      public IProperty<bool> ContinuousTestingIsOn => ourStates.GetOrCreateValue(session).ContinuousTestingIsOn;

      /// <summary>How continuous testing runs the session's tests; Off by default.</summary>
      public IProperty<ContinuousTestingMode> ContinuousTestingMode => ourStates.GetOrCreateValue(session).ContinuousTestingMode;

      /// <summary>The launch that runs the session's tests; null while none does.</summary>
      public IProperty<JetBrains.MelbeTra.UnitTestFramework.Launch.IUnitTestLaunch> Launch => ourStates.GetOrCreateValue(session).Launch;

      /// <summary>Takes the tests that the criterion picks out of the session.</summary>
      public void ExcludeElementsMatching(IUnitTestElementCriterion criterion, IUnitTestElementCriterionEvaluator evaluator) =>
        ourStates.GetOrCreateValue(session).Excluded.Add(criterion);
    }
  }
}
