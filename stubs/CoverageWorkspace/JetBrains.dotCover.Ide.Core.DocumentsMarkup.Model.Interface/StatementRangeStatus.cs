// Stand-in for the coverage tool's state of a statement's range in a document: as the snapshot gives it, edited since,
// or none.
namespace JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface
{
  public enum StatementRangeStatus
  {
    Normal,
    DocumentChanged,
    NullRange
  }
}
