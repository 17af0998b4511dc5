namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.TypeBrowser
{
  /// <summary>
  /// A member of a selected type, kept either as parsed parts or as raw text.
  /// </summary>
  public interface ISelectionTypeMemberData
  {
  }
}
