/*
 * Test-environment components that change how the dispatcher and debug output behave while a
 * lifetime is alive. AsyncBehaviorAllowed keeps a set of tokens, one per caller lifetime, and
 * holds the dispatcher's async-behavior flag true while that set is non-empty. LogToDebugStream
 * detaches the default debug listener once, when it is constructed.
 * WakeUpDispatcherThreadsPeriodically uses reflection to overwrite a private static timeout on
 * JetDispatcher for the component's lifetime, then writes the saved value back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using JetBrains.Annotations;
using JetBrains.Application.Environment;
using JetBrains.Application.Threading;
using JetBrains.Collections;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Threading;

namespace JetBrains.TestFramework.Components.Mode
{
  [EnvironmentComponent]
  public class AsyncBehaviorAllowed
  {
    private readonly IThreading myThreading;
    private readonly CollectionEvents<object> myAllows;

    public AsyncBehaviorAllowed([NotNull] Lifetime lifetime, [NotNull] IThreading threading)
    {
      myThreading = threading ?? throw new ArgumentNullException(nameof(threading));
      // Each call adds a fresh object, so two callers never collapse into one entry; an entry
      // leaves the set when the lifetime it was added with ends.
      myAllows = new CollectionEvents<object>(lifetime, "AsyncBehaviorProhibited.Allows", new HashSet<object>(), true);
      // If async behavior is already allowed at construction, no subscription is made, and later
      // tokens are recorded without touching the flag.
      if (threading.Dispatcher.AsyncBehaviorAllowed.Value)
        return;
      // The flag is set true under a nested lifetime that spans exactly the period in which the
      // set holds at least one token.
      myAllows.CreateIsNotEmpty(lifetime).WhenTrue(lifetime, lifeAllowed =>
        threading.Dispatcher.AsyncBehaviorAllowed.SetValue(lifeAllowed, true));
    }

    public void SetAsyncBehaviorAllowed([NotNull] Lifetime lifetime)
    {
      // Must be called on the dispatcher thread.
      myThreading.Dispatcher.AssertAccess();
      // A lifetime that never terminates would leave its token, and so the flag, in place
      // permanently.
      lifetime.AssertEverTerminated("PushAsyncBehaviorAllowed");
      myAllows.Add(lifetime, new object());
      // Stack-trace capture for reentrancy diagnostics is tied to the same lifetime as the token.
      ReentracyGuardDiagnosticSettings.Instance.SetCaptureStackTraces(lifetime, true);
    }
  }

  [EnvironmentComponent]
  public class LogToDebugStream
  {
    public LogToDebugStream()
    {
      // Removes the listener registered under the name "Default", so Debug output and failed
      // Debug.Assert calls stop going through it.
      Debug.Listeners.Remove("Default");
    }
  }

  /// <summary>
  /// Periodically wakes up all dispatcher threads to ensure that they are not just waiting somewhere for unknown reason (like marshalling from
  /// non-dispatcher thread (e.g. iface => dispatcher => ui)), in case of solving the goal, e.g. MassChanged().
  /// </summary>
  [EnvironmentComponent]
  public class WakeUpDispatcherThreadsPeriodically
  {
    public WakeUpDispatcherThreadsPeriodically(Lifetime lifetime)
    {
      // The -1 is only a placeholder; the opening action overwrites it before the closing action
      // can read it.
      object oldvalue = -1;
      lifetime.AddBracket(() =>
      {
        // Saves the current field value so the closing action can put it back.
        oldvalue = typeof(JetDispatcher).InvokeMember("RunThreadWaitTimeout", BindingFlags.NonPublic|BindingFlags.Static|BindingFlags.GetField,
          null, null, new object[] { });
        // The value is boxed as uint to match the field's type.
        typeof(JetDispatcher).InvokeMember("RunThreadWaitTimeout", BindingFlags.NonPublic|BindingFlags.Static|BindingFlags.SetField, 
          null, null, new object[] { 256u });
      }, () =>
      {
        // Runs when the lifetime terminates and restores the saved value.
        typeof(JetDispatcher).InvokeMember("RunThreadWaitTimeout", BindingFlags.NonPublic|BindingFlags.Static|BindingFlags.SetField, 
          null, null, new object[] { oldvalue });
      });
    }
  }
}
