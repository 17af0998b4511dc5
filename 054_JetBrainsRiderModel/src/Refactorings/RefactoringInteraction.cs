using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model.Refactorings
{
  /// <summary>
  /// The refactoring that is running. No file of this part names its members, so it is bound with its owner
  /// and carries nothing of its own.
  /// </summary>
  public class RefactoringInteraction : RdBindableBase
  {
    public static RefactoringInteraction Read(SerializationCtx ctx, UnsafeReader reader) => new RefactoringInteraction();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RefactoringInteraction value)
    {
    }
  }
}
