// Stand-in for the commercial code editor's range of a snapshot's text (deleted: of no snapshot), with its positions.
namespace ActiproSoftware.Text
{
  public struct TextSnapshotRange
  {
    public TextSnapshotRange(ITextSnapshot snapshot, TextRange textRange)
    {
      Snapshot = snapshot;
      TextRange = textRange;
    }

    public static TextSnapshotRange Deleted => default;

    public ITextSnapshot Snapshot { get; }

    public TextRange TextRange { get; }

    public bool IsDeleted => Snapshot == null;

    public TextPosition StartPosition => Snapshot.OffsetToPosition(TextRange.StartOffset);

    public TextPosition EndPosition => Snapshot.OffsetToPosition(TextRange.EndOffset);

    /// <summary>Whether the ranges share some text (or touch, when one is empty).</summary>
    public bool OverlapsWith(TextSnapshotRange other) =>
      TextRange.StartOffset <= other.TextRange.EndOffset && other.TextRange.StartOffset <= TextRange.EndOffset;
  }
}
