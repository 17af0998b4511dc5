// Stand-in for the platform's popup contexts at a text control's caret or at the beginning of a line: the host's text
// control places the popups (not rebuilt), so they are contexts over the text control for their lifetime.
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;

namespace JetBrains.TextControl
{
  public static class TextControlPopupWindowContextFactoryEx
  {
    public static PopupWindowContextSource ForCaret(this TextControlPopupWindowContextEx.TextControlPopupWindowContextFactory factory) =>
      new PopupWindowContextSource(factory.CreatePopupWindowContext);

    public static PopupWindowContextSource ForBeginningOfLine(this TextControlPopupWindowContextEx.TextControlPopupWindowContextFactory factory,
      DocOffsetAndVirtual offset) =>
      new PopupWindowContextSource(factory.CreatePopupWindowContext);
  }
}
