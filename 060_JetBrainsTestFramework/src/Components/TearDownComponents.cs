/*
 * Collects tear-down components and runs them: per-test tear-downs run when the owning lifetime
 * ends or when TearDownUnguarded is called, and fixture tear-downs run only through
 * FixtureTearDownUnguarded. The private methods assert that the caller is already inside the
 * shell's reentrancy guard. The public methods enter that guard and take the read lock first. Each
 * component is called inside Logger.Catch, so an exception from one is logged and the rest still
 * run.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.Shell;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Threading;
using JetBrains.Util.Logging;

namespace JetBrains.TestFramework.Components
{
  public class TearDownComponents
  {
    private readonly IEnumerable<ITearDown> myTeardowns;
    private readonly IEnumerable<IObsoleteTearDown> myObsoleteTearDowns;
    private readonly IEnumerable<IFixtureTearDown> myFixtureTeardowns;
    private readonly IShellLocks myLocks;

    public TearDownComponents(Lifetime lifetime, IEnumerable<ITearDown> teardowns, IEnumerable<IObsoleteTearDown> obsoleteteardowns, IEnumerable<IFixtureTearDown> fixtureTeardowns, IShellLocks locks)
    {
      myTeardowns = teardowns;
      myObsoleteTearDowns = obsoleteteardowns;
      myFixtureTeardowns = fixtureTeardowns;
      myLocks = locks;
      // The lifetime end action calls the guarded method directly, so that lifetime must terminate
      // inside the reentrancy guard or the assertion fails.
      lifetime.AddAction(TearDownGuarded);
    }

    [Guard(Rgc.Guarded)]
    private void TearDownGuarded()
    {
      myLocks.ReentrancyGuard.AssertGuarded();

      // ToList snapshots the components before calling them; the ITearDown components run first,
      // then the obsolete ones.
      myTeardowns.ToList().ForEach(compo => Logger.Catch(compo.TearDown));
      myObsoleteTearDowns.ToList().ForEach(compo => Logger.Catch(compo.TearDown));
    }

    [Guard(Rgc.Guarded)]
    private void FixtureTearDownGuarded()
    {
      myLocks.ReentrancyGuard.AssertGuarded();
      myFixtureTeardowns.ToList().ForEach(compo => Logger.Catch(compo.FixtureTearDown));
    }


    [Guard(Rgc.Guarded)]
    public void TearDownUnguarded()
    {
      // Enters the reentrancy guard, then the read lock, which is the state TearDownGuarded
      // asserts.
      myLocks.ReentrancyGuard.Execute("TearDown", () => myLocks.ExecuteWithReadLock(TearDownGuarded));
    }


    [Guard(Rgc.Guarded)]
    public void FixtureTearDownUnguarded()
    {
      myLocks.ReentrancyGuard.Execute("FixtureTearDown", () => myLocks.ExecuteWithReadLock(FixtureTearDownGuarded));
    }
  }
}
