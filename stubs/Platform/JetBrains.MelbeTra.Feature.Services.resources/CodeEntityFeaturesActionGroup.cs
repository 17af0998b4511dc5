// Stand-in for the product's action group of the features of a code entity (in its context menus).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Feature.Services.resources
{
  [ActionGroup("CodeEntityFeatures", ActionGroupInsertStyles.Embedded)]
  public class CodeEntityFeaturesActionGroup : IAction
  {
  }
}
