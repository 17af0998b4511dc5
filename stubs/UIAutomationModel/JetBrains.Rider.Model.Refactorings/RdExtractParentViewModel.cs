// Stand-in for the refactoring engine's view model of the extract superclass or interface refactoring's page (the engine is not rebuilt): the model its view shows.
namespace JetBrains.Rider.Model.Refactorings
{
  public class RdExtractParentViewModel : JetBrains.Application.UI.UIAutomation.IAutomation
  {
  }
}
