using System;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.MsBuildRunner.Protocol.Connections
{
  // MelbeTra disable once ClassNeverInstantiated.Global
  public abstract class ConnectionPointBase
  {
    private readonly ILogger myLogger;

    protected ConnectionPointBase()
    {
      myLogger = Logger.GetLogger(GetType());
    }

    // Allocating a large shared memory file will fail with OutOfMemoryException
    // if the system is low on physical memory. Force a full garbage collection
    // and try once more. This could still go wrong if we continue to run out
    // of memory.
    protected T CreateSafetyByMemory<T>(Func<T> ctor)
    {
      try
      {
        return ctor();
      }
      catch (OutOfMemoryException e)
      {
        myLogger.LogException(LoggingLevel.VERBOSE, e, ExceptionOrigin.OuterWorld);
        // Passing true forces a full collection before returning, which frees memory before the
        // one retry.
        GC.GetTotalMemory(true);
        return ctor();
      }
    }
  }
}
