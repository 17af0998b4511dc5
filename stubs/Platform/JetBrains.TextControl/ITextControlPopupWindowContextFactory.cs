// Stand-in for the platform's maker of popup contexts over a text control.
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;

namespace JetBrains.TextControl
{
  public interface ITextControlPopupWindowContextFactory
  {
    PopupWindowContext CreatePopupWindowContext(Lifetime lifetime);
  }
}
