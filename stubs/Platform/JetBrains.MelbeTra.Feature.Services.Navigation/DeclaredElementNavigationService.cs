// Stand-in for the IDE's navigation to a declared element's declaration (the IDE opens the editor; nothing to open
// here): the elements asked for, in order.
using System.Collections.Generic;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.IDE;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Feature.Services.Navigation
{
  public class DeclaredElementNavigationService
  {
    public List<IDeclaredElement> Navigated { get; } = new List<IDeclaredElement>();

    public virtual bool Navigate(IDeclaredElement element, PopupWindowContextSource windowContext, bool transferFocus,
      object occurrencePresentationOptions = null, TabOptions tabOptions = default)
    {
      Navigated.Add(element);
      return true;
    }
  }
}
