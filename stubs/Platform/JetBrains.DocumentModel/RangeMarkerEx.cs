// Stand-in for the platform's marker of a document's range: it moves with the edits before it, grows with those inside
// it, and stands no more once an edit takes in one of its ends.
using JetBrains.Util;

namespace JetBrains.DocumentModel
{
  public static class RangeMarkerEx
  {
    public static IRangeMarker CreateRangeMarker(this DocumentRange range) => new RangeMarker(range.Document, range.TextRange);

    private sealed class RangeMarker : IRangeMarker
    {
      public RangeMarker(IDocument document, TextRange range)
      {
        Document = document;
        Range = range;
        IsValid = document != null;
        if (document != null)
          document.DocumentChanged += (sender, args) => Move(args.Value);
      }

      public IDocument Document { get; }

      public TextRange Range { get; private set; }

      public bool IsValid { get; private set; }

      private void Move(DocumentChange change)
      {
        if (!IsValid)
          return;
        var delta = change.NewLength - change.OldLength;
        var changeEnd = change.StartOffset + change.OldLength;
        if (changeEnd <= Range.StartOffset)
          Range = new TextRange(Range.StartOffset + delta, Range.EndOffset + delta);
        else if (change.StartOffset >= Range.StartOffset && changeEnd <= Range.EndOffset)
          Range = new TextRange(Range.StartOffset, Range.EndOffset + delta);
        else if (change.StartOffset < Range.EndOffset)
          IsValid = false;
      }
    }
  }
}
