// Stand-in for the platform's last handler of a text control's actions, which the text control holds in its user data:
// given an action that no handler runs, it gives what to run instead (null: nothing).
using System;
using JetBrains.Application.DataContext;
using JetBrains.Util;
using static JetBrains.Application.UI.ActionSystem.Text.TextControlActions.Schema;

namespace JetBrains.TextControl.Actions
{
  public class TextControlActionsFinalHandler
  {
    public static readonly Key<TextControlActionsFinalHandler> TextControlActionsFinalHandlerUserDataKey =
      new Key<TextControlActionsFinalHandler>("TextControlActionsFinalHandler");

    private readonly Func<Entry, IDataContext, Action> myHandler;

    public TextControlActionsFinalHandler(Func<Entry, IDataContext, Action> handler)
    {
      myHandler = handler;
    }

    /// <summary>What to run for the action; null when nothing.</summary>
    public Action Handle(Entry action, IDataContext context) => myHandler(action, context);
  }
}
