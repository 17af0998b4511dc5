// Stand-in for the unit test framework's run: the tests of a launch that one task runner runs, known by its id.
using System.Collections.Generic;

namespace JetBrains.MelbeTra.UnitTestFramework.Launch
{
  public interface IUnitTestRun
  {
    string Id { get; }

    IUnitTestLaunch Launch { get; }

    IEnumerable<IUnitTestElement> Elements { get; }
  }
}
