// Stand-in for the commercial code editor's change to its document's text: replacements of ranges of one snapshot,
// made in the document when applied.
namespace ActiproSoftware.Text
{
  public interface ITextChange
  {
    TextChangeType Type { get; }

    void ReplaceText(TextSnapshotRange snapshotRange, string text);

    /// <summary>Makes the replacements in the document (a new snapshot); false when the document is read-only.</summary>
    bool Apply();
  }
}
