// Stand-in for the refactoring engine's view model of the move to namespace refactoring's page (the engine is not rebuilt): the model its view shows.
namespace JetBrains.Rider.Model.Refactorings
{
  public class RdMoveToNamespaceViewModel : JetBrains.Application.UI.UIAutomation.IAutomation
  {
  }
}
