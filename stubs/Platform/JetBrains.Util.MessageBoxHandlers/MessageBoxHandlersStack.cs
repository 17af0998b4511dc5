// Stand-in for the platform's stack of message box handlers: the handler added last answers a message box in place of
// the user, for as long as its lifetime lives. The message boxes of a console run ask it.
using System;
using System.Collections.Generic;
using JetBrains.Interop.WinApi;
using JetBrains.Lifetimes;

namespace JetBrains.Util.MessageBoxHandlers
{
  public static class MessageBoxHandlersStack
  {
    private static readonly List<Func<IntPtr, string, string, MessageBoxFlags, DialogBoxCommandId?>> ourHandlers =
      new List<Func<IntPtr, string, string, MessageBoxFlags, DialogBoxCommandId?>>();

    /// <summary>The handler gets the owner window, text, caption and flags, and answers with the button or null.</summary>
    public static void Add(Lifetime lifetime, Func<IntPtr, string, string, MessageBoxFlags, DialogBoxCommandId?> handler)
    {
      lock (ourHandlers)
        ourHandlers.Add(handler);
      lifetime.OnTermination(() =>
      {
        lock (ourHandlers)
          ourHandlers.Remove(handler);
      });
    }

    /// <summary>The answer of the handler added last, or null when there is none or it gives none.</summary>
    public static DialogBoxCommandId? TryAnswer(string text, string caption, MessageBoxFlags flags)
    {
      Func<IntPtr, string, string, MessageBoxFlags, DialogBoxCommandId?> handler;
      lock (ourHandlers)
        handler = ourHandlers.Count == 0 ? null : ourHandlers[ourHandlers.Count - 1];
      return handler?.Invoke(IntPtr.Zero, text, caption, flags);
    }
  }
}
