// Stand-in for the platform's maker of popup contexts over a text control: the host places the popups (not rebuilt), so
// a context is one over the text control for the lifetime.
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;

namespace JetBrains.TextControl
{
  public class TextControlPopupWindowContextFactory : ITextControlPopupWindowContextFactory
  {
    public TextControlPopupWindowContextFactory(ITextControl textControl, IShellLocks locks, IActionManager actionManager)
    {
      TextControl = textControl;
    }

    public ITextControl TextControl { get; }

    public PopupWindowContext CreatePopupWindowContext(Lifetime lifetime) => new PopupWindowContext(lifetime);
  }
}
