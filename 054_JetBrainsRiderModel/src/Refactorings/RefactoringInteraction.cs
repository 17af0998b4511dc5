namespace JetBrains.Rider.Model.Refactorings
{
  /// <summary>
  /// The refactoring that is running. No file of this part names its members, so it is bound with its owner
  /// and carries nothing of its own.
  /// </summary>
  public class RefactoringInteraction : FieldlessModel<RefactoringInteraction>
  {
  }
}
