/*
 * Declares the empty action group that the application trait names as the main toolbar, and that
 * product groups insert into.
 */
using JetBrains.Application.Environment;
using JetBrains.Application.UI.ActionsRevised;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Lifetimes;

namespace JetBrains.dotTrace.Configuration2Xml.Descriptors.Actions
{
  [ActionGroup(ActionGroupInsertStyles.Submenu, Id = 2975, Text = "Main toolbar")]
  public class Configuration2XmlMainToolbarGroup : IAction
  {
  }
}
