namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  /// <summary>
  /// The context by which the local history filters its items: none, or the current file, project, type or member.
  /// </summary>
  public enum FilterContext
  {
    None,
    CurrentFile,
    CurrentProject,
    CurrentType,
    CurrentMember
  }
}
