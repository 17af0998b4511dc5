// Stand-in for the platform's trap of logged errors in tests: from its making until it is disposed, each error logged
// (as a LoggerException with the logged exception inside) is kept, and ThrowLoggedExceptions throws those kept as one.
using System;
using JetBrains.Lifetimes;
using JetBrains.Util.Logging;

namespace JetBrains.Util.Tests
{
  public class ThrowsAccumulatedLoggerExceptions : ILogEventListener, IDisposable
  {
    private readonly Func<CompoundException> myFactory;
    private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();
    private CompoundException myLogged;

    public ThrowsAccumulatedLoggerExceptions(Func<CompoundException> factory)
    {
      myFactory = factory;
      myLogged = factory();
      LogManager.Instance.AddOmnipresentLogger(myLifetime.Lifetime, this, LoggingLevel.ERROR);
    }

    /// <summary>The errors logged since the last throw or recycle.</summary>
    public CompoundException LoggedExceptions
    {
      get
      {
        lock (this)
          return myLogged;
      }
    }

    void ILogEventListener.OnLogEvent(LogEvent logEvent)
    {
      if (!LoggingLevelEx.IsSeriousError(logEvent.Level))
        return;
      lock (this)
        myLogged.Add(new LoggerException(logEvent.Message, logEvent.OriginalException));
    }

    /// <summary>Takes the errors kept so far and starts anew.</summary>
    public CompoundException RecycleLoggedExceptions()
    {
      lock (this)
      {
        var logged = myLogged;
        myLogged = myFactory();
        return logged;
      }
    }

    /// <summary>Throws the errors kept so far, if any: first as the derived class decides, else as one exception.</summary>
    public void ThrowLoggedExceptions()
    {
      var logged = RecycleLoggedExceptions();
      if (logged.Exceptions.Count == 0)
        return;
      ThrowLoggedExceptions_ThrowSpecial(logged);
      throw logged;
    }

    protected virtual void ThrowLoggedExceptions_ThrowSpecial(CompoundException compound)
    {
    }

    public void Dispose() => myLifetime.Terminate();
  }
}
