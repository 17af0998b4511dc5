namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The code structure tree of the current file: a submodel of the solution model (member
  /// "codeStructureTree"). No file of this part names its members, so it is bound with the solution and
  /// carries nothing of its own.
  /// </summary>
  public class CodeStructureTree : FieldlessModel<CodeStructureTree>
  {
  }
}
