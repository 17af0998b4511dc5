/*
 * Clears the dispatcher's async-behavior prohibition while any caller holds an allowance, and
 * restores it once none remain. Each allowance is a token tied to a caller's lifetime.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.Environment;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Threading;

namespace JetBrains.TestFramework.Components.Mode
{
  [EnvironmentComponent]
  public class AsyncBehaviorProhibited
  {
    private readonly CollectionEvents<object> Allows;
    private readonly IThreading myThreading;

    public AsyncBehaviorProhibited([NotNull] Lifetime lifetime, [NotNull] IThreading threading)
    {
      myThreading = threading;
      if (lifetime == null)
        throw new ArgumentNullException("lifetime");
      if (threading == null)
        throw new ArgumentNullException("threading");
      Allows = new CollectionEvents<object>(lifetime, "AsyncBehaviorProhibited.Allows", new HashSet<object>(), true);
      // If prohibition is off at construction, allowances are still recorded but never touch the
      // dispatcher flag.
      if (!threading.Dispatcher.IsAsyncBehaviorProhibited)
        return;
      // While the set is empty the flag stays true; the first allowance ends this bracket and
      // clears it, and the set emptying again sets it back.
      Allows.CreateIsEmpty(lifetime).WhenTrue(lifetime, lifeProhibit => lifeProhibit.AddBracket(() => threading.Dispatcher.IsAsyncBehaviorProhibited = true, () => threading.Dispatcher.IsAsyncBehaviorProhibited = false));
    }

    public void SetAsyncBehaviorAllowed([NotNull] Lifetime lifetime)
    {
      if (lifetime == null)
        throw new ArgumentNullException("lifetime");
      myThreading.Dispatcher.AssertAccess();
      lifetime.AssertEverTerminated("PushAsyncBehaviorAllowed");
      // A new object per call keeps overlapping allowances distinct in the hash set, each tied to
      // its own lifetime.
      Allows.Add(lifetime, new object());
      ReentracyGuardDiagnosticSettings.Instance.SetCaptureStackTraces(lifetime, true);
    }
  }
}
