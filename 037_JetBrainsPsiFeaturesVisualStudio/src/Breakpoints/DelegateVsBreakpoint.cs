/*
 * Adapts an EnvDTE breakpoint to IVsBreakpointInformation. Almost every property reads the wrapped
 * COM object at the moment it is called, casting its numeric kinds to the Vs enums and turning its
 * one-based line and column into zero-based document coordinates. The file path is the one
 * exception: it is resolved once, in the constructor. Create lets construction failures propagate,
 * while TryCreate turns a COMException from an invalid breakpoint into null.
 */
using System;
using System.Runtime.InteropServices;
using JetBrains.Annotations;
using JetBrains.DocumentModel;
using JetBrains.MelbeTra.Feature.Services.DebuggerVs;
using JetBrains.Util;
using JetBrains.Util.dataStructures.TypedIntrinsics;
using JetBrains.VsIntegration.Shell.EnvDte;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Breakpoints
{
  internal class DelegateVsBreakpoint : IVsBreakpointInformation
  {
    /// <summary>
    /// The wrapped breakpoint. Type, condition, hit count, Enabled and Tag are read from or written
    /// to it on each access, so they follow its current state.
    /// </summary>
    [NotNull] private readonly IEnvDteBreakpoint myBreakpoint2;
    /// <summary>
    /// Computed once at construction from the breakpoint's File, so it is not refreshed if the
    /// wrapped breakpoint later reports a different file.
    /// </summary>
    [NotNull] private readonly VirtualFileSystemPath myFileSystemPath;

    private DelegateVsBreakpoint([NotNull] IEnvDteBreakpoint breakpoint2)
    {
      // Reading File from the COM object is the step that can throw COMException for an invalid
      // breakpoint. It happens before any field is set, so TryCreate can catch it and leave no
      // half-built instance.
      myFileSystemPath = VirtualFileSystemPath.CreateByCanonicalPath(breakpoint2.File, InteractionContext.SolutionContext);
      myBreakpoint2 = breakpoint2;
    }

    [NotNull]
    public static DelegateVsBreakpoint Create(IEnvDteBreakpoint breakpoint2)
    {
      return new DelegateVsBreakpoint(breakpoint2);
    }

    [CanBeNull]
    public static DelegateVsBreakpoint TryCreate(IEnvDteBreakpoint breakpoint2)
    {
      try
      {
        return new DelegateVsBreakpoint(breakpoint2);
      }
      catch (COMException)
      {
        // breakpoint could be invalid.
        return null;
      }
    }

    public bool IsValid
    {
      get
      {
        return true;
      }
      set { }
    }

    public VsBreakpointType Type
    {
      get
      {
        // The cast keeps the underlying numeric value of the EnvDTE kind, and the other enum-typed
        // properties below do the same.
        return (VsBreakpointType) myBreakpoint2.Type;
      }
    }

    public VsBreakpointLocationType LocationType
    {
      get
      {
        return (VsBreakpointLocationType) myBreakpoint2.LocationType;
      }
    }

    public string FunctionName
    {
      get
      {
        return myBreakpoint2.FunctionName;
      }
    }

    public override string ToString()
    {
      return string.Format("File: {3}({4}:{5}); FunctionName: {0}({1}:{2})", FunctionName,
        FunctionLineOffset, FunctionColumnOffset, Location, FileLine, FileColumn);
    }

    public int FunctionLineOffset
    {
      get
      {
        return myBreakpoint2.FunctionLineOffset;
      }
    }

    public int FunctionColumnOffset
    {
      get
      {
        return myBreakpoint2.FunctionColumnOffset;
      }
    }

    public VirtualFileSystemPath Location
    {
      get
      {
        return myFileSystemPath;
      }
    }

    public Int32<DocLine> FileLine
    {
      get
      {
        return (Int32<DocLine>) (myBreakpoint2.FileLine - 1);
      }
    }

    public Int32<DocColumn> FileColumn
    {
      get
      {
        // The same one-based to zero-based shift as FileLine: column 1 becomes 0.
        return (Int32<DocColumn>) (myBreakpoint2.FileColumn - 1);
      }
    }

    public VsBreakpointConditionType ConditionType
    {
      get
      {
        return (VsBreakpointConditionType) myBreakpoint2.ConditionType;
      }
    }

    public string Condition
    {
      get
      {
        return myBreakpoint2.Condition;
      }
    }

    public string Language
    {
      get
      {
        return myBreakpoint2.Language;
      }
    }

    public VsHitCountType HitCountType
    {
      get
      {
        return (VsHitCountType) myBreakpoint2.HitCountType;
      }
    }

    public int HitCountTarget
    {
      get
      {
        return myBreakpoint2.HitCountTarget;
      }
    }


    public bool Enabled
    {
      get
      {
        return myBreakpoint2.Enabled;
      }
      set
      {
          // The value is written straight to the wrapped breakpoint, so this changes the
          // breakpoint in the debugger itself, not a local copy.
          myBreakpoint2.Enabled = value;
      }
    }

    public string Tag
    {
      get
      {
        return myBreakpoint2.Tag;
      }
      set
      {
          myBreakpoint2.Tag = value;
      }
    }

    public DocumentCoords DocCoords
    {
      get
      {
        // Built from the already shifted FileLine and FileColumn, so the coordinates are
        // zero-based and fit document positions.
        return new DocumentCoords(FileLine, FileColumn);
      }
    }
    public bool BreakWhenHit
    {
      get
      {
        return myBreakpoint2.BreakWhenHit;
      }
    }
    public string FilterBy
    {
      get
      {
        return myBreakpoint2.FilterBy;
      }
    }
    public string Message
    {
      get
      {
        return myBreakpoint2.Message;
      }
    }
  }
}
