/*
 * Unit tests of test shell components built by hand. The tests cover teardown order and error
 * handling, counting of async allowances, skipping of first-run handlers, and nesting of file
 * system tracker scopes. Each test builds its own components and lifetimes, so none needs a
 * running shell.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application.FileSystemTracker;
using JetBrains.Application.Shell;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.TestFramework.Components;
using JetBrains.TestFramework.Components.Mode;
using JetBrains.TestFramework.Utils;
using NUnit.Framework;

namespace JetBrains.TestFramework.Tests
{
  [TestFixture]
  public class TestShellComponentsTests
  {
    /// <summary>
    /// Logs each teardown kind it receives with its name, and throws after logging when made to
    /// fail.
    /// </summary>
    private class Recorder : ITearDown, IObsoleteTearDown, IFixtureTearDown
    {
      private readonly List<string> myLog;
      private readonly string myName;
      private readonly bool myFails;

      public Recorder(List<string> log, string name, bool fails = false)
      {
        myLog = log;
        myName = name;
        myFails = fails;
      }

      void ITearDown.TearDown() => Run("test " + myName);

      void IObsoleteTearDown.TearDown() => Run("obsolete " + myName);

      void IFixtureTearDown.FixtureTearDown() => Run("fixture " + myName);

      private void Run(string what)
      {
        // The log entry is written before the throw, so a failing call still shows in the order.
        myLog.Add(what);
        if (myFails)
          throw new InvalidOperationException(what);
      }
    }

    [Test]
    public void TeardownsRunUnderTheGuardAndOneFailureStopsNoOther()
    {
      var log = new List<string>();
      var failing = new Recorder(log, "a", true);
      var other = new Recorder(log, "b");
      var definition = new LifetimeDefinition();
      // The failing recorder is registered for test and fixture teardown, but not for the obsolete
      // kind.
      var components = new TearDownComponents(definition.Lifetime, new ITearDown[] {failing, other}, new IObsoleteTearDown[] {other},
        new IFixtureTearDown[] {failing, other}, new ShellLocks());
      // The listener catches exceptions logged while it lives, so the failures are counted instead
      // of failing the test.
      using (var trap = new TestLoggerListener())
      {
        components.TearDownUnguarded();
        // Trace: "test a" throws, yet "test b" still runs, and obsolete teardowns follow the test
        // ones.
        Assert.That(log, Is.EqualTo(new[] {"test a", "test b", "obsolete b"}));
        components.FixtureTearDownUnguarded();
        Assert.That(log, Is.EqualTo(new[] {"test a", "test b", "obsolete b", "fixture a", "fixture b"}));
        // Two failures are logged, one from "test a" and one from "fixture a".
        Assert.That(trap.RecycleLoggedExceptions().Exceptions, Has.Count.EqualTo(2));
      }
    }

    [Test]
    public void AsyncBehaviorIsAllowedWhileAnAllowanceLasts()
    {
      var threading = new ShellThreading();
      // Starts with async behaviour off, so turning it on can be seen.
      threading.Dispatcher.AsyncBehaviorAllowed.Value = false;
      Lifetime.Using(lifetime =>
      {
        var mode = new AsyncBehaviorAllowed(lifetime, threading);
        var first = new LifetimeDefinition();
        var second = new LifetimeDefinition();
        mode.SetAsyncBehaviorAllowed(first.Lifetime);
        mode.SetAsyncBehaviorAllowed(second.Lifetime);
        // Async stays allowed while any allowance lives; ending the first of two does not turn it
        // off.
        first.Terminate();
        Assert.That(threading.Dispatcher.AsyncBehaviorAllowed.Value, Is.True);
        second.Terminate();
        // It goes back to off only when the last allowance ends.
        Assert.That(threading.Dispatcher.AsyncBehaviorAllowed.Value, Is.False);
        // An eternal lifetime is refused, since such an allowance could never end.
        Assert.That(() => mode.SetAsyncBehaviorAllowed(Lifetime.Eternal), Throws.InvalidOperationException);
      });
    }

    private class FirstRunHandler : IOneTimeInitializationHandler
    {
      public int Runs;

      public void OneTimeInitialize(Lifetime lifetime) => Runs++;
    }

    [Test]
    public void TestShellNeverRunsTheFirstRunHandlers()
    {
      var handler = new FirstRunHandler();
      // The manager is made and its lifetime ended, and the handler it was given is never run.
      Lifetime.Using(lifetime => new TestOneTimeInitializationManager(lifetime, new[] {handler}, null, null, null));

      Assert.That(handler.Runs, Is.EqualTo(0));
    }

    [Test]
    public void TrackerScopesRestoreTheStateBeforeThem()
    {
      Lifetime.Using(lifetime =>
      {
        IFileSystemTracker tracker = new FileSystemTracker(lifetime);
        // Disable and Enable each restore, on dispose, the state they found, so nested scopes
        // unwind in order.
        using (tracker.Disable())
        {
          using (tracker.Enable())
            Assert.That(tracker.Enabled, Is.True);
          Assert.That(tracker.Enabled, Is.False);
        }
        Assert.That(tracker.Enabled, Is.True);
      });
    }
  }
}
