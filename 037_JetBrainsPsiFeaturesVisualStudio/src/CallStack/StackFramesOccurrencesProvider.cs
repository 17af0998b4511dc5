/*
 * Turns the debugger's current call stack into StackFrame objects, each paired with an occurrence
 * that can navigate to it. CreateStackFrames reads all frames from the stack enumerator in one
 * request and calls TryCreateOccurrence for each, passing the frame's position.
 * TryCreateOccurrence first tries a source-range occurrence, found through the frame's document
 * context and the solution's project file at that path. Failing that, it falls back to a
 * code-context occurrence when the frame has a function name. A failing interop call inside these
 * occurrence methods makes that attempt return null rather than throw.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.Application.Progress;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.Interop.WinApi;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.Util;
using JetBrains.Util.dataStructures.TypedIntrinsics;
using JetBrains.Util.Text;
using Microsoft.VisualStudio.Debugger.Interop;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class StackFramesOccurrencesProvider
  {
    private readonly VsDebuggerInternalWrapper myDebuggerInternal;
    private readonly ISolution mySolution;

    public StackFramesOccurrencesProvider(ISolution solution, [NotNull] VsDebuggerInternalWrapper debuggerInternalWrapper)
    {
      myDebuggerInternal = debuggerInternalWrapper;
      mySolution = solution;
    }

    [CanBeNull]
    public List<StackFrame> CreateStackFrames()
    {
      var currentStack = myDebuggerInternal.CurrentStack;

      // With no current stack there is nothing to enumerate, so callers get null instead of an
      // empty list.
      if (currentStack == null)
        return null;

      uint count;
      HResultHelpers.Assert(currentStack.GetCount(out count), "GetCount failed");
      // Resetting first makes Next start from the top of the stack whatever was enumerated before.
      HResultHelpers.Assert(currentStack.Reset(), "Reset failed");

      // The array is sized from GetCount, and all frames are requested in a single Next call.
      var frames = new FRAMEINFO[count];
      uint fetched = 0;
      HResultHelpers.Assert(currentStack.Next(count, frames, ref fetched));

      // The index i is the frame's position in the array, 0 for the first; its occurrence may be
      // null.
      return new List<StackFrame>(frames.Select((f, i) => new StackFrame(f, TryCreateOccurrence(f, i), myDebuggerInternal)));
    }

    [CanBeNull]
    public IOccurrence TryCreateOccurrence(FRAMEINFO frame, int index)
    {
      IOccurrence occurrence;

      // A range is attempted only when the flags are zero and the frame reports debug info.
      if (frame.m_dwFlags == 0u && frame.m_fHasDebugInfo != 0)
      {
        occurrence = TryCreateOccurrenceWithRange(frame, mySolution, index);
        if (occurrence != null)
          return occurrence;
      }

      IDebugCodeContext2 codeCtx;
      // Without a usable source range, a frame with a function name and an obtainable code context
      // still gets an occurrence, with full library symbol scope.
      if (!string.IsNullOrEmpty(frame.m_bstrFuncName) && frame.m_pFrame.GetCodeContext(out codeCtx).SUCCEEDED())
        return new StackFrameOccurrence(mySolution, frame, index, LibrarySymbolScope.FULL);

      return null;
    }

    private static IOccurrence TryCreateOccurrenceWithRange(FRAMEINFO frame, ISolution solution, int index)
    {
      IDebugDocumentContext2 docCtx;
      if (frame.m_pFrame.GetDocumentContext(out docCtx).FAILED())
        return null;
      
      string fileName;
      if (docCtx.GetName(enum_GETNAME_TYPE.GN_FILENAME, out fileName).FAILED())
        return null;

      // The interop call fills arrays, so one-element arrays receive the start and end positions.
      var postiton = new TEXT_POSITION[1];
      var endPosition = new TEXT_POSITION[1];
      if (docCtx.GetStatementRange(postiton, endPosition).FAILED())
        return null;

      // Line and column values are taken as is into document coordinates, without any offset.
      var canonicalCoords = new DocumentCoords((Int32<DocLine>) postiton[0].dwLine, (Int32<DocColumn>) postiton[0].dwColumn);
      var canonicalEndCoords = new DocumentCoords((Int32<DocLine>) endPosition[0].dwLine, (Int32<DocColumn>) endPosition[0].dwColumn);

      var osPath = fileName.ParseVirtualPathSafe(InteractionContext.SolutionContext);

      var projectItems = solution.FindProjectItemsByLocation(osPath);
      // Only the first project item at the path is used; anything other than a project file
      // becomes null here.
      var projectFile = projectItems.FirstOrDefault() as IProjectFile;

      // A project file with no source file gets no range occurrence, so the caller falls back to
      // the code context.
      if (projectFile == null || projectFile.ToSourceFile() == null)
        return null;

      var document = projectFile.GetDocument();
      var startOffset = document.GetDocumentOffsetByCoords(canonicalCoords);
      var endOffset = document.GetDocumentOffsetByCoords(canonicalEndCoords);

      // The range runs from the statement's start offset to its end offset in the project file's
      // document.
      var docRange = new DocumentRange(startOffset, endOffset);
      return new StackFrameOccurrence(solution, frame, index, projectFile, docRange);
    }
  }
}
