/*
 * For each text control, links the transport's selection and scroll properties to the alter
 * system. A change to AwdSelection is committed as an AlterSelectionRequest unless one of these
 * holds: SelectionExecutorAlter is applying a selection, the change lacks an old or new value, or
 * the value did not change. A selection that reaches past the document end is clamped and written
 * back instead of being committed. Non-default FwdScrollTo values are forwarded as
 * AlterScrollRequest. Document edits shift a single-range selection to follow the change.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.Shell.Alter;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.TextControl;
using JetBrains.TextControl;
using JetBrains.TextControl.BaseImpl.UselessTextControl;
using JetBrains.TextControl.TextControlsManagement;
using TextControlManager = JetBrains.TextControl.WinFormsImpl.TextControlManager;
using JetBrains.TextControl.Transport;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Special;

namespace JetBrains.Platform.VisualStudio.Backend.TextControl.Alter
{
  [ShellComponent(Instantiation.ContainerAsyncPrimaryThread)]
  public class SelectionNotifierAlter
  {
    private static readonly ILogger ourLog = Logger.GetLogger<SelectionNotifierAlter>();

    public SelectionNotifierAlter(TextControlManager textControlManager, Lifetime ltComponent, BackendAlter alter,
      SelectionExecutorAlter selectionExecutorAlter, IShellLocks locks)
    {
      // Every subscription made here is tied to ltTextControl, so it ends with that control.
      textControlManager.TextControls.ForEachItem(ltComponent, (ltTextControl, textControl) =>
      {
        var tttbe = textControl.Transport;
        tttbe.AwdSelection.Change.Advise(ltTextControl,
          args =>
          {
            // The read lock is held for the whole handler, including the commit.
            using var undoUsingReadLock = locks.UsingReadLock();
            // Skips the echo of SelectionExecutorAlter.Do writing the selection.
            if (selectionExecutorAlter.IsApplying)
              return;
            if (!args.HasOld || !args.HasNew)
              return;
            if (args.Old.StructuralEquals(args.New))
              return;

            // Example: with max offset 10 and a new range 4..15, the selection is rewritten to
            // 4..10, a warning is logged, and this event commits nothing.
            if (TryShrinkToDocumentLength(args.New, textControl.Document.GetMaxOffset(), out var shrinkedSelection))
            {
              ourLog.Warn($"Unable to set selection outside of document range. Shrink selection from {args.New.QuoteListIfNeeded()} to {shrinkedSelection.QuoteListIfNeeded()}");
              tttbe.AwdSelection.Value = shrinkedSelection;
              return;
            }

            alter.Commit("AwdSelection changed",
              new AlterSelectionRequest(textControl.Id, args.Old, args.New));
          });

        tttbe.FwdScrollTo.Change.Advise_HasNew(ltTextControl, args =>
        {
          // A pair in which both items are default means there is no request; only Item1, the
          // scroll value, is sent.
          if (args.New.Item1 == default && args.New.Item2 == default)
            return;
          var scroll = args.New.Item1;
          alter.ExecuteAlterAction("Scroll from backend",
            new AlterScrollRequest(textControl.Id, scroll));
        });

        // Subscribes now and unsubscribes when the control's lifetime ends, so the local handler
        // never outlives the control.
        ltTextControl.Bracket(
          () => { textControl.Document.DocumentChanged += Document_DocumentChanged; },
          () => { textControl.Document.DocumentChanged -= Document_DocumentChanged; });

        void Document_DocumentChanged(object sender, EventArgs<DocumentChange> args)
        {
          // Only a selection of exactly one range is moved; empty and multi-range selections are
          // left alone.
          if (tttbe.AwdSelection.Value.Length != 1)
            return;
          // A global flag can suspend caret movement on edits; it is checked before any
          // recomputation.
          if (AlterHacks.IsSuppressMoveCaretOnDocumentChange)
            return;

          // A null result means the edit needs no selection update.
          var newSelection = args.Value.CalcSelectionOnDocumentChange(tttbe.AwdSelection.Value);
          if (newSelection != null)
            tttbe.AwdSelection.Value = newSelection;
        }
      });
    }

    private static bool TryShrinkToDocumentLength(DocOffsetAndVirtualRange[] selection, DocOffset maxOffset,
      [MaybeNullWhen(false)] out DocOffsetAndVirtualRange[] shrinkedSelection)
    {
      DocOffsetAndVirtualRange[] Shrink(DocOffsetAndVirtualRange[] sel, DocOffset f)
      {
        // The upper bound is maxOffset. With maxOffset 10, a range of 4..15 becomes
        // 4..10.
        var docOffset = f;
        // Each start and end is clamped into 0..f. A range lying wholly past the end collapses,
        // for example 12..15 with f 10 becomes 10..10, and ranges already in bounds stay
        // unchanged.
        var result = new DocOffsetAndVirtualRange[sel.Length];
        for (var i = 0; i < sel.Length; i++)
          result[i] = new DocOffsetAndVirtualRange(
            sel[i].Start.Limited(DocOffset.O, docOffset),
            sel[i].End.Limited(DocOffset.O, docOffset));

        return result;
      }
        
      // Only end offsets are tested. The first range ending beyond maxOffset causes the whole
      // selection to be clamped and returned.
      foreach (var value in selection)
      {
        if (value.End.Offset > maxOffset)
        {
          shrinkedSelection = Shrink(selection, maxOffset);
          return true;
        }
      }

      shrinkedSelection = null;
      return false;
    }
  }
}
