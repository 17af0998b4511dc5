// Stand-in for the unit test framework's session: the tests the user put in it.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.UnitTestFramework
{
  public interface IUnitTestSession
  {
    IEnumerable<IUnitTestElement> Elements { get; }

    string Id { get; }

    /// <summary>Ends when the session is closed.</summary>
    JetBrains.Lifetimes.Lifetime Lifetime { get; }
  }
}
