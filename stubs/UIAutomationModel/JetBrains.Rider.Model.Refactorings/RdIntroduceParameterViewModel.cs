// Stand-in for the refactoring engine's view model of the introduce parameter refactoring's page (the engine is not rebuilt): the model its view shows.
namespace JetBrains.Rider.Model.Refactorings
{
  public class RdIntroduceParameterViewModel : JetBrains.Application.UI.UIAutomation.IAutomation
  {
  }
}
