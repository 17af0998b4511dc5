/*
 * Stands in for a grouping event in tests: Fire only records that it was called, and the test
 * triggers the real work by calling InvokeCallback.
 */
using System;
using JetBrains.Application.Threading.GroupingEvents;
using NUnit.Framework;

namespace JetBrains.TestFramework.Utils
{
  public class GroupingEventStub : IGroupingEvent
  {
    private readonly bool myCheckFireInvoked;
    private readonly Action myCallback;
    public bool FireInvoked { get; private set; }

    public GroupingEventStub(Action callback, bool checkFireInvoked)
    {
      myCheckFireInvoked = checkFireInvoked;
      myCallback = callback;
    }

    public void Fire()
    {
      FireInvoked = true;
    }

    public void InvokeCallback()
    {
      // When checking is on, Fire must have been called since the last invocation; the flag is
      // then reset, so each Fire allows one callback.
      Assert.True(!myCheckFireInvoked || FireInvoked);
      FireInvoked = false;
      myCallback();
    }
  }
}
