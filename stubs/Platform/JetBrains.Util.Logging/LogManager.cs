// Stand-in for the platform's log manager: hands each record to the listeners added for a lifetime.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Lifetimes;

namespace JetBrains.Util.Logging
{
  public class LogManager
  {
    public static readonly LogManager Instance = new LogManager();

    private readonly List<KeyValuePair<ILogEventListener, LoggingLevel>> myListeners = new List<KeyValuePair<ILogEventListener, LoggingLevel>>();

    /// <summary>The listener gets the records of every category at or above the level until the lifetime ends.</summary>
    public void AddOmnipresentLogger(Lifetime lifetime, ILogEventListener listener, LoggingLevel level)
    {
      var entry = new KeyValuePair<ILogEventListener, LoggingLevel>(listener, level);
      lock (myListeners)
        myListeners.Add(entry);
      lifetime.OnTermination(() =>
      {
        lock (myListeners)
          myListeners.Remove(entry);
      });
    }

    /// <summary>The listener gets the records at or above the level until the lifetime ends; the filters are not applied.</summary>
    public void AddOmnipresentLogger(Lifetime lifetime, ILogEventListener listener, LoggingLevel level, IFilter[] filters) => AddOmnipresentLogger(lifetime, listener, level);

    /// <summary>Starts over from the configuration: the listeners added so far are dropped.</summary>
    public void SetConfig(LogConfigModel config)
    {
      lock (myListeners)
        myListeners.Clear();
    }

    internal ILogger GetLogger(string category) => new CategoryLogger(this, category);

    private KeyValuePair<ILogEventListener, LoggingLevel>[] ListenersFor(LoggingLevel level)
    {
      lock (myListeners)
        return myListeners.Where(x => level <= x.Value).ToArray();
    }

    private class CategoryLogger : ILogger
    {
      private readonly LogManager myManager;
      private readonly string myCategory;

      public CategoryLogger(LogManager manager, string category)
      {
        myManager = manager;
        myCategory = category;
      }

      public bool IsEnabled(LoggingLevel level) => myManager.ListenersFor(level).Length > 0;

      public void Log(LoggingLevel level, string message, Exception exception = null)
      {
        foreach (var listener in myManager.ListenersFor(level))
          listener.Key.OnLogEvent(new LogEvent(level, myCategory, message, exception));
      }
    }
  }
}
