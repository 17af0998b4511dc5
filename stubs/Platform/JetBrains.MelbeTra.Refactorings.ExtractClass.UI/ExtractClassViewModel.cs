// Stand-in for the refactoring engine's view model of the extract class refactoring's page (the engine is not rebuilt): the model its view shows.
namespace JetBrains.MelbeTra.Refactorings.ExtractClass.UI
{
  public class ExtractClassViewModel : JetBrains.Application.UI.UIAutomation.IAutomation
  {
  }
}
