// Stand-in for the platform's trap of logged errors in tests: from its making until it is disposed, each error logged
// (as a LoggerException with the logged exception inside) is kept and told to ExceptionLogged, and ThrowLoggedExceptions
// throws those kept as one.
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

    /// <summary>A trap that keeps the errors in a plain compound exception.</summary>
    public ThrowsAccumulatedLoggerExceptions() : this(() => new CompoundException())
    {
    }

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
      var exception = new LoggerException(logEvent.Message, logEvent.OriginalException);
      lock (this)
        myLogged.Add(exception);
      ExceptionLogged?.Invoke(this, new ExceptionEventArgs(exception));
    }

    /// <summary>Told of each error kept, on the thread that logged it.</summary>
    public event EventHandler<ExceptionEventArgs> ExceptionLogged;

    public sealed class ExceptionEventArgs : EventArgs
    {
      public ExceptionEventArgs(Exception exception)
      {
        Exception = exception;
      }

      public Exception Exception { get; }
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
