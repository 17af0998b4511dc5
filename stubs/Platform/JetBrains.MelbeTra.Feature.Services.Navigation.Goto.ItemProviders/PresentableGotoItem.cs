// Stand-in for the go-to engine's item found by a go-to popup, as the popup shows it.
using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ItemProviders
{
  public abstract class PresentableGotoItem
  {
    /// <summary>The item of the popup's menu.</summary>
    public abstract JetPopupMenuItem Present();
  }
}
