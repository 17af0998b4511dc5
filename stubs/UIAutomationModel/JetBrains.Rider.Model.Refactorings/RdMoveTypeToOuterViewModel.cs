// Stand-in for the refactoring engine's view model of the move type to outer scope refactoring's page (the engine is not rebuilt): the model its view shows.
namespace JetBrains.Rider.Model.Refactorings
{
  public class RdMoveTypeToOuterViewModel : JetBrains.Application.UI.UIAutomation.IAutomation
  {
  }
}
