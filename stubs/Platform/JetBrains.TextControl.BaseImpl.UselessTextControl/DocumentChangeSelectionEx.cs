// Stand-in for the platform's moving of a text control's selection along an edit of its document: an offset after the
// replaced text moves by the change of length, one inside it goes to the end of the new text.
using JetBrains.DocumentModel;
using JetBrains.TextControl.Transport;

namespace JetBrains.TextControl.BaseImpl.UselessTextControl
{
  public static class DocumentChangeSelectionEx
  {
    /// <summary>The selection after the edit; null when the edit leaves it as it is.</summary>
    public static DocOffsetAndVirtualRange[] CalcSelectionOnDocumentChange(this DocumentChange change, DocOffsetAndVirtualRange[] selection)
    {
      var changed = false;
      var result = new DocOffsetAndVirtualRange[selection.Length];
      for (var i = 0; i < selection.Length; i++)
      {
        var start = Move(change, selection[i].Start);
        var end = Move(change, selection[i].End);
        changed |= start.Offset != selection[i].Start.Offset || end.Offset != selection[i].End.Offset;
        result[i] = new DocOffsetAndVirtualRange(start, end);
      }
      return changed ? result : null;
    }

    private static DocOffsetAndVirtual Move(DocumentChange change, DocOffsetAndVirtual offset)
    {
      if (offset.Offset < change.StartOffset || change.OldLength == 0 && change.NewLength == 0)
        return offset;
      if (offset.Offset >= change.StartOffset + change.OldLength)
        return new DocOffsetAndVirtual(offset.Offset + change.NewLength - change.OldLength);
      return new DocOffsetAndVirtual(change.StartOffset + change.NewLength);
    }
  }
}
