// Stand-in for the unit test framework's run of tests being set up: the tests, then the host that runs them, then the
// session they run in, which starts the run as the framework that made it does.
using System;

namespace JetBrains.MelbeTra.UnitTestFramework.Session
{
  public sealed class UnitTestRun
  {
    private readonly Action<UnitTestRun> myStart;

    public UnitTestRun(UnitTestElements elements, Action<UnitTestRun> start)
    {
      Elements = elements;
      myStart = start;
    }

    public UnitTestElements Elements { get; }

    public IHostProvider Provider { get; private set; }

    public IUnitTestSession TargetSession { get; private set; }

    public UnitTestRun Using(IHostProvider provider)
    {
      Provider = provider;
      return this;
    }

    public UnitTestRun In => this;

    /// <summary>Starts the run in the session.</summary>
    public void Session(IUnitTestSession session)
    {
      TargetSession = session;
      myStart(this);
    }
  }
}
