/*
 * Collects profiler messages in a locked list, replaces the text of one known HResult with a
 * readable explanation, and raises MessageAdded after each addition.
 */
using JetBrains.Profiler.Profile;
using JetBrains.Util;
using JetBrains.Util.Logging;
using System;
using System.Collections.Generic;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  public class LogKeeper : ILogKeeper
  {
    private static readonly ILogger ourLogger = Logger.GetLogger(typeof(LogKeeper));
    private readonly List<MessageInfo> myMessages = new List<MessageInfo>();

    private const string ModMessage =
      "Unable to profile the application: .NET Framework v1.x/v2.0/v3.x is not supported by the timeline " +
      "profiling mode. Please use another mode (e.g., sampling) to profile the application.";

    /// <summary>
    /// Starts with an empty handler, so it can be invoked without a null check even when nobody has
    /// subscribed.
    /// </summary>
    public event Action<MessageInfo> MessageAdded = info => { };

    public IEnumerable<MessageInfo> Messages
    {
      get
      {
        lock (myMessages)
        {
          // Returns a copy, so callers can enumerate it while other threads add messages.
          return myMessages.ToArray();
        }
      }
    }

    public bool HasMessages
    {
      get
      {
        lock (myMessages)
        {
          return !myMessages.IsEmpty();
        }
      }
    }

    public void AddMessage(MessageInfo message)
    {
      ourLogger.Info("Add new message [" + message.Message + "]");
      lock (myMessages)
      {
        DecodeMessage(message);
        myMessages.Add(message);
      }
      // Raised outside the lock, so handlers never run while the list is locked.
      MessageAdded(message);
    }

    private static void DecodeMessage(MessageInfo message)
    {
      if (message.HResult == 0xA1CE0001)
        message.Message = ModMessage;
    }
  }
}
