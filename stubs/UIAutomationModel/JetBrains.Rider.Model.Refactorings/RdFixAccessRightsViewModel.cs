// Stand-in for the refactoring engine's view model of the page that fixes the access rights of the members a refactoring uses (the engine is not rebuilt): the model its view shows.
namespace JetBrains.Rider.Model.Refactorings
{
  public class RdFixAccessRightsViewModel : JetBrains.Application.UI.UIAutomation.IAutomation
  {
  }
}
