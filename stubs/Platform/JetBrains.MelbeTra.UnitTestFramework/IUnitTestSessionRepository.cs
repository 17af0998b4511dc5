// Stand-in for the unit test framework's solution component that holds the unit test sessions.
namespace JetBrains.MelbeTra.UnitTestFramework
{
  public interface IUnitTestSessionRepository
  {
    /// <summary>The open session of the id; null when none is.</summary>
    IUnitTestSession Get(string sessionId);

    /// <summary>Fires each session opened.</summary>
    JetBrains.DataFlow.ISignal<IUnitTestSession> SessionCreated { get; }

    /// <summary>Fires each session closed.</summary>
    JetBrains.DataFlow.ISignal<IUnitTestSession> SessionDestroyed { get; }

    /// <summary>The open sessions.</summary>
    System.Collections.Generic.IEnumerable<IUnitTestSession> Query();
  }
}
