// Stand-in for the product's presenter of the occurrences it applies to, as items of popup menus.
using JetBrains.Application.UI.Controls.JetPopupMenu;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public interface IOccurrencePresenter
  {
    bool Present(IMenuItemDescriptor descriptor, IOccurrence occurrence, OccurrencePresentationOptions options);

    bool IsApplicable(IOccurrence occurrence);
  }
}
