// Stand-in for the IDE's condition on the user's activities that the usage statistics follow (the statistics are the
// host's): told to WhenSome when a part of it is met.
using System;

namespace JetBrains.IDE.UsageStatistics
{
  public interface IActivityUsageCondition
  {
    Action<IActivityUsageCondition> WhenSome { get; set; }
  }
}
