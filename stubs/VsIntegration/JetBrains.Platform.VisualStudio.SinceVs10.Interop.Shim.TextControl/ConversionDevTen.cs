// Stand-in for the IDE integration's conversion of a text control's offsets to points of Visual Studio's editor: an
// offset of the document at a modification stamp is a point of the buffer's snapshot at that stamp, followed to the
// view's current snapshot; without a stamp (or a snapshot recorded at it), a point of the current one.
using JetBrains.Application.Changes;
using JetBrains.DocumentModel;
using JetBrains.Platform.VisualStudio.SinceVs10.DocumentModel;
using JetBrains.TextControl;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;

namespace JetBrains.Platform.VisualStudio.SinceVs10.Interop.Shim.TextControl
{
  public static class ConversionDevTen
  {
    public static VirtualSnapshotPoint ToVsVirtualSnapshotPoint(DocOffsetAndVirtual offset, RunningDocumentId? maybeDocId,
      ModificationStamp? maybeModificationStamp, ITextView textView, VsDocumentInSyncMoments vsDocumentInSyncMoments)
    {
      var current = textView.TextSnapshot;
      var snapshot = maybeDocId != null && maybeModificationStamp != null
        ? vsDocumentInSyncMoments?.TryGetSnapshot(maybeDocId.Value, maybeModificationStamp.Value)
        : null;
      if (snapshot == null || snapshot == current)
        return new VirtualSnapshotPoint(new SnapshotPoint(current, offset.Offset));
      return new VirtualSnapshotPoint(new SnapshotPoint(snapshot, offset.Offset).TranslateTo(current, PointTrackingMode.Positive));
    }
  }
}
