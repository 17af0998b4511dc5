// Stand-in for the platform's marker of a range of a document that moves with the document's edits.
namespace JetBrains.DocumentModel
{
  public interface IRangeMarker
  {
    IDocument Document { get; }

    /// <summary>The range's offsets now.</summary>
    JetBrains.Util.TextRange Range { get; }

    bool IsValid { get; }
  }
}
