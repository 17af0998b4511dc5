// Stand-in for the unit test framework's state of a session: its name (its id), whether it runs nothing now, and the
// tests excluded from it.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.UnitTestFramework.Criteria;

namespace JetBrains.MelbeTra.UnitTestFramework
{
  public static class UnitTestSessionEx
  {
    private sealed class State
    {
      public readonly IProperty<bool> IsIdle = new Property<bool>("UnitTestSession.IsIdle", true);
      public readonly List<IUnitTestElementCriterion> Excluded = new List<IUnitTestElementCriterion>();
    }

    private static readonly ConditionalWeakTable<IUnitTestSession, State> ourStates = new ConditionalWeakTable<IUnitTestSession, State>();

    extension(IUnitTestSession session)
    {
      public IProperty<string> Name => new Property<string>("UnitTestSession.Name", session.Id);

      /// <summary>True while the session runs no tests.</summary>
      public IProperty<bool> IsIdle => ourStates.GetOrCreateValue(session).IsIdle;

      /// <summary>Takes the tests that the criterion picks out of the session.</summary>
      public void ExcludeElementsMatching(IUnitTestElementCriterion criterion, IUnitTestElementCriterionEvaluator evaluator) =>
        ourStates.GetOrCreateValue(session).Excluded.Add(criterion);
    }
  }
}
