// Stand-in for the refactoring engine's model of a notification about a refactoring (the engine is not rebuilt).
namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public class RefactoringNotificationModel
  {
  }
}
