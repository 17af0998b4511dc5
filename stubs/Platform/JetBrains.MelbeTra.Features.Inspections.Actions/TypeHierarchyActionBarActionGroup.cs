// Stand-in for the product's toolbar of the type hierarchy's window (shown by the host).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Features.Inspections.Actions
{
  public class TypeHierarchyActionBarActionGroup : IAction
  {
  }
}
