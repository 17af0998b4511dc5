// Stand-in for the platform's logging that is set up only while tracing is on: handlers for a lifetime, and a
// collection's changes written to the log.
using System;
using JetBrains.DataFlow;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Application.Logging
{
  public static class LoggerLifetimeEx
  {
    /// <summary>Calls the handler with the lifetime when the logger traces (the stand-in's level is fixed for the run).</summary>
    public static void WhenTraceEnabled(this ILogger logger, Lifetime lifetime, IShellLocks locks, Action<Lifetime> handler)
    {
      if (logger.IsTraceEnabled())
        handler(lifetime);
    }

    /// <summary>Writes each item added to or removed from the collection to the log as a trace, while the lifetime lives.</summary>
    public static void LogChanges<T>(this ICollectionEvents<T> collection, Lifetime lifetime, ILogger logger) =>
      collection.AddRemove.Advise(lifetime, args => logger.Trace((args.IsAdding ? "Added: " : "Removed: ") + args.Value));
  }
}
