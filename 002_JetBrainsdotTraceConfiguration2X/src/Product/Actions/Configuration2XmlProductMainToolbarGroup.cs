/*
 * Defines an embedded action group that places the create and open actions at the front of the
 * main toolbar group.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.dotTrace.Configuration2Xml.Descriptors.Actions;

namespace JetBrains.dotTrace.Configuration2Xml.Product.Actions
{
  /// <summary>
  /// IInsertFirst puts this group's contents before other items in
  /// Configuration2XmlMainToolbarGroup.
  /// </summary>
  [ActionGroup(ActionGroupInsertStyles.Embedded)]
  public class Configuration2XmlProductMainToolbarGroup : IAction, IInsertFirst<Configuration2XmlMainToolbarGroup>
  {
    public Configuration2XmlProductMainToolbarGroup(CreateNewConfigAction create, OpenConfigAction open)
    {
    }
  }
}
