/*
 * Tracks the debugger's current stack frame for a solution and answers whether a document offset
 * lies on that frame's source line. On each change of the tracked frame it asks the DTE debugger
 * for the frame's file and line and stores them, or null, in a volatile field. Readers take one
 * snapshot of that field and compare the line first, then the file name.
 */
using System.Runtime.InteropServices;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Build;
using JetBrains.PsiFeatures.VisualStudio.SinceVs10.Debugger;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Util;
using JetBrains.Util;
using JetBrains.Util.dataStructures.TypedIntrinsics;
using JetBrains.Util.Logging;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Services
{
  [SolutionComponent]
  public class CppCurrentStackFrameLocationHelper
  {
    private readonly ISolution mySolution;
    /// <summary>
    /// Written by the tracker callback and read by IsOffsetInCurrentStackFrameLocation; null means
    /// no usable frame.
    /// </summary>
    private volatile CppStackFrameLocation? myLocation;

    public CppCurrentStackFrameLocationHelper([NotNull] Lifetime lifetime, [NotNull] ISolution solution,
      [NotNull] VsDebuggerSettings debuggerSettings, [NotNull] EnvDTE.DTE dte)
    {
      mySolution = solution;

      var callStackTracker = new VSDebuggerCallStackTracker(lifetime, debuggerSettings);
      callStackTracker.CurrentStackFrame.Change.Advise_HasNew(lifetime, () =>
      {
        // Cleared first so a COM failure or a frame that is not a StackFrame2 leaves no stale
        // location behind.
        myLocation = null;
        try
        {
          if (dte.Debugger.CurrentStackFrame is not EnvDTE90a.StackFrame2 currentStackFrame) return;

          myLocation = new CppStackFrameLocation(currentStackFrame.FileName, currentStackFrame.LineNumber - 1);
        }
        catch (COMException e)
        {
          Logger.LogExceptionSilently(e);
        }
      });
    }

    public bool IsOffsetInCurrentStackFrameLocation(DocumentOffset offset)
    {
      var location = myLocation;
      if (location == null) return false;

      if (offset.Document.GetCoordsByOffset(offset.Offset).Line != (Int32<DocLine>) location.LineNumber) return false;
      // Only file names are compared, not full paths, using the file system's case rules.
      return string.Equals(offset.Document.GetPsiSourceFile(mySolution)!.GetLocation().Name,
        FileSystemPath.TryParse(location.FileName, FileSystemPathInternStrategy.INTERN).Name,
        FileSystemDefinition.PathStringComparison);
    }
  }

  internal class CppStackFrameLocation
  {
    public CppStackFrameLocation([CanBeNull] string fileName, uint lineNumber)
    {
      FileName = fileName;
      LineNumber = lineNumber;
    }

    [CanBeNull]
    public string FileName { get; }

    public uint LineNumber { get; }
  }
}
