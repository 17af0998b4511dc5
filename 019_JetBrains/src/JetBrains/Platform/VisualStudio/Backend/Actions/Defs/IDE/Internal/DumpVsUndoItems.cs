/*
 * Collects the undo units Visual Studio holds for each open text control and writes them into a
 * dump produced by Dumper.DumpToNotepad. Execute resolves the text control manager, the running
 * documents and the document interop, then writes the last focused control first and every other
 * control after it. DumpTextControlUndo maps each control's document to a running document id and
 * asks the interop for its OLE undo units as text. Errors are written into the dump instead of
 * being thrown. A failure while resolving components stops the whole listing, while a failure for
 * one document affects only that document's section.
 */
using System;
using System.IO;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.Diagnostics;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.Actions.Internal;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Internal;
using JetBrains.TextControl;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.Internal
{
  [Action("Dump VS Undo Items")]
  public class DumpVsUndoItems : IExecutableAction, IInsertLast<VisualStudioInternalGroup>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // The item is always enabled. Problems show up as text in the dump rather than as a disabled
      // item.
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      Dumper.DumpToNotepad(writer =>
      {
        try
        {
          var textControlManager = context.GetComponent<ITextControlManager>();
          var runningDocs = context.GetComponent<IRunningDocuments>();
          var interop = context.GetComponent<IBackendToVisualStudioInternalShellDocumentActionsInterop>();

          // The last focused control is written first so the document last worked in heads the
          // dump. The Where filter below skips it so it is not listed twice.
          var lastFocusedTextControl = textControlManager.LastFocusedTextControl.Value;
          if (lastFocusedTextControl != null)
            DumpTextControlUndo(lastFocusedTextControl, writer, runningDocs, interop);

          foreach (var control in textControlManager.TextControls.Where(x => x != lastFocusedTextControl))
            DumpTextControlUndo(control, writer, runningDocs, interop);
        }
        catch (Exception ex)
        {
          // The exception text goes into the dump itself, so the output shows why the listing
          // stopped.
          writer.WriteLine(ex);
        }
      });
    }

    private void DumpTextControlUndo(ITextControl control, StreamWriter writer, IRunningDocuments runningDocs, IBackendToVisualStudioInternalShellDocumentActionsInterop interop)
    {
      // The document's string form is taken before the try so the catch message can still name the
      // document.
      var documentPath = control.Document.ToString();
      try
      {
        writer.WriteLine($"Document: \"{documentPath}\".");

        var id = runningDocs.TryGetRunningDocumentId(control.Document);
        // An invalid id writes a message and returns from inside the try. Because of that early
        // return, the blank separator at the end is skipped for this document.
        if (id.IsInvalid())
        {
          writer.WriteLine($"Could not get RunningDocumentId for {documentPath}");
          return;
        }

        // Blocks on Result until the interop reply arrives. An exception from the call lands in
        // the catch below and is written for this document only.
        var result = interop.DumpVsEnumOleUndoUnits(id, documentPath).Result;
        // This check avoids doubling the line break. A reply such as "unit A" plus the writer's
        // newline is written as is, while a bare "unit A" gets one newline added.
        if (result.EndsWith(writer.NewLine))
          writer.Write(result);
        else
          writer.WriteLine(result);
      }
      catch (Exception e)
      {
        writer.WriteLine($"Failed to dump undo state for {documentPath} on backend side. {e}");
      }

      // A blank line separates one document's section from the next.
      writer.WriteLine();
    }
  }
}
