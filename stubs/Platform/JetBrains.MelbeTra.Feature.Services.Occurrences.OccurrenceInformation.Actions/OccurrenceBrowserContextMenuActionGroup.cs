// Stand-in for the product's group of the actions of an occurrence browser's context menu (shown by the host).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation.Actions
{
  public class OccurrenceBrowserContextMenuActionGroup : IAction
  {
  }
}
