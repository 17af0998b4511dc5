/*
 * Overrides the shell's selection controller so that several ranges go to the editor's
 * multi-selection broker. A single range, or a view that is not an ITextView2, falls through to
 * the base class handling. The broker call's result is not used to choose a path; once the
 * multi-selection branch is taken, the base handler is skipped.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Changes;
using JetBrains.Application.Parts;
using JetBrains.DocumentModel;
using JetBrains.Platform.VisualStudio.SinceVs10.DocumentModel;
using JetBrains.TextControl.Transport;
using JetBrains.Util;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Outlining;

namespace JetBrains.Platform.VisualStudio.SinceVs16.TextControl.TextControlComponents
{
  [ShellComponent((Instantiation)16)]
  public class VsTextControlSelectionController16 : SinceVs10.TextControl.TextControlComponents.VsTextControlSelectionController
  {
    public VsTextControlSelectionController16(
      Lazy<IOutliningManagerService> outliningManagerService,
      Lazy<VsDocumentInSyncMoments> vsDocumentInSyncMoments
    )
      : base(outliningManagerService, vsDocumentInSyncMoments)
    {
    }

    public override void SetSelectionToVs(IWpfTextView view, IList<DocOffsetAndVirtualRange> ranges, RunningDocumentId? maybeDocId, ModificationStamp? maybeModificationStamp)
    {
      // For multiselection scenario, use VS API.
      if (ranges.HasMultiple())
      {
        // Only ITextView2 exposes MultiSelectionBroker; other views fall through to the base
        // handler even with several ranges.
        if (view is ITextView2 textView2)
        {
          textView2
            .MultiSelectionBroker
            .TrySetSelections(ranges, myVsDocumentInSyncMoments.Value, maybeDocId, maybeModificationStamp);
          
          return;
        }
      }

      // Otherwise, use default handler.
      base.SetSelectionToVs(view, ranges, maybeDocId, maybeModificationStamp);
    }
  }
}
