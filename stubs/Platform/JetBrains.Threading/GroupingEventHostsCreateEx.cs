// Stand-in for the platform's grouping event made through the hosts by the contract of the thread it fires on.
using System;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;

namespace JetBrains.Threading
{
  public static class GroupingEventHostsCreateEx
  {
    public static GroupingEvent CreateEvent(this GroupingEventHosts hosts, Lifetime lifetime, string name, TimeSpan interval, Rgc contract,
      Action action) =>
      hosts[contract].CreateEvent(lifetime, name, interval, contract, action);
  }
}
