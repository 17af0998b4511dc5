/*
 * Replaces a multi-selection broker's selections with the given document ranges, each converted to
 * a pair of VS virtual snapshot points. It adds every new selection, makes the last one primary,
 * then removes each earlier selection that is not in the new set. The result is true only if
 * setting the primary and every removal succeeded.
 */
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Changes;
using JetBrains.DocumentModel;
using JetBrains.Platform.VisualStudio.SinceVs10.DocumentModel;
using JetBrains.Platform.VisualStudio.SinceVs10.Interop.Shim.TextControl;
using JetBrains.TextControl.Transport;
using Microsoft.VisualStudio.Text;

namespace JetBrains.Platform.VisualStudio.SinceVs16.TextControl
{
  public static class MultiSelectionBrokerEx
  {
    public static bool TrySetSelections(
      [NotNull] this IMultiSelectionBroker broker,
      System.Collections.Generic.IList<DocOffsetAndVirtualRange> ranges,
      VsDocumentInSyncMoments vsDocumentInSyncMoments,
      RunningDocumentId? maybeDocId,
      ModificationStamp? maybeModificationStamp
    )
    {
      // Taken before any selection is added, so it holds only the selections that existed on
      // entry.
      var existingVsSelections = new System.Collections.Generic.HashSet<Selection>(broker.AllSelections);
      
      var newVsSelections = ranges
        .Select(range =>
        {
          var vsTextRangeStart =
            ConversionDevTen.ToVsVirtualSnapshotPoint(
              range.Start, maybeDocId, maybeModificationStamp, broker.TextView, vsDocumentInSyncMoments);
          var vsTextRangeEnd =
            ConversionDevTen.ToVsVirtualSnapshotPoint(
              range.End, maybeDocId, maybeModificationStamp, broker.TextView, vsDocumentInSyncMoments);
          return new Selection(vsTextRangeStart, vsTextRangeEnd);
        })
        .ToArray();

      foreach (var selection in newVsSelections)
      {
        broker.AddSelection(selection);
        
        // Dropping a selection that is both old and new keeps the removal loop from deleting it.
        existingVsSelections.Remove(selection);
      }

      // ranges must not be empty, because Last throws on an empty array; the caller in this
      // document passes only multi-range lists.
      var result = broker.TrySetAsPrimarySelection(newVsSelections.Last());
      
      foreach (var selection in existingVsSelections)
      {
        // &= records any failure but still tries to remove every remaining selection.
        result &= broker.TryRemoveSelection(selection);
      }

      return result;
    }
  }
}
