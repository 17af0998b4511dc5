// Stand-in for the platform's maker of popup contexts of a text control: a context for popups over the text control,
// for as long as the lifetime lasts.
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;

namespace JetBrains.TextControl
{
  public static class TextControlPopupWindowContextEx
  {
    extension(ITextControl textControl)
    {
      public TextControlPopupWindowContextFactory PopupWindowContextFactory => new TextControlPopupWindowContextFactory(textControl);
    }

    public sealed class TextControlPopupWindowContextFactory
    {
      public TextControlPopupWindowContextFactory(ITextControl textControl)
      {
        TextControl = textControl;
      }

      public ITextControl TextControl { get; }

      public PopupWindowContext CreatePopupWindowContext(Lifetime lifetime) => new PopupWindowContext(lifetime);
    }
  }
}
