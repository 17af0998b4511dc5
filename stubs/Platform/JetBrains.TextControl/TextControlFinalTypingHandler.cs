// Stand-in for the platform's last handler of typing in a text control, which the text control holds in its user data
// and which types the character when no typing handler took it.
using System;
using JetBrains.Util;

namespace JetBrains.TextControl
{
  public class TextControlFinalTypingHandler
  {
    public static readonly Key<TextControlFinalTypingHandler> TextControlFinalTypingHandlerUserDataKey =
      new Key<TextControlFinalTypingHandler>("TextControlFinalTypingHandler");

    private readonly Action<ITypingContext> myHandler;

    public TextControlFinalTypingHandler(Action<ITypingContext> handler)
    {
      myHandler = handler;
    }

    public void Handle(ITypingContext context) => myHandler(context);
  }
}
