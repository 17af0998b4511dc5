// Stand-in for the product's group of actions of the references hierarchy (of projects and assemblies), which actions
// insert themselves into.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Features.Inspections.ReferencesHierarchy
{
  [ActionGroup(ActionGroupInsertStyles.Embedded)]
  public class ReferencesHierarchyActionGroup : IAction
  {
  }
}
