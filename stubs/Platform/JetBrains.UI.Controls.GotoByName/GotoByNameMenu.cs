// Stand-in for the IDE's go-to popup (a host window, not rebuilt): it shows the model over the owner window, starting
// with the search text, until its lifetime ends.
using System.Windows.Forms;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;

namespace JetBrains.UI.Controls.GotoByName
{
  public class GotoByNameMenu
  {
    public GotoByNameMenu(GotoByNameMenuComponent component, LifetimeDefinition lifetimeDefinition, GotoByNameModel model, IWin32Window owner,
      GotoByNameDataConstants.SearchTextData initialText = null, PopupWindowContextSource windowContext = null)
    {
      Model = model;
      Owner = owner;
      InitialText = initialText;
      WindowContext = windowContext;
      LifetimeDefinition = lifetimeDefinition;
      component.ShownMenus.Add(this);
      lifetimeDefinition.Lifetime.OnTermination(() => component.ShownMenus.Remove(this));
    }

    public GotoByNameModel Model { get; }

    public IWin32Window Owner { get; }

    /// <summary>The text the search starts with; null for none.</summary>
    public GotoByNameDataConstants.SearchTextData InitialText { get; }

    public PopupWindowContextSource WindowContext { get; }

    /// <summary>Closing the popup terminates it.</summary>
    public LifetimeDefinition LifetimeDefinition { get; }
  }
}
