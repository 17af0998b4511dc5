using System;
using JetBrains.Profiler.Profile;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  /// <summary>
  /// Keeps the messages of a profiling session and tells about each one added.
  /// </summary>
  public interface ILogKeeper
  {
    event Action<MessageInfo> MessageAdded;
  }
}
