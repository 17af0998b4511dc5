// Stand-in for the IDE integration's setting of a text control's selection in its view of Visual Studio's editor: the
// last range is selected (from its start to its end, where the caret goes), the collapsed regions over it expanded.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Changes;
using JetBrains.DocumentModel;
using JetBrains.Platform.VisualStudio.SinceVs10.DocumentModel;
using JetBrains.Platform.VisualStudio.SinceVs10.Interop.Shim.TextControl;
using JetBrains.TextControl.Transport;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Outlining;

namespace JetBrains.Platform.VisualStudio.SinceVs10.TextControl.TextControlComponents
{
  public class VsTextControlSelectionController
  {
    private readonly Lazy<IOutliningManagerService> myOutliningManagerService;
    protected readonly Lazy<VsDocumentInSyncMoments> myVsDocumentInSyncMoments;

    public VsTextControlSelectionController(Lazy<IOutliningManagerService> outliningManagerService, Lazy<VsDocumentInSyncMoments> vsDocumentInSyncMoments)
    {
      myOutliningManagerService = outliningManagerService;
      myVsDocumentInSyncMoments = vsDocumentInSyncMoments;
    }

    public virtual void SetSelectionToVs(IWpfTextView view, IList<DocOffsetAndVirtualRange> ranges, RunningDocumentId? maybeDocId, ModificationStamp? maybeModificationStamp)
    {
      var range = ranges.Last();
      var start = ConversionDevTen.ToVsVirtualSnapshotPoint(range.Start, maybeDocId, maybeModificationStamp, view, myVsDocumentInSyncMoments.Value);
      var end = ConversionDevTen.ToVsVirtualSnapshotPoint(range.End, maybeDocId, maybeModificationStamp, view, myVsDocumentInSyncMoments.Value);
      var span = start.Position <= end.Position ? new SnapshotSpan(start.Position, end.Position) : new SnapshotSpan(end.Position, start.Position);
      myOutliningManagerService.Value.GetOutliningManager(view)?.ExpandAll(span, _ => true);
      view.Selection.Select(start, end);
      view.Caret.MoveTo(end);
    }
  }
}
